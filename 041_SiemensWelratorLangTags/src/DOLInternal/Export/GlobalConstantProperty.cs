/*
 * Keys for reading a global constant's fields through IEntity.GetProperty during export.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal.Export
{
    public enum GlobalConstantProperty
    {
        Name,
        Path,
        DataType,
        Value,
        Comment,
        BelongsToUnit,
    }
}
