/*
 * Names four read subscription keys: ident changes, part changes, creation or deletion, and
 * container attribute changes.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read
{
    internal enum ReadSubscriptionKeys
    {
        OnReadIdentChanged,
        OnReadPartChanged,
        OnReadIdentOrPartCreatedDeleted,
        OnReadIdentContainerAttributesChanged
    }
}
