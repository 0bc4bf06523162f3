// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICultureManager.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICultureManager
    {
        System.Globalization.CultureInfo EditingCulture { get; }
    }
}
