/*
 * Marker interface with no members; it is used only as a type.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService.Exceptions
{
    public interface IObjectClass
    {
    }
}
