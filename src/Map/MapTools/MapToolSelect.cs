/*
 * Plain selection tool: Apply stores the control and sets the arrow cursor, while UnApply and
 * Complete leave the map as it is.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Stylet;
using StyletIoC;
using GMap.NET.WPF;

namespace HostShare.Map.MapTools {
    public class MapToolSelect : MapToolBase {
        public MapToolSelect(IContainer container, IWindowManager winManager) {
            this.Container = container;
            this.WinManager = winManager;
        }

        public override void Apply(GMapControl ctrl) {
            MapCtrl = ctrl;
            MapCtrl.Cursor = Cursors.Arrow;
        }

        public override void UnApply() {
        }
    }
}
