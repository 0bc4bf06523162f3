/*
 * Visitor with one Visit overload for each of three block mapping storages: loopback, ref id, and
 * ref id with part name.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts;

public interface IBlockMappingDispatcher<in TIn, out TOut>
{
    TOut Visit(BlockLoopbackMappingStorage blockloopbackmappingstorage, TIn data);
    TOut Visit(BlockToRefIdMappingStorage blocktorefidmappingstorage, TIn data);
    TOut Visit(BlockToRefIdMappingWithPartNameStorage blocktorefidmappingwithpartnamestorage, TIn data);
}
