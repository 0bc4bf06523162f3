/*
 * Picks, for one frame of a direct data exchange, the modules whose data ends inside that frame's
 * byte window. Frames are laid out back to back. The previousFrameOffset field holds the end of
 * the last frame handled, and frame 0 resets it. Each later frame starts where the previous call
 * ended, so frames must be requested in ascending order from 0.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.AsomStrategy
{
    /// <summary>
    ///     Extended ACF for PnDX at asom strategy interface submodules.
    /// </summary>
    [Acf("AcfPnDxAsomStrategyDevice")]
    internal class AcfPnDxAsomStrategyDevice : AcfPnDxSdbStrategyDevice
    {
        #region Constructor

        /// <summary>
        ///     Accepts injection of AcfInfo.
        /// </summary>
        /// <param name="acfInfo">Thee AcfInfo from the DLC's MetaData.</param>
        public AcfPnDxAsomStrategyDevice(IAcfInfo acfInfo)
            : base(acfInfo)
        {
            OffsetIOData = 0;
            OffsetIOCR = 0;
        }
        #endregion

        protected override IList<IConfigBase> GetAppropriateModules(IList<IConfigBase> modules, int frameNumber, long frameDataLength)
        {
            List<IConfigBase> returnValues = new List<IConfigBase>();
            // A null module list yields an empty list, not null.
            if (modules == null)
            {
                return returnValues;
            }
            var pnDxHelper = new PnDxHelper();

            int multicastMaxOutputLenth = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);

            int frameOffset;
            // Frame 0 always starts at offset 0, since its product with frameNumber is zero, and
            // it restarts the running offset at its own length.
            if (frameNumber == 0)
            {
                frameOffset = multicastMaxOutputLenth * frameNumber;
                previousFrameOffset = (int)frameDataLength;
            }
            else
            {
                // Example: frame 0 with length 100 sets previousFrameOffset to 100. Frame 1 with
                // length 50 then starts at 100, gets the window (100, 150] and leaves
                // previousFrameOffset at 150.
                frameOffset = previousFrameOffset;
                previousFrameOffset += (int)frameDataLength;
            }

            int maxHeadOffsetForThisFrame = frameOffset + (int)frameDataLength;
            int moduleGeneralAddress = 0;
            foreach (var module in modules)
            {
                var virtualSubmodule = module.CoreObject.GetVirtualSubmodule();
                // Diagnostic submodules add nothing to the running position, so they never shift
                // the positions of later modules.
                if (virtualSubmodule.IsDiagnostic())
                {
                    continue;
                }
                // A module's position is the running sum of each non-diagnostic module's address
                // length plus one, counted from the first module in the list.
                moduleGeneralAddress += pnDxHelper.GetAddressLength(virtualSubmodule, true) + 1;

                // Example: lengths 3 and 4 give positions 4 and 9. A frame 0 of length 5 has
                // window (0, 5] and takes only the first module. A following frame 1 of length 5
                // has window (5, 10] and takes the second.
                if (moduleGeneralAddress > frameOffset && moduleGeneralAddress <= maxHeadOffsetForThisFrame)
                {
                    returnValues.Add(module);
                }
            }
            return returnValues;
        }
    }
}
