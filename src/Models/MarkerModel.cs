/*
 * A map marker is stored as a SQLite-net row keyed by Name, with a description, a position and an
 * integer Icon value.
 */
using SQLite;

namespace HostShare.Models {
	public class MarkerModel {
		[PrimaryKey]
		public string Name { get; set; }
		public string Desc { get; set; }
		public double Lat { get; set; }
		public double Lng { get; set; }
		public int Icon { get; set; }
	}
}
