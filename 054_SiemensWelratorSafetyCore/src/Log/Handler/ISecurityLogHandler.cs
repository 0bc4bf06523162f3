/*
 * Declares ISecurityLogHandler, an interface with no members, so implementing it requires nothing.
 */
namespace Siemens.Welrator.Safety.Core.Log.Handler
{
    public interface ISecurityLogHandler
    {
    }
}
