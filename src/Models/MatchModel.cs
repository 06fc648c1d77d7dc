/*
 * Holds one camera id and one aircraft id as a pair; unlike the stored models, it has no SQLite
 * key attribute.
 */
namespace HostShare.Models {
	public class MatchModel {
		public int CAMID { get; set; }
		public int UAVID { get; set; }
	}
}
