/*
 * Visitor contract for plain block reference information storage, passing data in and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainBlockReferenceDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainBlockReferenceInformationStorage plainblockreferenceinformationstorage, TIn data);
    }
}
