/*
 * The fields and constructors of the map events.
 */
using Component.GIS;

namespace HostShare.Map {
	public partial class MapCenterEvent {
		private readonly AbsPos _pos;

		public MapCenterEvent(AbsPos pos) {
			_pos = pos;
		}
	}

	public partial class MapZoomAndCenterEvent {
		private readonly MarkAdmin _admin;

		public MapZoomAndCenterEvent(MarkAdmin admin) {
			_admin = admin;
		}
	}
}
