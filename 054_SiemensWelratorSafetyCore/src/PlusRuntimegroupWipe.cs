/*
 * Wipes a runtime group on a Plus CPU by removing its fob and then deleting the group itself; a
 * null group throws ArgumentNullException.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core
{
    internal class PlusRuntimegroupWipe : RuntimegroupWipeBase
    {
        public PlusRuntimegroupWipe(IFailsafeData failsafeData)
            : base(failsafeData)
        {
        }

        public override void Wipe(IFRuntimegroup runtimeGroup)
        {
            if (runtimeGroup == null)
            {
                throw new ArgumentNullException("runtimeGroup");
            }
            // The fob is removed while the group still exists, before the group is deleted.
            runtimeGroup.RemoveFob();
            runtimeGroup.Delete();
        }
    }
}
