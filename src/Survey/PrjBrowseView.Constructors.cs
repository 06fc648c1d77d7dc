/*
 * Loads the XAML of the project browser's views. PrjItemView also takes the tile's project,
 * shows the colours its view model sets and attaches itself to that view model.
 */
using System.Windows;
using System.Windows.Media;

using Component.Survey;

using Stylet;

namespace HostShare.Survey;

public partial class PrjBrowseView
{
    public PrjBrowseView() => InitializeComponent();
}

public partial class PrjDetailView
{
    public PrjDetailView() => InitializeComponent();
}

public partial class PrjListView
{
    public PrjListView() => InitializeComponent();
}

public partial class SRTMImportView
{
    public SRTMImportView() => InitializeComponent();
}

public partial class PrjCreateView : Window
{
    public PrjCreateView() => InitializeComponent();
}

public partial class PrjItemView
{
    public PrjItemView()
    {
        InitializeComponent();
        DataContextChanged += (s, e) => (e.NewValue as IScreen)?.AttachView(this);
    }

    public PrjItem PrjItem { get; set; }

    public string ThumbnailBorder
    {
        set => border.BorderBrush = (Brush)new BrushConverter().ConvertFromString(value);
    }

    public string LabBackground
    {
        set => label.Background = (Brush)new BrushConverter().ConvertFromString(value);
    }
}
