/*
 * Aircraft models are stored as SQLite-net rows keyed by DevID. Each row holds endurance, voyage,
 * speed, span, a UDevType and a voltage range. UAVModelHelper resolves an id to a name, or an
 * aircraft to the camera models that match it.
 */
using Component.UObject;
using SQLite;
using System.Collections.Generic;

namespace HostShare.Models {
	public class UAVModel {
		[PrimaryKey]
		public int DevID { get; set; }
		public string Name { get; set; }
		public float Endurance { get; set; }
		public float Voyage { get; set; }
		public float Speed { get; set; }
		public float ExtSpan { get; set; }
		public UDevType DevType { get; set; }

		public float VoltMax { get; set; }
		public float VoltMin { get; set; }
	}

	public static partial class UAVModelHelper {
		public static string GetName(int id) {
			var model = _GetModel(id);
			if (model != null)
				return model.Name;
			// An id with no aircraft record gives "NONAME" rather than null.
			return "NONAME";
		}

		public static List<CamModel> GetMatchCamModels(UAVModel uav) {
			return _GetMatchCamModels(uav);
		}
	}
}
