// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICultureManager.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICultureManager : System.IServiceProvider
    {
        System.Globalization.CultureInfo EditingCulture { get; }
        /// <summary>The cultures the project's texts are kept in.</summary>
        System.Collections.Generic.IList<System.Globalization.CultureInfo> GetUsedCultures();
        bool IsUsedCulture(System.Globalization.CultureInfo culture);
        void AddUsedCulture(System.Globalization.CultureInfo culture);
        event System.EventHandler EditingCultureChangedEvent;
    }
}
