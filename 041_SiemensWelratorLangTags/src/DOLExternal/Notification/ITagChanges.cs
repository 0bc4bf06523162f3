/*
 * Payload of TagsChanged: the change reason plus each changed tag mapped to its combined
 * TagChangeTypes flags.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Notification
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

    public interface ITagChanges
    {
        ChangeReason Reason { get; }

        IDictionary<ITag, TagChangeTypes> Changes { get; }
    }
}
