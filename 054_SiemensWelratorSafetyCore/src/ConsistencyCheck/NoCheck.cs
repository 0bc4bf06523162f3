/*
 * Consistency check that always reports consistent, whatever the caching flag; the factory returns
 * it when the developer setting for ignoring the check is active.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal class NoCheck : IConsistencyCheck
    {
        public bool GetIsConsistent(bool useCachingIfPossible)
        {
            return true;
        }

        public FailsafeConsistencyState GetConsistencyState(bool useCachingIfPossible = true)
        {
            return FailsafeConsistencyState.Consistent;
        }
    }
}
