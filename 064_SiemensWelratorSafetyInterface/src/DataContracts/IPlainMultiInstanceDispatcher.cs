/*
 * Visitor contract for plain multi-instance information storage, passing data in and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainMultiInstanceDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainMultiInstanceInformationStorage plainmultiinstanceinformationstorage, TIn data);
    }
}
