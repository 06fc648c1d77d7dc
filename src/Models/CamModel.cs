/*
 * Camera models are stored as SQLite-net rows keyed by DevID, so each id holds at most one row.
 * CamModelHelper turns an id into its whole record or into just its name.
 */
using SQLite;

namespace HostShare.Models {

	public class CamModel {
		[PrimaryKey]
		public int DevID { get; set; }
		public string Name { get; set; }
		public string Manufacturer { get; set; }
		public float CCDWidth { get; set; }
		public float CCDHeight { get; set; }
		public float Focal { get; set; }
		public float CellSize { get; set; }
		public float SlopeAngle { get; set; }
	}


	public static partial class CamModelHelper {
		public static string GetName(int id) {
			var model = _GetModel(id);
			if (model != null)
				return model.Name;
			// When the lookup finds no camera, the fixed text "NONAME" is returned instead of
			// null, so callers can show the result directly.
			return "NONAME";
		}

		public static CamModel GetModel(int id) {
			return _GetModel(id);
		}
	}
}
