/*
 * Decides whether a set of F-blocks can be given know-how protection. When the feature flag is
 * enabled, the answer is true without looking at any block. Otherwise each block is checked for
 * NVTs through a collector. Each block that has them logs feedback message FPG0415 with the
 * block's name and makes the overall result false.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Core.SignatureService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.Tia;
using Siemens.Welrator.Lang.Model.Idents;

using FOMFeatures = Siemens.Welrator.Safety.InternalInterface.FOM.Internal.FOMFeatures;
using Siemens.Welrator.Safety.Core.Rpig;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    class KnowHowProtectionBlockSupportCheck: IKnowHowProtectionSupportedCheck
    {
        /// <summary>
        /// Checks if the given blocks supports KHP.
        /// </summary>
        public bool BlocksSupportsKhp(IFeedbackContext feedbackContext, IEnumerable<IFBlock> fBlocksToCheck)
        {
            // With this feature enabled, blocks containing NVTs are accepted and no feedback is
            // logged.
            if (FeatureSet.Current.IsEnabled("WELRATOR-SAFETY-NVT-KHP"))
            {
                return true;
            }
            // Stays true for an empty block sequence.
            var featuresSet = true;
            foreach(var safetyBlock in fBlocksToCheck)
            {
                IFBlocksNvtCollector nvtsInFBCollector = new FBlocksNvtCollector(safetyBlock);
                // Despite its name, nvtsCount is a bool: true means the block contains NVTs.
                var nvtsCount = nvtsInFBCollector.IsNvtInFBlock();
                if (nvtsCount)
                {
                    feedbackContext.Log("FeedbackFCompiler",
                        FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.FPG0415),
                        DisplayStrategy.Automatic,
                        new MessageCellParameters(null, safetyBlock.Name));

                    // The loop continues after a failure, so every unsupported block gets its own
                    // feedback message rather than only the first.
                    featuresSet = false;
                }
            }
            return featuresSet;
        }
    }
}
