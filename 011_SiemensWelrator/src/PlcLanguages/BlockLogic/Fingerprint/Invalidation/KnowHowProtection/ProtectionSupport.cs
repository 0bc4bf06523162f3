/*
 * Works out whether a code block's protection is unlocked. It combines the protection mode in the
 * block's core attributes with state read from its business-logic block.
 * GetCodeBlockProtectionInfo reads the mode first and reaches IsProtectionUnlocked only for modes
 * other than unprotected and write-protected.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation.KnowHowProtection
{
    /// <summary>
    /// Pairs a protection mode with the unlocked flag computed for it.
    /// </summary>
    internal struct ProtectionInfo
    {
        public ProtectionInfo(ProtectionMode protectionMode, bool isUnlocked)
        {
            this.ProtectionMode = protectionMode;
            this.IsUnlocked = isUnlocked;
        }

        public ProtectionMode ProtectionMode { get; }
        public bool IsUnlocked { get; }
    }

    internal static class ProtectionSupport
    {
        public static ProtectionInfo GetCodeBlockProtectionInfo(ICoreObject coreObject)
        {
            ProtectionMode protectionMode = GetProtectionMode(coreObject);
            if (protectionMode == ProtectionMode.Unprotected || protectionMode == ProtectionMode.WriteProtected)
            {
                return new ProtectionInfo(protectionMode, true);
            }

            // A block that is not an ICodeBlock is reported with IsUnlocked false.
            ICodeBlock codeBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as ICodeBlock;
            if (codeBlock == null)
            {
                return new ProtectionInfo(protectionMode, false);
            }

            // IsUnlocked is the inverse of IsProtectionUnlocked: it is true when that method
            // returns false.
            if (!IsProtectionUnlocked(codeBlock))
            {
                return new ProtectionInfo(protectionMode, true);
            }
            else
            {
                return new ProtectionInfo(protectionMode, false);
            }
        }

        private static ProtectionMode GetProtectionMode(ICoreObject coreObject)
        {
            ICoreAttributes coreAttributes = coreObject?.GetAttributeSet<ICoreAttributes>(false);
            // A null object or a missing attribute set counts as Unprotected, which
            // GetCodeBlockProtectionInfo reports as unlocked.
            ProtectionMode result = coreAttributes?.Protection ?? ProtectionMode.Unprotected;
            return result;
        }

        public static bool IsProtectionUnlocked(ICodeBlock codeBlock)
        {
            // Returns true directly when IsKnowHowProtectionActive(false) reports active
            // protection; otherwise the result depends on finding a working context.
            if (codeBlock.IsKnowHowProtectionActive(false))
            {
                return true;
            }
            else
            {
                var corePersistence = codeBlock.CoreObject;
                if (corePersistence == null)
                {
                    return false;
                }

                // The working context comes from the object itself if it provides one, else from
                // its context as an IDlc; if neither supplies one, the result is false.
                IWorkingContextProvider coreObjectWithWorkingContext = corePersistence as IWorkingContextProvider;
                IWorkingContext workingContext = coreObjectWithWorkingContext?.WorkingContext;
                if (workingContext == null)
                {
                    IDlc dlc = corePersistence.Context as IDlc;
                    workingContext = dlc?.WorkingContext;
                }
                if (workingContext == null)
                {
                    return false;
                }

                // Once a working context is found, the result is whether the block is a coded
                // failsafe block.
                return InternalUtilities.IsCodedFailsafeBlock(codeBlock);
            }
        }
    }
}
