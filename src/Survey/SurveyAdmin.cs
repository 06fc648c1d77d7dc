/*
 * Holds the in-memory list of survey projects and the selected one, and creates new projects by
 * copying or importing files. Copy and Delete also persist through the item's own Save and Delete,
 * while Import only builds a PrjItem and leaves adding it to the list to the caller.
 */
using Component.Survey;

using static Component.GIS.MapMath;
using static Component.Survey.ImportExport;

namespace HostShare.Survey;
public partial class SurveyAdmin
{
    public PrjItem? SelectedItem { get; set; }

    public List<PrjItem> Items => _items;

    public void Clear() => _items.Clear();

    /// <summary>
    /// The match is ordinal and ignores case, so 'Site' and 'SITE' count as the same project.
    /// </summary>
    public PrjItem? Find(string name)
    {
        foreach (var item in _items)
        {
            if (string.Compare(item.PrjName, name, StringComparison.OrdinalIgnoreCase) == 0)
                return item;
        }
        return null;
    }

    public void Add(PrjItem item) => _items.Add(item);

    /// <summary>
    /// A null item is ignored; the item's Delete runs even when it was not in the list.
    /// </summary>
    public void Delete(PrjItem item)
    {
        if (item is not null)
        {
            if (_items.Contains(item))
            {
                _items.Remove(item);
            }
            item.Delete();
        }
    }

    public PrjItem Copy(PrjItem item)
    {
        int count = _items.Count;
        // Tries numbers from the current count upwards; with 3 projects it tries My_Project_3,
        // then My_Project_4, and so on, and returns null after 10000 taken names.
        for (int i = 0; i < 10000; i++)
        {
            var name = $"My_Project_{count + i:D}";
            if (Find(name) is null)
            {
                // The with-expression keeps every other property of the source; the name, creation
                // time and file id change before the copy is saved, so it gets a file of its own.
                var newItem = item with { PrjName = name, TimeCreated = DateTime.Now, FileID = Guid.NewGuid().ToString() };
                _items.Add(newItem);
                newItem.Save();
                return newItem;
            }
        }
        return null;
    }

    public PrjItem? Import(string fileNm)
    {
        var fi = new FileInfo(fileNm);
        // The extension match ignores case; any extension other than .xml or .gpx returns null.
        switch (fi.Extension.ToUpper())
        {
            case ".XML":
                if (ImportPrj(fi.FullName) is PrjItem prj)
                    return prj;
                break;

            case ".GPX":
                if (ImportTk(fi.FullName) is TrackItem tk)
                {
                    // The SRID is derived from the track's first point.
                    short srid = Grid4490ToSrid(tk.StartPt.Position);

                    var newPrj = new PrjItem
                    {
                        PrjName = Path.GetFileNameWithoutExtension(fi.Name),
                        FileID = Guid.NewGuid().ToString(),
                        Description = $"from file {fi.Name} via GPX",
                        SRID = srid,
                        ImportCount = 0,
                    };
                    newPrj.Add(tk);

                    newPrj.Arrange();
                    return newPrj;
                }

                break;
        }
        return null;
    }

    public void Select(string name) => SelectedItem = Find(name);
    public void Select(PrjItem item) => SelectedItem = item;
    /// <summary>
    /// Throws ArgumentOutOfRangeException when index is outside Items.
    /// </summary>
    public void Select(int index) => SelectedItem = Items[index];
}
