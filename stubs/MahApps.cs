/*
 * Stand-in for MahApps.Metro, which the package registry does not serve: MetroWindow is a plain
 * WPF Window without the Metro chrome.
 */
namespace MahApps.Metro.Controls
{
    public class MetroWindow : System.Windows.Window
    {
    }
}
