/*
 * Shows modal message boxes with an OK button and an information, warning or error icon; each call
 * blocks until the user closes the box.
 */
using System.Windows;

namespace HostShare.Service;
public class ServiceInfoBox
{
    /// <summary>
    /// A null caption becomes an empty title.
    /// </summary>
    public void Info(string text, string? caption = null)
        => MessageBox.Show(text, caption ?? string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);

    public void Warn(string text, string? caption = null)
        => MessageBox.Show(text, caption ?? string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);

    public void Error(string text, string? caption = null)
        => MessageBox.Show(text, caption ?? string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
}
