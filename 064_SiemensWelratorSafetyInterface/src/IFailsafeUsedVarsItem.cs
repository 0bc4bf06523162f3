/*
 * A public interface with no members; implementers need to provide nothing.
 */
namespace Siemens.Welrator.Safety.Interface
{
    public interface IFailsafeUsedVarsItem
    {
    }
}
