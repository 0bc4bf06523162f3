/*
 * Wraps tags, global constants and tag tables as IEntity objects, each keyed by its own property
 * enum, so export code reads fields through GetProperty.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal.Export
{
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Tags.DOLExternal.TagTable;

    public interface ITagServiceExportHelper
    {
        IEntity<TagProperty> CreateEntity(ITag tag);

        IEntity<GlobalConstantProperty> CreateEntity(IGlobalConstant constant);

        IEntity<TagTableProperty> CreateEntity(ITagTable tagTable);
    }
}
