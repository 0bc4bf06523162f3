/*
 * Per-access strategy for tag linking. Init receives the SimpleAccess the strategy serves. The
 * other members decide whether a tag link may be added, from a tag core object or from a tag
 * state. They also validate a tag link into change types, relink through an event dispatcher, and
 * adapt the address from a tag.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

    internal interface ISimpleAccessStrategy
    {
        void Init(DOL.IdentBl.SimpleAccess simpleAccess);

        bool LinkToTagCanBeAdded(ICoreObject tagCoreObject);
        
        bool LinkToTagCanBeAdded(IdentStates tagState);

        IdentChangeTypes ValidateTagLink(IImTag blTag);

        IdentChangeTypes ValidateTagLink(IImTag blTag, 
            System.Collections.Generic.IList<NotificationChangeTypes> changes,
            bool addressChanged,
            bool tryToFindTag);

        DOL.IdentBl.LinkTagResult RelinkToTag(IIdentEventDispatcher eventDispatcher);

        void AdaptAddress(IImTag blTag);
    }
}
