/*
 * Splash window driven through static methods. ShowForm opens one non-modally. CloseForm and
 * ShowMsg act on the first SplashForm in the application's window list and do nothing when none is
 * open. All three touch WPF windows, so they must run on the UI thread.
 */
using System.Windows;
using Component.Utils;

namespace HostShare.GUI {
    public partial class SplashForm : Window {
        public static void ShowForm() {
            new SplashForm().Show();
        }

        public static void CloseForm() {
            foreach (Window win in App.Current.Windows) {
                if (win is SplashForm form) {
                    form.Close();
                    break;
                }
            }
        }

        public static void ShowMsg(string msg) {
            foreach (Window win in App.Current.Windows) {
                if (win is SplashForm form) {
                    form.tbTip.Text = msg;
                    break;
                }
            }
        }
    }
}
