/*
 * Visitor contract for functional signature element information storage, passing data and
 * returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IFunctionalSignatureElementDispatcher<in TIn, out TOut>
    {
        TOut Visit(FunctionalSignatureElementInformationStorage functionalsignatureelementinformationstorage, TIn data);
    }
}
