/*
 * Loads the splash window's XAML.
 */
using System.Windows;

namespace HostShare.GUI {
    public partial class SplashForm : Window {
        public SplashForm() {
            InitializeComponent();
        }
    }
}
