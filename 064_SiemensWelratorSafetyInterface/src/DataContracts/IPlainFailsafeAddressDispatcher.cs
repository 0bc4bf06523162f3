/*
 * Visitor contract for plain failsafe address information storage, passing data in and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainFailsafeAddressDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainFailsafeAddressInformationStorage plainfailsafeaddressinformationstorage, TIn data);
    }
}
