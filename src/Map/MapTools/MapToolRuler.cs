/*
 * Measurement tool. While it is active it sets a cross cursor and strokes every route of the
 * waypoint overlay grey; UnApply strokes them blue and restores the arrow cursor.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using Stylet;
using StyletIoC;
using Component;
using Component.Utils;
using Component.GIS;
using GMap.NET.WPF;

namespace HostShare.Map.MapTools {
    public class MapToolRuler : MapToolBase {
        public MapToolRuler(IContainer container, IWindowManager winManager) {
            this.Container = container;
            this.WinManager = winManager;
        }

        public override void Apply(GMapControl ctrl) {
            MapCtrl = ctrl;
            // Overlay stays null when no overlay has Id Consts.OverlayWP, and then only the cursor
            // changes.
            Overlay = ctrl.Overlays.FirstOrDefault(p => p.Id == Consts.OverlayWP);
            if (Overlay != null) {
                foreach (GMapRoute route in Overlay.Routes) {
                    route.Stroke = Brushes.Gray;  // As background
                }
            }

            MapCtrl.Cursor = CrossCursor;
        }

        public override void UnApply() {
            if (Overlay != null) {
                foreach (GMapRoute route in Overlay.Routes) {
                    // Sets blue whatever stroke each route had before Apply.
                    route.Stroke = Brushes.Blue;
                }
            }

            if (MapCtrl != null) {
                MapCtrl.Cursor = Cursors.Arrow;
            }
        }

        public override void Complete() {
        }
    }
}
