/*
 * User preferences are stored as a SQLite-net row keyed by a string ID. The row groups the admin
 * and single-mode flags, the selected drone, the map provider, position and zoom, and NTRIP
 * credentials.
 */
using SQLite;

namespace HostShare.Models {
	public class Preferences {
		[PrimaryKey]
		public string ID { get; set; }
		public bool IsAdmin { get; set; }
		public bool IsSingleMode { get; set; }
		public string SelectedDrone { get; set; }

		public string MapProvider { get; set; }
		public string MapPos { get; set; }
		public double MapZoom { get; set; }

		public string NtripUsr { get; set; }
		public string NtripPwd { get; set; }

		public void Save() {
			Database.Conn.InsertOrReplace(this);
		}

		public static Preferences Load() {
			return Database.Conn.Find<Preferences>("Default") ?? new Preferences { ID = "Default" };
		}
	}

}
