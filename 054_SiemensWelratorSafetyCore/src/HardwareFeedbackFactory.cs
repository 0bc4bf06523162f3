/*
 * Creates new, empty module feedback containers and feedback entries; each call returns a fresh
 * instance for CpuHardwareFeedback to fill.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Core
{
    public class HardwareFeedbackFactory : IHardwareFeedbackFactory
    {
        public IModuleHardwareFeedback CreateModuleHardwareFeedback()
        {
            return new ModuleHardwareFeedback();
        }

        public IHardwareFeedbackEntry CreateHardwareFeedbackEntry()
        {
            return new HardwareFeedbackEntry();
        }
    }
}
