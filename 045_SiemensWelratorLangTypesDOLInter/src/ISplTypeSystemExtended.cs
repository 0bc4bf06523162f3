/*
 * Gives callers of a type system access to its extended common types and its extended type
 * factory.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplTypeSystemExtended : DOLExternal.TypeSystem.ISplTypeSystem
    {
        ISplCommonTypesExtended GetExtendedCommonTypes();
        ISplTypeFactoryExtended GetExtendedTypeFactory();
    }
}
