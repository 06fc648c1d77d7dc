/*
 * An IGXEvent whose Pos property gives read-only access to an AbsPos.
 */
using Component.GIS;
using HostShare.Service;

namespace HostShare.Map {
	public partial class MapCenterEvent : IGXEvent {
		public AbsPos Pos {
			get { return _pos; }
		}
	}
}
