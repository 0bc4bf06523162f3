// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICultureManager.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICultureManager
    {
        System.Globalization.CultureInfo EditingCulture { get; }

        /// <summary>The languages the project uses.</summary>
        System.Collections.Generic.IList<System.Globalization.CultureInfo> GetUsedCultures();
    }
}
