/*
 * Rewrites an OOP number in the library blocks listed in a code block's patch information. The
 * public PatchOopNumber reads a JSON array from the block's "AxPatchInfo" expando attribute. For
 * each entry, it looks up the named library type in the block's controller target, requires
 * exactly one match, and patches that block's vtable at the entry's offset. A missing or ambiguous
 * lookup is logged and stops processing with false. Entries processed before the failure stay
 * patched.
 */
namespace Siemens.Welrator.Lang.Make.Support.BlockPatcher
{
    using Newtonsoft.Json;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockLogic;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.Make.Logging;
    using Siemens.Welrator.Lang.Make.DOL;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// This class is used as a temporary solution as long as the OOP Number of a instance block has to be reassigned
    /// </summary>
    internal class OopPatcher : IOopPatcher
    {
        private readonly VELVOTROLibraryUtilities m_PlcLibraryUtilities;

        private readonly IIecplFacade m_IecplUtilities;

        private readonly IMakeLogger m_MakeLogger;

        public OopPatcher(VELVOTROLibraryUtilities plcLibraryUtilities, IIecplFacade iecplUtilities, IMakeLogger makeLogger)
        {
            m_PlcLibraryUtilities = plcLibraryUtilities;
            m_IecplUtilities = iecplUtilities;
            m_MakeLogger = makeLogger;
        }

        public bool PatchOopNumber(ICodeBlock codeBlock, int newNumber)
        {
            // Null comes back when the block is null, the attribute is not a string, or the JSON
            // is the literal null; each of these counts as success.
            OopPatchInformation[] oppInfo = GetOopPatchInformation(codeBlock);
            if (oppInfo != null)
            {
                var retval = PatchOopNumber(oppInfo, codeBlock, newNumber);
                if (!retval)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Entries are handled in array order, and the loop returns at the first failing one.
        /// </summary>
        private bool PatchOopNumber(OopPatchInformation[] oopPatchInformations, ICodeBlock codeBlock, int newNumber)
        {
            foreach (OopPatchInformation spOppPatchInfo in oopPatchInformations)
            {
                var blockName = spOppPatchInfo.Block;
                var offset = spOppPatchInfo.Offset;

                var librariesOopBlock = m_PlcLibraryUtilities.FindLibraryTypeInPlcProgram(blockName, codeBlock.ControllerTarget);
                // A null result and an empty one both count as "not found".
                if (librariesOopBlock == null || librariesOopBlock.Length == 0)
                {
                    m_MakeLogger.LogMessage("AX_MISSING_LIBRARY_BLOCK", blockName);
                    // not finding the OOP block is a hard error
                    return false;
                }

                if (librariesOopBlock.Length > 1)
                {
                    StringBuilder sbMultipleFBNames = new StringBuilder();
                    foreach (var bl in librariesOopBlock)
                    {
                        sbMultipleFBNames.Append(bl.GetName());
                        sbMultipleFBNames.Append(", ");
                    }

                    // ToString(0, Length - 2) removes the trailing separator: names A and B give
                    // "A, B, ", which becomes "A, B".
                    m_MakeLogger.LogMessage("AX_TOO_MANY_LIBRARY_BLOCKS", sbMultipleFBNames.ToString(0, sbMultipleFBNames.Length - 2), blockName);
                    return false;
                }

                ICoreObject libraryBlock = librariesOopBlock[0];
                
                // If no block logic is obtained, the entry is skipped without patching and still
                // counts as success.
                IPlusCodeBlockInternal librariesOopBlockBl = m_IecplUtilities.TryGetBlockBL<IPlusCodeBlockInternal>(libraryBlock);

                if (librariesOopBlockBl != null)
                {
                    librariesOopBlockBl.PatchOOPVTable(newNumber, offset);
                }

                // The reference comparison skips the change marking when the library block is the
                // code block passed in.
                if (librariesOopBlockBl != null && librariesOopBlockBl != codeBlock)
                {
                    // delete the change time to ensure that patching is considered a change of the block even if the newNumber is unchanged 
                    librariesOopBlockBl.TimeStamps.Set(PlcLanguages.BlockLogic.Timestamps.Change, new DateTime(0));
                    librariesOopBlockBl.CurrentChangeState = ChangeState.CodeR;
                }
            }

            return true;
        }

        private static OopPatchInformation[] GetOopPatchInformation(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                return null;
            }

            // Any attribute value that is not a string is ignored, and no patching happens.
            object patchInfoAttribute = codeBlock.GetExpandoBlockAttribute("AxPatchInfo");

            if (patchInfoAttribute is string)
            {
                string patchInformation = (string)patchInfoAttribute;
                // Malformed JSON makes Newtonsoft throw, and that exception propagates out of the
                // public PatchOopNumber.
                OopPatchInformation[] qualifiedBlocks = JsonConvert.DeserializeObject(patchInformation, typeof(OopPatchInformation[])) as OopPatchInformation[];

                return qualifiedBlocks;
            }

            return null;
        }
    }
}
