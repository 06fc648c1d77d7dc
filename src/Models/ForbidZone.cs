/*
 * A restricted zone is stored as a SQLite-net row keyed by Name, so two zones cannot share a name.
 */
using SQLite;

namespace HostShare.Models {
	public class ForbidZone {
		[PrimaryKey]
		public string Name { get; set; }
		public string District { get; set; }
		public double Lng { get; set; }
		public double Lat { get; set; }
		public bool Disable { get; set; }
	}
}
