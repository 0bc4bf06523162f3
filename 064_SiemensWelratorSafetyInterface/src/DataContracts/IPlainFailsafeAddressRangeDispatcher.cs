/*
 * Visitor contract for plain failsafe address storage, passing data in and returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainFailsafeAddressRangeDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainFailsafeAddressStorage plainfailsafeaddressstorage, TIn data);
    }
}
