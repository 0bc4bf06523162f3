/*
 * Visitor contract for plain access type information storage, passing data in and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainAccessTypeDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainAccessTypeInformationStorage plainaccesstypeinformationstorage, TIn data);
    }
}
