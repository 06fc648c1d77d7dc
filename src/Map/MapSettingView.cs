/*
 * A MahApps.Metro window class for the map settings view; it declares no members of its own.
 */
using MahApps.Metro.Controls;

namespace HostShare.Map {
	public partial class MapSettingView : MetroWindow {
	}
}
