/*
 * Maps a sequence of child tags to a filtered sequence of tags.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

    public interface IChildTagFilterService
    {
        IEnumerable<ITag> FilterChildTagsWithUsages(IEnumerable<ITag> childTags);
    }
}
