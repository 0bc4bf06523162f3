// Stands in for the host framework's Siemens.Automation.DomainServices enum OnlineCreateMode, as the PLC languages and
// safety name it: how IOnlineService.GetOnlineObject gets the online object of an offline object (whether it may be
// created, and how).
namespace Siemens.Automation.DomainServices
{
    public enum OnlineCreateMode
    {
        NormalOnlineMode,
        AllowCreate,
        CreateIfNotOnline,
        IfNecessary,
        LazyInvalidation,
        NoCreate,
        NoTransaction,
        PreferOffline
    }
}
