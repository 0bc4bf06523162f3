/*
 * Visitor contract over the block, memory and periphery plain global access storages, with one
 * Visit overload per access kind.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainGlobalAccessDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainBlockAccessStorage plainblockaccessstorage, TIn data);
        TOut Visit(PlainMemoryAccessStorage plainmemoryaccessstorage, TIn data);
        TOut Visit(PlainPeripheryAccessStorage plainperipheryaccessstorage, TIn data);
    }
}
