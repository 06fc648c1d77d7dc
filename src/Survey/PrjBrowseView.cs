/*
 * Declares empty WPF view classes that Stylet pairs with the view models of the same name: the
 * browser and SRTM import as Metro windows, the others as user controls.
 */
using MahApps.Metro.Controls;

using Stylet;

namespace HostShare.Survey;

#region VIEW
public partial class PrjBrowseView : MahApps.Metro.Controls.MetroWindow
{
}


public partial class PrjDetailView : System.Windows.Controls.UserControl
{

}


public partial class PrjItemView : System.Windows.Controls.UserControl
{

}

public partial class PrjListView : System.Windows.Controls.UserControl
{

}

public partial class SRTMImportView : MetroWindow
{

}

#endregion // VIEW
