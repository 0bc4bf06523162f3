/*
 * Returns one property, picked by a contravariant key type, as an object.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal.Export
{
    public interface IEntity<in TProperty>
    {
        object GetProperty(TProperty property);
    }
}
