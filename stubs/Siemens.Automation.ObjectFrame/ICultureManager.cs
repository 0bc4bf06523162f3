// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICultureManager.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICultureManager
    {
        System.Globalization.CultureInfo EditingCulture { get; }

        /// <summary>Whether the project uses the culture (has texts in it).</summary>
        bool IsUsedCulture(System.Globalization.CultureInfo culture);
        /// <summary>The project uses the culture from now on.</summary>
        void AddUsedCulture(System.Globalization.CultureInfo culture);
    }
}
