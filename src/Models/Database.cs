/*
 * The program's one SQLite database (sqlite-net): its tables are created on first use, and the
 * stored models are read from and written to it.
 */
using SQLite;
using System.Collections.Generic;

namespace HostShare.Models {
	public static class Database {
		private static SQLiteConnection _conn;

		/// <summary>
		/// Set before first use to store the database elsewhere.
		/// </summary>
		public static string FilePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "HostShare.db");

		public static SQLiteConnection Conn {
			get {
				if (_conn == null) {
					_conn = new SQLiteConnection(FilePath);
					_conn.CreateTable<Preferences>();
					_conn.CreateTable<CamModel>();
					_conn.CreateTable<UAVModel>();
					_conn.CreateTable<MatchModel>();
					_conn.CreateTable<ForbidZone>();
					_conn.CreateTable<MarkerModel>();
				}
				return _conn;
			}
		}
	}

	public static partial class CamModelHelper {
		private static CamModel _GetModel(int id) {
			return Database.Conn.Find<CamModel>(id);
		}
	}

	public static partial class UAVModelHelper {
		private static UAVModel _GetModel(int id) {
			return Database.Conn.Find<UAVModel>(id);
		}

		private static List<CamModel> _GetMatchCamModels(UAVModel uav) {
			return Database.Conn.Query<CamModel>(
				"SELECT CamModel.* FROM CamModel JOIN MatchModel ON MatchModel.CAMID = CamModel.DevID WHERE MatchModel.UAVID = ?",
				uav.DevID);
		}
	}
}
