// Stands in for the host framework's Siemens.Automation.XRef.Data interface IDisplayInformation: what the
// cross-reference shows of an object (name, icon, address, type, comment, state, where to go to).
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.XRef.Data
{
    public interface IDisplayInformation
    {
        IBrowsable GetBrowsable();

        ImageResource GetIcon();

        string GetName();

        string GetDeviceName();

        ILocationNavigator GetLocationProvider();

        string GetAddress();

        MultiLanguageString GetObjectType();

        MultilingualText GetComment();

        XRefObjectState GetState();

        bool CanBeDeleted();
    }
}
