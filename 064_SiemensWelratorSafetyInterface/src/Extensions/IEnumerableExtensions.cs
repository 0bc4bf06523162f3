/*
 * Declares an empty interface with no members and no base interface.
 */
namespace Siemens.Welrator.Safety.Interface.Extensions
{
    public interface IEnumerableExtensions
    {
    }
}
