/*
 * Visitor contract for data-member-on-block storage, passing data in and returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IDataMemberReferenceDispatcher<in TIn, out TOut>
    {
        TOut Visit(DataMemberOnBlockStorage datamemberonblockstorage, TIn data);
    }
}
