/*
 * The project list of SurveyAdmin, read at construction from the project files saved in the
 * project folder.
 */
using Component.Stlite;
using Component.Survey;

namespace HostShare.Survey;
public partial class SurveyAdmin
{
    private readonly List<PrjItem> _items = Directory.GetFiles(CommUtils.GetPrjDir(), "*.xml")
        .Select(ImportExport.ImportPrj).OfType<PrjItem>().ToList();
}
