/*
 * Visitor over BlockMapListStorage, taking TIn data and returning TOut.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts;

public interface IBlockMapDispatcher<in TIn, out TOut>
{
    TOut Visit(BlockMapListStorage blockmapliststorage, TIn data);
}
