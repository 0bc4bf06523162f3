namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// How ISplOnlineService.GetOnlineObject gets the online object of an offline object: whether it may
    /// be created, and how.
    /// </summary>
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
