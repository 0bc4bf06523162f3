/*
 * Visitor contract for plain block usage information storage, passing data in and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainBlockUsageDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainBlockUsageInformationStorage plainblockusageinformationstorage, TIn data);
    }
}
