/*
 * Obsolete placeholder implementing IHardwareTarget, with an empty constructor and no members of
 * its own.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    [Obsolete("This is a temporary class which will be replaced by actual hardware target later.")]
    internal class HardwareTarget:IHardwareTarget
    {
        public HardwareTarget()
        {
            
        }
    }
}
