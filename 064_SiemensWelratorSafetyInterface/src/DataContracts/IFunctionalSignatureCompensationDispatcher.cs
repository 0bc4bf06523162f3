/*
 * Visitor contract for functional signature compensation information storage, passing data in and
 * returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IFunctionalSignatureCompensationDispatcher<in TIn, out TOut>
    {
        TOut Visit(FunctionalSignatureCompensationInformationStorage functionalsignaturecompensationinformationstorage, TIn data);
    }
}
