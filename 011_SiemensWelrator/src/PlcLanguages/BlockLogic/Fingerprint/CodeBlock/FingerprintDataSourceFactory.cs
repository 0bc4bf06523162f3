/*
 * Builds the data source for the code fingerprint and the program-code-without-comments
 * fingerprint of a code block. CreateDataSource validates the context's fingerprint id and the raw
 * object, then resolves the code-block business logic. It then applies two gates:
 * IsFingerprintSupported, which checks the safety sub-level and protection, and, for the
 * without-comments fingerprint only, a check on the block language. If either gate fails, it
 * returns the shared not-supported source. Otherwise it returns a FingerprintDataSource over the
 * block and context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Blocks.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation.KnowHowProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.CodeBlock
{
    internal sealed class FingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
        public IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
        {
            if (computationContext == null) throw new ArgumentNullException(nameof(computationContext));

            // Both Code and ProgramCodeWithOutComments are accepted; any other id throws
            // ArgumentException.
            if ((computationContext.FingerprintId != FingerprintId.Code) && (computationContext.FingerprintId != FingerprintId.ProgramCodeWithOutComments))
                throw new ArgumentException("Can only handle Code fingerprint", nameof(computationContext));

            var iCoreObj = configurationData.RawObject as ICoreObject;
            if (iCoreObj == null) throw new ArgumentException("Expect ICoreObject as RawObject", nameof(configurationData));

            var blockData = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(iCoreObj) as ICodeBlock;
            if (blockData == null)
            {
                throw new ArgumentException("Expect IPlusCodeBlock as business logic object", nameof(configurationData));
            }

            // The tuple carries the business-logic block for the failsafe check and the core
            // object for the protection lookup. The || short-circuits, so the language check runs
            // only when the first gate passes.
            if (!IsFingerprintSupported(Tuple.Create(blockData, iCoreObj), configurationData.Levels) ||
                !IsProgramCodeWithOutCommentsFingerprintSupported(iCoreObj, computationContext.FingerprintId))
                return FingerprintNotSupportedDataSource.GetInstance();

            return new FingerprintDataSource(blockData, computationContext);
        }

        protected override IDlc OnRequestNewInstance()
        {
            return new FingerprintDataSourceFactory();
        }

        private const string SafetySubLevelPostfix = ".Safety";

        private static bool IsFingerprintSupported(
            Tuple<ICodeBlock, ICoreObject> blockInfoData, 
            ConfigurationLevels levels)
        {
            // A null sub-level counts as not ending in the postfix. Example: sub-level
            // "Main.Safety" with a coded failsafe block returns false, while the same block under
            // "Main" goes on to the protection check.
            if ((levels.SubLevel?.EndsWith(SafetySubLevelPostfix) ?? false) && 
                InternalUtilities.IsCodedFailsafeBlock(blockInfoData.Item1))
            {
                return false;
            }

            // Outside that failsafe case, support depends only on whether the block's protection
            // info is unlocked.
            return ProtectionSupport.GetCodeBlockProtectionInfo(blockInfoData.Item2).IsUnlocked;
        }

        private bool IsProgramCodeWithOutCommentsFingerprintSupported(ICoreObject blockCoreObject, FingerprintId fingerprintId)
        {
            // Fingerprint ids other than ProgramCodeWithOutComments skip the language gate and
            // count as supported.
            if (fingerprintId != FingerprintId.ProgramCodeWithOutComments)
                return true;

            var blockLanguage = blockCoreObject.GetBlockLanguage();
            // Each listed language returns true, and every language not listed falls through to
            // false.
            switch (blockLanguage)
            {
                case Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Awl:
                case Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Cfc:
                case Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Fbd:
                case Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Rung:
                case Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Stl:
                case Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Brivobex:
                case Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Ld:
                    return true;
            }
            return false;
        }
    }
}
