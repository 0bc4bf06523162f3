/*
 * Declares an empty interface with no members and no base interface.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Exceptions
{
    public interface IFHWLoadableBinary
    {
    }
}
