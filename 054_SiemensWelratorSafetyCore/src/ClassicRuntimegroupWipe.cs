/*
 * Wipes a runtime group on a classic failsafe CPU by removing only its stored runtime-group info
 * from the failsafe data; the group object itself stays.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core
{
    internal class ClassicRuntimegroupWipe : RuntimegroupWipeBase
    {
        public ClassicRuntimegroupWipe(IFailsafeData failsafeData)
            : base(failsafeData)
        {

        }

        public override void Wipe(IFRuntimegroup runtimeGroup)
        {
            FailsafeData.RemoveRuntimegroupInfo(runtimeGroup);
        }
    }
}
