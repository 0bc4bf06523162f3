// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.DocumentCreation class BrowsableDocumentBuilder.
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    public class BrowsableDocumentBuilder
    {
    }
}
