// Stands in for the host framework's Siemens.Automation.CommonServices.Library.MultilingualText.
namespace Siemens.Automation.CommonServices.Library
{
    public class MultilingualText
    {
    }
}
