/*
 * Defines the messages that project view models exchange through the shared event aggregator, and
 * the view models of the project browser. PrjBrowseViewModel runs the toolbar commands on the
 * shared DataLayer (create, copy, delete, import, export, filter) and announces the current
 * project with PrjSelectEvent. Each PrjItemViewModel reacts to that event by highlighting or
 * greying its tile. Detail, rename and snapshot events travel from the tiles to the browser, which
 * switches between list and detail views. SRTMImportViewModel picks an .hgt file and imports it
 * into a new elevation grid of a layer it obtains through an event.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;

using Component.GIS;
using Component.Survey;

using HostShare.Service;

using Microsoft.Win32;

using Stylet;

using DataColumn = System.Data.DataColumn;
using MessageBox = System.Windows.MessageBox;
using ScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility;

namespace HostShare.Survey
{
    #region EVENT for Comm across ViewModels

    /// <summary>
    /// These event classes are plain data carriers published through _base.EvtAgg; the receivers
    /// below switch on their type.
    /// </summary>
    public class PrjAddEvent : IGXEvent
    {
        public PrjItem Item { get; init; }
    }

    public class PrjDeleteEvent : IGXEvent
    {
        public PrjItem Item { get; init; }
    }

    public class PrjSelectEvent : IGXEvent
    {
        public PrjItem Item { get; init; }
    }

    public class PrjDetailsEvent : IGXEvent
    {
        public PrjItem Item { get; init; }
    }

    /// <summary>
    /// Published by a tile when its name is edited; OldName identifies the tile and NewName is the
    /// requested name.
    /// </summary>
    public class PrjRenameEvent : IGXEvent
    {
        public string NewName { get; init; }
        public string OldName { get; init; }
    }

    /// <summary>
    /// If ImagePath points to a missing file, item tiles show the default map icon.
    /// </summary>
    public class SnapImgEvent : IGXEvent
    {
        public string ImagePath { get; init; }
    }
    #endregion // EVENT

    #region ViewModel

    public partial class PrjBrowseViewModel : Screen, IHandle<IGXEvent>
    {
        #region Properties

        public bool IsOrderByCreateTime
        {
            get => _orderByCreateTime;
            set => SetAndNotify(ref _orderByCreateTime, value);
        }

        public string StrStatus
        {
            get => _strStatus;
            set => SetAndNotify(ref _strStatus, value);
        }

        public bool IsListViewVisible
        {
            get => _listViewVisible;
            set => SetAndNotify(ref _listViewVisible, value);
        }

        public bool IsDetailViewVisible
        {
            get => _detailViewVisible;
            set => SetAndNotify(ref _detailViewVisible, value);
        }

        public string FilterText
        {
            get => _filterText;
            set => SetAndNotify(ref _filterText, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetAndNotify(ref _isEditable, value);
        }

        public PrjListViewModel PrjListVM
        {
            get => _prjListVM;
            set => SetAndNotify(ref _prjListVM, value);
        }

        public PrjDetailViewModel PrjDetailVM
        {
            get => _prjDetailVM;
            set => SetAndNotify(ref _prjDetailVM, value);
        }

        #endregion

        #region Activities
        /// <summary>
        /// Clears the just-done flag in DataLayer and closes the compass when the browser closes.
        /// </summary>
        protected override void OnClose()
        {
            _base.DataLayer.IsJustDoneProject = false;
            Compass.Close();
        }

        /// <summary>
        /// On cancel the returned Item is null and nothing changes; otherwise GPS state and
        /// accuracy are reset before the new project becomes current.
        /// </summary>
        public void DoCmdCreateNew()
        {
            var retVM = _base.WndMgr.CreateProject();
            if (retVM.Item != null)
            {
                _base.GpsLayer.State = GpsDataState.Invalid;
                _base.GpsLayer.Accuracy = 0.0;
                _base.DataLayer.CurrentItems.Add(retVM.Item);
                _base.DataLayer.CurrentProject = retVM.Item;
                _base.EvtAgg.Publish(new PrjSelectEvent() { Item = retVM.Item });
            }
        }

        public void DoCmdCopy()
        {
            PrjItem selItem = _base.DataLayer.CurrentProject;

            if (selItem != null)
            {
                // The copy is named from the list count plus one, so with 4 projects it becomes
                // My_Project_5 whether or not that name exists; it is added to the list but not
                // saved here.
                var newItem = new PrjItem
                {
                    PrjName = $"My_Project_{_base.DataLayer.CurrentItems.Count + 1}",
                    FileID = Guid.NewGuid().ToString(),
                    Description = $"Copy from {selItem.PrjName}",
                    SRID = selItem.SRID,
                    ImportCount = 0,
                };

                //copy tracks
                if (selItem.Tracks.Count > 0)
                {
                    // Every track of the source is added to the copy, then Arrange runs once after
                    // all are in.
                    foreach (var tk in selItem.Tracks)
                    {
                        newItem.Add(tk);
                    }
                    newItem.Arrange();
                }

                _base.DataLayer.CurrentItems.Add(newItem);
                _base.DataLayer.CurrentProject = newItem;
                _base.EvtAgg.Publish(new PrjSelectEvent() { Item = newItem });

                return;
            }
            MessageBox.Show("please select a project to copy.", "error");
        }

        public void DoCmdDelete()
        {
            PrjItem selItem = _base.DataLayer.CurrentProject;
            if (selItem != null)
            {
                // The confirmation is owned by the main window; answering No leaves everything
                // unchanged.
                MessageBoxResult result = MessageBox.Show(Application.Current.MainWindow, "confirm Delete Project?", "Delete Project", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    _base.DataLayer.CurrentItems.Remove(selItem);

                    // Falls back to the first remaining project; when none remain, CurrentProject
                    // is not reassigned.
                    if (selItem.FileID == _base.DataLayer.CurrentProject.FileID && _base.DataLayer.CurrentItems.Count > 0)
                        _base.DataLayer.CurrentProject = _base.DataLayer.CurrentItems[0]; //select first if exists

                    // Selection is published before the delete event and before the item's Delete
                    // runs, so listeners move to the new selection first.
                    _base.EvtAgg.Publish(new PrjSelectEvent() { Item = _base.DataLayer.CurrentProject });
                    _base.EvtAgg.Publish(new PrjDeleteEvent() { Item = selItem });
                    selItem.Delete();
                }
                return;
            }
            MessageBox.Show("please select a project to delete.", "error");
        }

        public void DoCmdImport()
        {
            var dlg = new OpenFileDialog(); // Microsoft.Win32.OpenFileDialog
            // Filter and title come from application resources; FindResource throws if a key is
            // missing.
            dlg.Filter = Application.Current.FindResource("PrjXmlFilter").ToString();
            dlg.Title = Application.Current.FindResource("PrjImport").ToString();
            dlg.CheckFileExists = true;
            if (dlg.ShowDialog() != true || string.IsNullOrEmpty(dlg.FileName))
                return;

            // The import path is chosen by FileState.CheckFileType, not by the extension in the
            // dialog filter.
            switch (FileState.CheckFileType(dlg.FileName))
            {
                case FileType.XmlDB:
                    {
                        if (ImportExport.ImportPrj(dlg.FileName) is PrjItem prj)
                        {
                            _base.DataLayer.CurrentItems.Add(prj);
                            _base.DataLayer.CurrentProject = prj;
                            _base.EvtAgg.Publish(new PrjSelectEvent() { Item = prj });
                        }
                        else
                            Tips.Warn(Language.Str("PrjImportFail"));
                    }
                    break;

                case FileType.Gpx:
                    {
                        if (ImportExport.ImportTk(dlg.FileName) is TrackItem tk)
                        {
                            string fileName = Path.GetFileNameWithoutExtension(dlg.FileName);
                            // The SRID comes from the track's start point, the same rule
                            // SurveyAdmin.Import uses.
                            short srid = MapMath.Grid4490ToSrid(tk.StartPt.Position);

                            var prj = new PrjItem
                            {
                                PrjName = fileName,
                                FileID = Guid.NewGuid().ToString(),
                                Description = $"from dir {dlg.FileName} via GPX",
                                SRID = srid,
                                ImportCount = 0,
                            };
                            prj.Add(tk);
                            prj.Arrange();

                            _base.DataLayer.CurrentItems.Add(prj);
                            _base.DataLayer.CurrentProject = prj;
                            _base.EvtAgg.Publish(new PrjSelectEvent() { Item = prj });
                        }
                        else
                            Tips.Warn(Language.Str("PrjImportFail"));
                    }
                    break;

                default:
                    Tips.Warn(Language.Str("PrjImportFail"));
                    break;
            }
        }

        public void DoCmdExport()
        {
            if (_base.DataLayer.CurrentProject is PrjItem prj)
            {
                ImportExport.ExportPrj(prj);
            }
        }

        public void DoCmdReturn()
        {
            {
                // A filter text containing '|' suppresses the select event; the filter is still
                // reapplied and the list view shown again.
                PrjItem selItem = PrjListVM.SelectedItem;
                if (selItem != null && !FilterText.Contains('|'))
                    _base.EvtAgg.Publish(new PrjSelectEvent() { Item = selItem });
                DoCmdFilter();
                IsListViewVisible = true;
                IsDetailViewVisible = false;
            }
        }

        public void DoCmdFilter()
        {
            var view = PrjListVM.BindView();
            if (string.IsNullOrEmpty(FilterText))
            {
                // An empty filter clears RowFilter and the status line.
                view.RowFilter = "";
                StrStatus = "";
            }
            else
            {
                // Single quotes are doubled so the text stays inside the RowFilter string literal,
                // turning O'Neil into O''Neil, and LIKE's own characters * % [ ] are bracketed so
                // they match themselves. The filter matches the exact name or any name containing
                // the text.
                var text = FilterText.Replace("'", "''");
                var like = System.Text.RegularExpressions.Regex.Replace(text, @"[*%\[\]]", "[$0]");
                view.RowFilter = $"PrjName = '{text}' or PrjName like '*{like}*'";
                // Count is read after the new RowFilter is set, so it reflects the matches.
                StrStatus = $"{view.Count} total";
            }
            // CurrentRows shows the rows as they are now, added ones included and deleted ones
            // left out.
            view.RowStateFilter = DataViewRowState.CurrentRows;
        }
        #endregion

        #region Events
        public void Handle(IGXEvent evt)
        {
            switch (evt)
            {
                case PrjSelectEvent se:
                    // Keeps the list selection in step with changes to DataLayer.CurrentProject
                    // made anywhere.
                    PrjListVM.SelectedItem = se.Item;
                    break;
                case PrjDetailsEvent de:
                    var prjItem = de.Item;
                    if (prjItem != null)
                    {
                        // A new view with no row filter, sorted by the project's own Sort,
                        // replaces the previous detail view.
                        PrjDetailVM.DetailView = new DataView(prjItem.PrjData, null, prjItem.Sort, DataViewRowState.OriginalRows);
                    }
                    // The switch to the detail view happens even when the event carries no
                    // project.
                    IsListViewVisible = false;
                    IsDetailViewVisible = true;
                    break;
                case PrjRenameEvent re:
                    {
                        // A name counts as taken when any tile's project already has it exactly
                        // (the edited tile shows the new name, its project still the old one); the
                        // comparison is case-sensitive.
                        bool isTaken = PrjListVM.Items.OfType<PrjItemViewModel>().Where(p => p.Item.PrjName == re.NewName).FirstOrDefault() != null;

                        if (isTaken == false)
                        {
                            // The rename applies to DataLayer.CurrentProject, not to a project
                            // looked up by OldName.
                            _base.DataLayer.CurrentProject.PrjName = re.NewName;
                            _base.EvtAgg.Publish(new PrjSelectEvent() { Item = _base.DataLayer.CurrentProject });
                        }
                        else
                        {
                            MessageBox.Show("Name has been taken.", "Name Conflict");
                        }
                    }
                    break;
                case SnapImgEvent si:
                    {
                        if (_base.DataLayer.CurrentProject is PrjItem prj)
                        {
                            // Only the path is stored on the current project; each tile loads the
                            // image itself.
                            prj.ImageFile = si.ImagePath;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Data

        private bool _orderByCreateTime = false;
        private bool _listViewVisible = true;
        private bool _detailViewVisible = false;
        private string _filterText = "";
        private bool _isEditable;
        /// <summary>
        /// Both child view models are resolved from AppHost when this view model is constructed.
        /// </summary>
        private PrjListViewModel _prjListVM = AppHost.Instance.GetRequiredService<PrjListViewModel>();
        private PrjDetailViewModel _prjDetailVM = AppHost.Instance.GetRequiredService<PrjDetailViewModel>();
        private string _strStatus;
        #endregion
    }

    public class PrjDetailViewModel : Screen
    {
        #region Properties
        public System.Data.DataView DetailView
        {
            get => _detailView;
            set => SetAndNotify(ref _detailView, value);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Requires DetailView to be set already; it retargets that view to the project's table and
        /// sort and clears any row filter.
        /// </summary>
        public void SetDetailView(PrjItem prj)
        {
            DetailView.Table = prj.PrjData;
            DetailView.Sort = prj.Sort;
            DetailView.RowFilter = "";
        }
        #endregion

        #region Data
        private DataView _detailView;
        #endregion
    }

    public partial class PrjItemViewModel : Screen, IHandle<IGXEvent>
    {
        #region Properties
        public string PrjImage
        {
            get => _bndPrjImage;
            set => SetAndNotify(ref _bndPrjImage, value);
        }

        public string PrjName
        {
            get => _bndPrjName;
            set => SetAndNotify(ref _bndPrjName, value);
        }

        public string ThumbnailBorder
        {
            get => _thmBorder;
            set => SetAndNotify(ref _thmBorder, value);
        }

        public string LabBackground
        {
            get => _labBackground;
            set => SetAndNotify(ref _labBackground, value);
        }
        #endregion

        #region Activities
        /// <summary>
        /// Highlights this tile at once; the published event then lets every tile, this one
        /// included, recolour itself.
        /// </summary>
        public void DoCmdSelected()
        {
            ThumbnailBorder = "CornflowerBlue";
            LabBackground = "CornflowerBlue";
            _base.EvtAgg.Publish(new PrjSelectEvent() { Item = _prjItemView.PrjItem });
        }

        public void DoCmdShowDetail()
        {
            _base.EvtAgg.Publish(new PrjDetailsEvent() { Item = _prjItemView.PrjItem });
        }

        /// <summary>
        /// NewName is the edited text bound to PrjName, while OldName still comes from the model
        /// item.
        /// </summary>
        public void DoCmdPressReturn()
        {
            //change to rename project name
            _base.EvtAgg.Publish(new PrjRenameEvent() { OldName = _prjItemView.PrjItem.PrjName, NewName = PrjName });
        }
        #endregion

        #region Events
        public void Handle(IGXEvent message)
        {
            switch (message)
            {
                case PrjSelectEvent se:
                    // Tiles compare projects by reference, so only the tile holding this exact
                    // PrjItem stays highlighted.
                    if (se.Item == _prjItemView.PrjItem)
                    {
                        // Colours are written both to the bound properties and directly to the
                        // view.
                        _prjItemView.ThumbnailBorder = ThumbnailBorder = "CornflowerBlue";
                        _prjItemView.LabBackground = LabBackground = "CornflowerBlue";
                    }
                    else
                    {
                        _prjItemView.ThumbnailBorder = ThumbnailBorder = "#cccccc";
                        _prjItemView.LabBackground = LabBackground = "#dddddd";
                    }
                    break;
                case PrjRenameEvent re:
                    // A tile accepts the rename when its item is the current project and the
                    // browser, which takes the event first, has given it the new name; it then
                    // writes the name to the model and asks to close.
                    if (_prjItemView.PrjItem == _base.DataLayer.CurrentProject && re.NewName == _prjItemView.PrjItem.PrjName)
                    {
                        PrjName = re.NewName;
                        _prjItemView.PrjItem.PrjName = re.NewName;
                        RequestClose();
                    }

                    break;
                // The browser, which takes the event first, stores the path on the current
                // project, so only that project's tile shows the snapshot.
                case SnapImgEvent si when si.ImagePath == _prjItemView.PrjItem.ImageFile:
                    {
                        // When the snapshot file is missing, the tile falls back to the bundled
                        // map icon.
                        if (System.IO.File.Exists(si.ImagePath))
                        {
                            PrjImage = si.ImagePath;

                            // must duplicate image to avoid mutex
                            using (System.IO.FileStream fs = new System.IO.FileStream(si.ImagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                            {
                                // The stream was opened with FileShare.ReadWrite so reading works
                                // while another process keeps the file open for writing; the GDI
                                // image is converted to a WPF source and disposed before the
                                // stream closes.
                                System.Drawing.Image image = System.Drawing.Image.FromStream(fs);
                                _prjItemView.Thumbnail.Source = MapMath.ToBitmapSource_GDI(image);
                                image.Dispose();
                            }
                        }
                        else
                        {
                            PrjImage = "/res/icons/baseline_map_black_48dp.png";

                            var uri = new Uri(PrjImage, UriKind.Relative);
                            var bi = new System.Windows.Media.Imaging.BitmapImage();
                            bi.BeginInit();
                            bi.UriSource = uri;
                            bi.EndInit();
                            _prjItemView.Thumbnail.Source = bi;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Data
        /// <summary>
        /// Null until Stylet attaches the view; Handle and the commands need the view attached.
        /// </summary>
        private PrjItemView _prjItemView => View as PrjItemView;
        private string _bndPrjImage;
        private string _bndPrjName = "";
        private string _thmBorder = "#cccccc";
        private string _labBackground = "#dddddd";
        #endregion
    }

    public partial class PrjListViewModel : Conductor<IScreen>.Collection.OneActive
    {
        #region Activities
        public void Delete(PrjItem item)
        {
            // Matches tiles by displayed name and removes only the first match; a name with no
            // tile does nothing.
            var view = Items.FirstOrDefault(v => (v as PrjItemViewModel).PrjName == item.PrjName);
            if (view != null)
            {
                Items.Remove(view);
                view.Close();
            }
        }
        #endregion
    }

    public partial class SRTMImportViewModel : Screen
    {
        #region Properties
        public int Percent
        {
            get => _percent;
            set => SetAndNotify(ref _percent, value);
        }

        public string FileName
        {
            get => _fileName;
            set => SetAndNotify(ref _fileName, value);
        }
        #endregion

        #region Activities
        public void DoCmdOpen()
        {
            OpenFileDialog fileDialog = new OpenFileDialog { Multiselect = false };

            // The default folder is SRTM under the project directory, used only when IO.Valid
            // accepts it.
            string strPath = Component.Stlite.CommUtils.GetPrjDir() + "\\SRTM";

            fileDialog.Filter = "high geometry|*.hgt";
            fileDialog.Title = "open srtm format DEM file";

            if (Component.IGIS.IO.Valid(strPath))
                fileDialog.InitialDirectory = strPath;

            if (fileDialog.ShowDialog() != true)
                return;

            // FileName holds the full path, which DoCmdImport passes on.
            FileName = fileDialog.FileName;
        }

        public void DoCmdImport()
        {
            if (!string.IsNullOrEmpty(FileName))
            {
                // Item starts null and is read right after Publish, so a subscriber must fill it
                // during Publish or the next line throws.
                FEATCHANGE_EVENT fEvt = new FEATCHANGE_EVENT() { Item = null };
                _base.EvtAgg.Publish(fEvt);
                // The new elevation grid is added to the layers first and then handed to
                // ImportHGT; the window closes only on success.
                if (Component.Stlite.CommUtils.ImportHGT(FileName, fEvt.Item.Layers.ElevGrids.Add(new Component.GIS.ElevGrid(25))))
                    RequestClose();
            }
        }
        #endregion

        #region Data
        private int _percent = 0;
        private string _fileName = "";
        #endregion
    }
    #endregion // ViewModel
}
