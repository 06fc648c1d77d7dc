/*
 * Grid text column that, when a cell enters editing, looks up the resource keyed by the binding's
 * path string and returns it as the cell's unedited value; without a binding it returns an empty
 * string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Component.Utils;

namespace HostShare.GUI {
    public class NumericTextColumn : DataGridTextColumn {
        protected override object PrepareCellForEdit(FrameworkElement element,
            RoutedEventArgs eventArgs) {
            Binding binding = DataGridHelper.GetBinding(this);
            return binding != null ? element.FindResource(binding.Path.Path) : string.Empty;
        }
    }
}
