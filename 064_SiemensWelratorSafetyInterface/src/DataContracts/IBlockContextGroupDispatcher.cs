/*
 * Visitor over BlockWithGlobalsContextGroupStorage; TIn is contravariant, TOut covariant.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts;

public interface IBlockContextGroupDispatcher<in TIn, out TOut>
{
    TOut Visit(BlockWithGlobalsContextGroupStorage blockwithglobalscontextgroupstorage, TIn data);
}
