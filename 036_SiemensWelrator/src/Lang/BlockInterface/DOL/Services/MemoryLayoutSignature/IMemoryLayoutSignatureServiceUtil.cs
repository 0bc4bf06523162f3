/*
 * Declares helpers for a block's memory layout signature. They map a DateTime either to a bare
 * ulong signature or to an IMemoryLayoutSignatureDescription, and they read, test and set the
 * MemoryLayoutSignatureMode of an ICoreObject, with a shortcut for Fingerprint. They also answer
 * two block questions, instance data block and plus target, and adapt the mode attribute when a
 * block meets a different target kind.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
    public interface IMemoryLayoutSignatureServiceUtil
    {
        ulong GetSignatureFromTimeStamp(DateTime timeStamp);

        IMemoryLayoutSignatureDescription GetSignatureDescriptionFromTimeStamp(DateTime timeStamp);

        bool IsSignatureModeSupported(ICoreObject coreObject);

        bool SignatureModeExists(ICoreObject coreObject);

        MemoryLayoutSignatureMode GetSignatureMode(ICoreObject coreObject);

        void SetSignatureModeToFingerprint(ICoreObject coreObject);

        void SetSignatureMode(ICoreObject coreObject, MemoryLayoutSignatureMode signatureKind);

        bool IsInstanceDataBlock(ICoreObject coreObject);

        bool IsCoreObjectInPlusTarget(ICoreObject coreObject);

        /// <summary>
        /// The target and source kinds come as two separate booleans, so all four classic and
        /// non-classic combinations reach the implementation as distinct cases.
        /// </summary>
        void AdaptMemorySignatureModeAttributeBasedOnTarget(ICoreObject blockForAdaptation, bool isTargetClassicPlc, bool isSourceClassicPlc);
    }
}
