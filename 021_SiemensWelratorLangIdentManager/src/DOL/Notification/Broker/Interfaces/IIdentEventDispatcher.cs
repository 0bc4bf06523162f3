/*
 * Collects ident changes into two dictionaries keyed by ident: changed idents with an overall
 * change type, and merged idents. AddChangedIdent takes either basic or extended change types.
 * AppendEvents takes in another dispatcher's entries, Fire raises what has been collected, and
 * Clear empties both collections. Because the collections are dictionaries, each ident appears at
 * most once per collection.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident; 
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;


    internal interface IIdentEventDispatcher
    {
        void AddChangedIdent(IIdent ident, NotificationType notificationType, IdentChangeTypes identChangeType);
        
        void AddChangedIdent(IIdent ident, NotificationType notificationType, ExtendedIdentChangeTypes extIdentChangeType);

        void AddMergedIdents(IIdent deletedIdent,  IIdent targetIdent, NotificationType notificationType);

        void AppendEvents(IIdentEventDispatcher dispatcher);
        
        IDictionary<IIdent, OverallChangeType> ChangedIdents { get; }

        IDictionary<IIdent, MergedIdentsAndOverallChangeType> MergedIdents { get; }

        void Fire(); 

        void Clear();
    }
}
