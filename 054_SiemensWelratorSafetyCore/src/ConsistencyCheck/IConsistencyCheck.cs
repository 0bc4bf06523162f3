/*
 * Contract for asking about consistency, either as a bool or as a FailsafeConsistencyState, with
 * caching allowed by default.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    using Siemens.Welrator.Safety.Interface;

    internal interface IConsistencyCheck
    {
        bool GetIsConsistent(bool useCachingIfPossible = true);

        FailsafeConsistencyState GetConsistencyState(bool useCachingIfPossible = true);
    }
}
