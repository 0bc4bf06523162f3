/*
 * Visitor contract for functional signature type value storage, passing data and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IFunctionalSignatureTypeValuesDispatcher<in TIn, out TOut>
    {
        TOut Visit(FunctionalSignatureTypeValueStorage functionalsignaturetypevaluestorage, TIn data);
    }
}
