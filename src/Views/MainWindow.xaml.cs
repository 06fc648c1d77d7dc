/*
 * The main window: hands its map control to the main view model.
 */
using HostShare.ViewModels;
using MahApps.Metro.Controls;

namespace HostShare.Views {
    public partial class MainWindow : MetroWindow {
        public MainWindow() {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as FlightMalManagementModel)?.Attach(MapCtrl);
        }
    }
}
