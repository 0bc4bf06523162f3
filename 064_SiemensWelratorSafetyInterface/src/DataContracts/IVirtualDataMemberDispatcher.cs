/*
 * Visitor contract for virtual data member information storage, passing data in and returning a
 * result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IVirtualDataMemberDispatcher<in TIn, out TOut>
    {
        TOut Visit(VirtualDataMemberInformationStorage virtualdatamemberinformationstorage, TIn data);
    }
}
