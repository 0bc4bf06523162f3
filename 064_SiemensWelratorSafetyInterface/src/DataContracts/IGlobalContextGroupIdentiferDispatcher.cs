/*
 * Visitor contract for the type-value global context group identifier storage, passing data and
 * returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IGlobalContextGroupIdentiferDispatcher<in TIn, out TOut>
    {
        TOut Visit(GlobalContextGroupTypeValueIdentifierStorage globalcontextgrouptypevalueidentifierstorage, TIn data);
    }
}
