/*
 * Exposes a type's Rid value and bit length alongside the external type contract.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplTypeInternal : DOLExternal.TypeSystem.ISplType
    {
        uint Rid { get; }
        int BitLength { get; }
    }
}
