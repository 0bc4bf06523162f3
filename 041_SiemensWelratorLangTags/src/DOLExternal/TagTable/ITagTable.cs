/*
 * A named tag table, possibly the default one, that creates tags and global constants from data
 * records and yields filterable views of its contents. The create methods take params arrays, so
 * one call can pass several records and gets back a sequence.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.TagTable
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

    public interface ITagTable
    {
        bool IsDefaultTagTable { get; }

        string Name { get; }

        IEnumerable<ITag> CreateTags(params TagData[] tagData);

        IEnumerable<IGlobalConstant> CreateGlobalConstants(params GlobalConstantData[] globalConstantData);

        IFilterableGlobalConstantCollection GetGlobalConstants();

        IFilterableTagCollection GetTags();
    }
}
