/*
 * Visitor contract for versioned functional signature type value storage, passing data and
 * returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IFunctionalSignatureVersionedTypeValuesDispatcher<in TIn, out TOut>
    {
        TOut Visit(FunctionalSignatureVersionedTypeValueStorage functionalsignatureversionedtypevaluestorage, TIn data);
    }
}
