/*
 * The shared parts of the project browser (_base): the data layer over SurveyAdmin's list and
 * selection, the window manager that opens the new-project dialog, the GPS state and the event
 * aggregator; and the parts of the browser's view models that take them in.
 */
using System.Data;

using Component.Survey;

using HostShare.Service;

using Stylet;

namespace HostShare.Survey
{
    /// <summary>
    /// CurrentItems and CurrentProject are SurveyAdmin's Items and SelectedItem.
    /// </summary>
    public class DataLayer(SurveyAdmin admin)
    {
        public List<PrjItem> CurrentItems => admin.Items;

        public PrjItem CurrentProject
        {
            get => admin.SelectedItem;
            set => admin.SelectedItem = value;
        }

        public bool IsJustDoneProject { get; set; }
    }

    public class WndMgr(IWindowManager windowManager)
    {
        /// <summary>
        /// Opens the new-project dialog; the returned Item is null when it was cancelled.
        /// </summary>
        public PrjCreateViewModel CreateProject()
        {
            var vm = new PrjCreateViewModel();
            windowManager.ShowDialog(vm);
            return vm;
        }
    }

    public class BrowseBase(SurveyAdmin admin, IWindowManager windowManager, IEventAggregator evtAgg)
    {
        public DataLayer DataLayer { get; } = new(admin);
        public WndMgr WndMgr { get; } = new(windowManager);
        public GpsLayer GpsLayer { get; } = new();
        public IEventAggregator EvtAgg { get; } = evtAgg;
    }

    public class PrjCreateViewModel : Screen
    {
        private string _prjName = "";
        private string _description = "";

        public string PrjName
        {
            get => _prjName;
            set => SetAndNotify(ref _prjName, value);
        }

        public string Description
        {
            get => _description;
            set => SetAndNotify(ref _description, value);
        }

        public PrjItem Item { get; private set; }

        public void DoCmdOk()
        {
            if (string.IsNullOrWhiteSpace(PrjName))
                return;
            Item = new PrjItem { PrjName = PrjName.Trim(), FileID = Guid.NewGuid().ToString(), Description = Description };
            Item.Save();
            RequestClose(true);
        }

        public void DoCmdCancel() => RequestClose(false);
    }

    public partial class PrjBrowseViewModel
    {
        private readonly BrowseBase _base;

        public PrjBrowseViewModel(BrowseBase browseBase)
        {
            _base = browseBase;
            _base.EvtAgg.Subscribe(this);
        }
    }

    public partial class PrjItemViewModel
    {
        private readonly BrowseBase _base;
        private readonly PrjItem _item;

        public PrjItemViewModel(BrowseBase browseBase, PrjItem item)
        {
            _base = browseBase;
            _item = item;
            PrjName = item.PrjName;
        }

        public PrjItem Item => _item;

        /// <summary>
        /// The tile takes events once its view is attached, and shows the project's snapshot.
        /// </summary>
        protected override void OnViewLoaded()
        {
            _prjItemView.PrjItem = _item;
            _base.EvtAgg.Subscribe(this);
            Handle(new SnapImgEvent { ImagePath = _item.ImageFile });
            Handle(new PrjSelectEvent { Item = _base.DataLayer.CurrentProject });
        }
    }

    public partial class PrjListViewModel : IHandle<IGXEvent>
    {
        private readonly BrowseBase _base;
        private PrjItem _selectedItem;
        private DataView _projectView;

        public PrjListViewModel(BrowseBase browseBase)
        {
            _base = browseBase;
            foreach (var item in _base.DataLayer.CurrentItems)
                Items.Add(new PrjItemViewModel(_base, item));
            _selectedItem = _base.DataLayer.CurrentProject;
            _base.EvtAgg.Subscribe(this);
            BindView();
        }

        /// <summary>
        /// The list's selection is the current project.
        /// </summary>
        public PrjItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetAndNotify(ref _selectedItem, value);
                _base.DataLayer.CurrentProject = value;
            }
        }

        public DataView ProjectView
        {
            get => _projectView;
            set => SetAndNotify(ref _projectView, value);
        }

        /// <summary>
        /// A new view over the current projects, one row each.
        /// </summary>
        public DataView BindView()
        {
            var table = new DataTable("Projects");
            table.Columns.Add("PrjName", typeof(string));
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("TimeCreated", typeof(DateTime));
            foreach (var item in _base.DataLayer.CurrentItems)
                table.Rows.Add(item.PrjName, item.Description, item.TimeCreated);
            table.AcceptChanges();
            return ProjectView = new DataView(table);
        }

        /// <summary>
        /// Adds a tile for a selected project that has none, and drops the tile of a deleted one.
        /// </summary>
        public void Handle(IGXEvent message)
        {
            switch (message)
            {
                case PrjSelectEvent se when se.Item != null && !Items.OfType<PrjItemViewModel>().Any(v => v.Item == se.Item):
                    Items.Add(new PrjItemViewModel(_base, se.Item));
                    break;
                case PrjDeleteEvent de:
                    Delete(de.Item);
                    break;
            }
        }
    }

    public partial class SRTMImportViewModel
    {
        private readonly BrowseBase _base;

        public SRTMImportViewModel(BrowseBase browseBase)
        {
            _base = browseBase;
        }
    }
}
