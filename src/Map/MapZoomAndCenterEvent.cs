/*
 * An IGXEvent whose Admin property gives read-only access to a MarkAdmin.
 */
using Component.GIS;
using GMap.NET;
using HostShare.Service;


namespace HostShare.Map {
	public partial class MapZoomAndCenterEvent : IGXEvent {
		public MarkAdmin Admin {
			get { return _admin; }
		}
	}
}
