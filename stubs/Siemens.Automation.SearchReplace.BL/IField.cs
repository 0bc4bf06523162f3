// Stands in for the host framework's Siemens.Automation.SearchReplace.BL interface IField.
namespace Siemens.Automation.SearchReplace.BL
{
    public interface IField
    {
    }
}
