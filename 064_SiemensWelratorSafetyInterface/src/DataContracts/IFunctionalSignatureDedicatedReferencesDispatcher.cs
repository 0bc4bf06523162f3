/*
 * Visitor contract for functional signature dedicated references information storage, passing data
 * and returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IFunctionalSignatureDedicatedReferencesDispatcher<in TIn, out TOut>
    {
        TOut Visit(FunctionalSignatureDedicatedReferencesInformationStorage functionalsignaturededicatedreferencesinformationstorage, TIn data);
    }
}
