// Stands in for the host framework's Siemens.Automation.CommonServices interface IGenericBrowser, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public interface IGenericBrowser : Siemens.Automation.FrameApplication.BrowsableGridSupport.IBrowsableProviderInfo
    {
        /// <summary>Loads the browser definition (its views and columns) of the given name.</summary>
        void InitBrowser(string browserName);

        /// <summary>The object above the given one in the browser's view; null at the top.</summary>
        Siemens.Automation.Basics.Browsing.IBrowsable GetParent(Siemens.Automation.Basics.Browsing.IBrowsable browsable);

        /// <summary>The objects below the given one in the browser's view (browsing them loads them, e.g. online blocks).</summary>
        Siemens.Automation.Basics.Browsing.IBrowsableCollection GetChildren(Siemens.Automation.Basics.Browsing.IBrowsable parent, Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior collectionBehavior);
    }
}
