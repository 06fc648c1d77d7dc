/*
 * Loads the map settings window's XAML.
 */
namespace HostShare.Map {
	public partial class MapSettingView {
		public MapSettingView() {
			InitializeComponent();
		}
	}
}
