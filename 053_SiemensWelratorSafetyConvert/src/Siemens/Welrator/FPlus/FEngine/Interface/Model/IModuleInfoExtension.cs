/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    public interface IModuleInfoExtension
    {
    }
}
