/*
 * This interface declares no members and so asks nothing of implementers.
 */
namespace Siemens.Welrator.Safety.Security
{
    public interface IClassicCompileUnitDecrypter
    {
    }
}
