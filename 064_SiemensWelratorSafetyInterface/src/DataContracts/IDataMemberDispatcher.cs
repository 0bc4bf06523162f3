/*
 * Visitor contract for the two qualifier identifier storages; TIn is contravariant and TOut
 * covariant.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IDataMemberDispatcher<in TIn, out TOut>
    {
        TOut Visit(QualifierNameIdentifierStorage qualifiernameidentifierstorage, TIn data);
        TOut Visit(QualifierArrayIdentifierStorage qualifierarrayidentifierstorage, TIn data);
    }
}
