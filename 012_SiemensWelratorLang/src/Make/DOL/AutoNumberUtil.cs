/*
 * Decides whether a block may be renumbered automatically when it is compiled, and classifies a
 * clash between a block number and blocks that already hold it. GetAutoNumber first decides by
 * block class, then applies library, F-image and know-how-protection checks to protected blocks,
 * and otherwise falls back to the block's own AutoNumber attribute. IsBlockNumberCausingError
 * finds the blocks at an address and calls GetAutoNumber on each one. That tells a clash that
 * renumbering can resolve apart from one that no block is allowed to resolve.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.InMemory.DataBlockMetaData;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileOutputFormatProxy;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockStamps;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Make.DOL
{
    internal static class AutoNumberUtil
    {
        internal static bool GetAutoNumber(VELVOTROInfo plc, ICoreObject coreObject)
        {
            // True for classic PLCs, or for Isa88 scope when CheckVersion(4, -1) returns a
            // negative value. This flag is used twice below, for DataBlockOrInstanceDataBlock and
            // for library F-image blocks.
            bool classicOrOldPlcScope = plc.IsClassicPLC || (plc.PlcScope == PlcScope.Isa88 && plc.VersionInfo.CheckVersion(4, -1) < 0);
            Lang.Model.Blocks.IGeneralBlockSourceData generalBlockSourceData = coreObject.GetAttributeSet<Lang.Model.Blocks.IGeneralBlockSourceData>();
            // Classes not listed here continue to the protection checks, and so does
            // DataBlockOrInstanceDataBlock on a newer PLC. UDTs and optimized DBs return the
            // user's AutoNumber setting directly.
            switch (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClassConversion.ToBlockClass(generalBlockSourceData.BlockType))
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlock: // always renumber DB on compile
                    return true;

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlockOrInstanceDataBlock: //only Classic
                    if (classicOrOldPlcScope)
                    {
                        return false;
                    }
                    break;

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlockUdt: // always renumber UDT on compile
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OptimizedDataBlock: // Overridable by user. Consistent with StartValuesNeedUpdate, see AttributeEditorDb.StartValuesNeedUpdate  
                    return generalBlockSourceData.AutoNumber;
            }

            ProtectionMode protection = coreObject.GetCoreAttributes().Protection;
            // Relies on the enum ordering: any mode at or above ReadOnlyWithoutPublicApi counts as
            // protected. ReadOnlyWithPublicApi goes on only for code block data.
            if (protection >= ProtectionMode.ReadOnlyWithoutPublicApi)
            {
                if (protection != ProtectionMode.ReadOnlyWithPublicApi || coreObject.IsCodeBlockData())
                {
                    // Library elements are blocked only in one case: an F-image block on a classic
                    // or old-scope PLC. Every other protected library element keeps its AutoNumber
                    // value.
                    if (coreObject.IsLibElement())
                    {
                        if (classicOrOldPlcScope)
                        {
                            IBlock block = coreObject.GetIECPLObject() as IBlock;
                            if(block!=null && block.GetFSystemProperty("ImageFBlock", false))
                                return false;
                        }
                    }
                    else
                    {
                        // IxsaLor uses a different approach to determine the block number. In this way even 
                        // blocks with read-only code protection can be renumbered.
                        bool featureSetSupportsSecurity = plc.GetFeatureSet<IInternalFeatureSet>().IsSecuritySupported();
                        if (DisableRenumberingKHP(coreObject, featureSetSupportsSecurity))
                        {
                            return false;
                        }
                    }
                }
            }

            // Reached by unprotected blocks and by protected blocks that no check above excluded.
            return generalBlockSourceData.AutoNumber;
        }

        /// <summary>
        /// Returns true, meaning renumbering is disabled, for code block data when the feature set
        /// supports security. Otherwise it returns the KHP-before-V13-SP1 test from
        /// KhpBlockUtilities.
        /// </summary>
        private static bool DisableRenumberingKHP(ICoreObject coreObject, bool featureSetSupportsSecurity)
        {
            // No kind KHP for DB
            // read-only without public API has the feature in case of CPU supports KHP
            if (featureSetSupportsSecurity && coreObject.IsCodeBlockData())
            {
                return true;
            }

            bool isKHPBlock = KhpBlockUtilities.IsKhpBlockFromSmallerV13SP1(coreObject);

            return isKHPBlock;   // Renumbering only for V13 SP1 and higher
        }

        /// <summary>
        /// When blockAlreadyCreated is true, the block itself is expected among the blocks found at
        /// the address. For example, one match gives NoError, and two matches lead to the per-block
        /// check.
        /// </summary>
        public static BlockNumberError IsBlockNumberCausingError(VELVOTROInfo plc, Types.DOLExternal.TypeSystem.BlockClass blockClass, int numValue, bool blockAlreadyCreated)
        {
            var blocks = plc.Lookup.FindBlocksByAddress(blockClass, numValue);

            int blockCount = 0;
            if (blockAlreadyCreated)
            {
                blockCount = 1;
            }

            if (blocks.Count == blockCount)
            {
                return BlockNumberError.NoError;
            }

            // The loop includes every block found, which can be the block itself. A single block
            // that cannot be renumbered gives NoAutoRenumbering. If all of them can be renumbered,
            // the result is Conflict.
            foreach (IIECPLObject blockObj in blocks)
            {
                if (!GetAutoNumber(plc, blockObj.CoreObject))
                {
                    return BlockNumberError.NoAutoRenumbering;
                }
            }

            return BlockNumberError.Conflict;
        }
    }
}
