/*
 * Visitor contract for functional signature information storage, passing data and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IFunctionalSignatureDispatcher<in TIn, out TOut>
    {
        TOut Visit(FunctionalSignatureInformationStorage functionalsignatureinformationstorage, TIn data);
    }
}
