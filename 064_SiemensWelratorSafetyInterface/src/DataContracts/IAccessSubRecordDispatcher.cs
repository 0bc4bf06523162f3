/*
 * Visitor with one Visit overload per sub-record storage kind, data member or item data; the
 * compile-time argument type picks the overload.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts;
public interface IAccessSubRecordDispatcher<in TIn, out TOut>
{
    TOut Visit(
        GlobalContextLocalAccessSubRecordToDatamemberStorage
            globalcontextlocalaccesssubrecordtodatamemberstorage, TIn data);
    TOut Visit(
        GlobalContextLocalAccessSubRecordToItemDataStorage
            globalcontextlocalaccesssubrecordtoitemdatastorage, TIn data);
}
