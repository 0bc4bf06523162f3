/*
 * Keys for reading tag fields, from name and address to HMI flags, through IEntity during export.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal.Export
{
    public enum TagProperty
    {
        Name,
        Path,
        DataType,
        Address,
        Comment,
        HmiVisible,
        HmiAccessible,
        HmiWriteable,
        TypeObjectId,
        VersionId,
        BelongsToUnit
    }
}
