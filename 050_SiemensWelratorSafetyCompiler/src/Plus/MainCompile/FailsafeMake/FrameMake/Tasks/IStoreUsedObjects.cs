/*
 * Declares a single parameterless CollectAndStore step with no inputs and no result.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal interface IStoreUsedObjects
    {
        void CollectAndStore();

    }
}
