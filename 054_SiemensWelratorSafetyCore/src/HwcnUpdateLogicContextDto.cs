/*
 * Bundles the services that the upload and compile update logics need, so the factory can build
 * every logic from one argument. Create assigns the values as given without checking for null; the
 * logic constructors throw later if one they need is missing.
 */
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Core
{
    internal class HwcnUpdateLogicContextDto
    {
        public IModelEnvironment ModelEnvironment { get; private set; }
        public IDefaultBlockRanges DefaultBlockRanges { get; private set; }
        public ICpuHardwareFeedback CpuHardwareFeedback { get; private set; }
        public IFEnginePeripheryBl FEnginePeripheryBl { get; private set; }

        public static HwcnUpdateLogicContextDto Create(IModelEnvironment modelEnvironment, IDefaultBlockRanges defaultBlockRanges, ICpuHardwareFeedback hardwareFeedback, IFEnginePeripheryBl peripheryBl)
        {
            return new HwcnUpdateLogicContextDto
            {
                ModelEnvironment = modelEnvironment,
                DefaultBlockRanges = defaultBlockRanges,
                CpuHardwareFeedback = hardwareFeedback,
                FEnginePeripheryBl = peripheryBl
            };
        }
    }
}
