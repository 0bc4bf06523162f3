/*
 * Declares IModuleManager, an interface with no members, so implementing it requires nothing.
 */
namespace Siemens.Welrator.Safety.Core.Log.Module
{
    public interface IModuleManager
    {
    }
}
