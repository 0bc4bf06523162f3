/*
 * Returns the system data and force data folders under a browsable parent for a relation named by
 * the caller, for example BrowsingRelationName.CardReaderSystemDataFolder.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface ICardReaderBrowsingExtension
    {
        IBrowsableCollection GetSystemDataFolder(IBrowsable parent, string relationName);
        IBrowsableCollection GetForceDataFolder(IBrowsable parent, string relationName);
    }
}
