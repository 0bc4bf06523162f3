/*
 * Keys for reading tag table fields through IEntity during export.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal.Export
{
    public enum TagTableProperty
    {
        Path,
        BelongsToUnit,
        UnitAccessibility
    }
}
