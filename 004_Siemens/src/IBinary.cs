/*
 * Declares an empty interface with no members, usable only as a type.
 */
namespace Siemens.Welrator.Lang.NamedValueTypes.Interfaces
{
    public interface IBinary
    {
    }
}
