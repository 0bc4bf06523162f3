/*
 * An empty interface whose implementers provide no members.
 */
namespace Siemens.Welrator.Safety.Common.Extensions
{
    public interface IWaitCursorService
    {
    }
}
