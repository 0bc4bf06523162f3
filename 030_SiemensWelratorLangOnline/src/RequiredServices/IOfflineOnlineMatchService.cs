/*
 * Adds and removes links between an offline object and its online counterpart, with each call
 * naming both ends.
 */
namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface IOfflineOnlineMatchService<TOffline, TOnline>
    {
        void AddOffline2OnlineLink(TOffline offline, TOnline online);
        void RemoveOffline2OnlineLink(TOffline offline, TOnline online);
    }
}
