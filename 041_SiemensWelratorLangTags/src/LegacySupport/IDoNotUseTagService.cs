/*
 * Turns an ObjectContainer into a tag, global constant or tag table, typed as the same public
 * interfaces ITagService hands out.
 */
namespace Siemens.Welrator.Lang.Tags.LegacySupport
{
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Tags.DOLExternal.TagTable;

    internal interface IDoNotUseTagService
    {
        ITag ObtainTag(ObjectContainer container);

        IGlobalConstant ObtainGlobalConstant(ObjectContainer container);

        ITagTable ObtainTagTable(ObjectContainer container);
    }
}
