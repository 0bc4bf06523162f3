// Stands in for the host framework's Siemens.Automation.SearchReplace.BL class BrowsableTypeDescription.
namespace Siemens.Automation.SearchReplace.BL
{
    public class BrowsableTypeDescription
    {
    }
}
