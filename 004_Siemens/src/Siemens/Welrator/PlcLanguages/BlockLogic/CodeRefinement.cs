/*
 * Decides whether a PLC block qualifies for code refinement, performs it, and checks a block's
 * header for whether it was applied. DoRefinement reads a seed from the settings service and
 * replaces an empty one with a 32-byte value built from a GUID. It passes the seed and the block's
 * classic binary to a refine service loaded at run time. On success it stores the seed back and
 * replaces the binary with a prefix of the result. HasToDoRefinement and IsCodeRefinementApplied
 * both test the binary through HasValidLoadableBinary.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.CodeGenClassic.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class CodeRefinement
    {
        public static bool DoRefinement(IBlock block)
        {
            // A 24-byte buffer that is handed to the refine service as is; nothing here writes to
            // it before the call.
            var features = new byte[24];
            ISettingsService settings = (block as ITargetInfoProvider).PLC.Services.Settings;
            byte[] seed;
            // The seed setting must already exist. If it is missing, it is not created and the
            // method throws below, whereas an existing but empty value is replaced.
            if (settings.SettingExists("BlockLogic/Language/Simatic-PlcLanguages-Refinement-StoredSeed"))
            {
                seed = settings.GetValue<byte[]>("BlockLogic/Language/Simatic-PlcLanguages-Refinement-StoredSeed");
                if (seed.Length == 0)
                {
                    // So far we do not know how firmware treats non GUID seeds
                    // therefore we copy the GUID to generate a 32 byte array
                    // for future scenarios with users providing 32bytes seed
                    seed = new byte[32];
                    byte[] guid = Guid.NewGuid().ToByteArray();
                    // ToByteArray yields 16 bytes, so the two copies fill offsets 0–15 and 16–31
                    // with the same GUID.
                    Array.Copy(guid, 0, seed, 0, 16);
                    Array.Copy(guid, 0, seed, 16, 16);
                }
            }
            else
            {
                throw new BlockLogicException("Couldn't load setting service or read seed setting");
            }

            ILoadableBinary lb = (block as IIECPLObject).LoadableBinary as ILoadableBinary;

            // A block without an ILoadableBinary counts as success: nothing is refined and the
            // seed is not stored.
            if (lb == null)
            {
                return true;
            }
            byte[] byteProtBlock = ((IClassicLoadableBinary)lb).Binary;
            Siemens.Welrator.Lang.Toolbox.DlcLocater locater = (block as IIECPLObject).DlcLocater();
            IClassicCodeRefineService classicCodeRefineService = locater.LoadDlc<IClassicCodeRefineService>("Siemens.Simatic.Lang.CodeGenClassic.DOL.ClassicCodeRefineService");
            byte[] userVisibleBytes;
            byte[] byteResult;
            long errCode;
            // userVisibleBytes is not used afterwards; any nonzero errCode returns false before
            // the seed is saved or the binary is touched.
            errCode = classicCodeRefineService.UMClassicCodeRefinement(seed, byteProtBlock, features, out userVisibleBytes, out byteResult);
            if (errCode != 0)
            {
                return false;
            }
            else
            {
                // Writing the seed back makes a freshly generated seed the stored value, so later
                // calls find it non-empty and reuse it instead of creating a new GUID.
                settings.SetValue<byte[]>("BlockLogic/Language/Simatic-PlcLanguages-Refinement-StoredSeed", seed);
            }
            byte[] lengthArr = new byte[4];
            Array.Copy(byteResult, 8, lengthArr, 0, 4);
            // Bytes 8 to 11 of the result are read as an Int32 in the platform's byte order and
            // taken as the length to keep. For example, on a little-endian machine the bytes
            // 0x40,0x00,0x00,0x00 give 64, so the first 64 bytes of byteResult become the new
            // binary; a negative length makes the allocation throw and a length beyond the result
            // makes Array.Copy throw.
            int lenInt = BitConverter.ToInt32(lengthArr, 0);
            byte[] finalArr = new byte[lenInt];
            Array.Copy(byteResult, finalArr, lenInt);
            return ((IClassicLoadableBinary)lb).SetBinaryData(finalArr);
        }
        /// <summary>
        /// It's a safe state, if this method returns true then a block can be refined.
        /// The opposite which returns false, doesn't mean the opposite... i.e. this block should be refined.
        /// </summary>
        public static bool HasToDoRefinement(IBlock block)
        {
            // Only data blocks and function blocks are candidates; each later test can still
            // return false.
            if (block.Blocktype != BlockClass.DataBlock && block.Blocktype != BlockClass.FunctionBlock)
            {
                return false;
            }

            // for example an ELEMENT at NEW_DELETE#FM-1 has no loadable binary because the language is LCASL(?)...
            if (!HasValidLoadableBinary(block))
            {
                return false; 
            }

            // complete too lazy definition which means everything that is not a classic plc.
            // this currently means: for instance TS blocks which have no code refinement at all should not be refined again,
            // since this is not a specialty of TS blocks, this could change in the future..
            if (!block.PLC.IsClassicPLC)
            {
                return false;
            }
            
            ProgrammingLanguage lang = block.Language;

            if (!IsRelevantLanguage(lang))
            {
                return false;
            }

            if (!IsPlcSupportingCodeRefinement(block))
            {
                return false;
            }

            BlockKind kind = block.Kind;

            // Know-how-protected external and fail-safe instruction kinds are not refined; any
            // other kind that passed the earlier tests is.
            if (kind == BlockKind.KnowHowProtectedInstructionExternal ||
                kind == BlockKind.KnowHowProtectedInstructionFailSafe)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The binary must be a classic loadable binary that is flagged valid, has a positive MC7
        /// length and has a header that is not all 0xFF. An empty header also satisfies All, so it
        /// is rejected.
        /// </summary>
        private static bool HasValidLoadableBinary(IBlock block)
        {
            IClassicLoadableBinary classicDataBlock = block.LoadableBinary as IClassicLoadableBinary;
            if (classicDataBlock == null)
            {
                return false;
            }
            if (!classicDataBlock.IsValid)
            {
                return false;
            }
            if (classicDataBlock.MC7Length <= 0)
            {
                return false;
            }
            if (classicDataBlock.Header.All(a => a == 0xFF))
            {
                return false;
            }
            return true;
        }

        private static bool IsPlcSupportingCodeRefinement(IBlock block)
        {
            IMDDClassicServiceCompile compileAttribute = block.PLC.MDD.CompileAttributes as IMDDClassicServiceCompile;
            if(compileAttribute == null)
            {
                return false;
            }
            return compileAttribute.BlockPrivacySupport;
        }

        /// <summary>
        /// Calling HasValidLoadableBinary first guarantees that the cast below succeeds. The result
        /// is true only when header byte 0 is 41 and byte 38 is 3; a header shorter than 39 bytes
        /// makes the indexing throw.
        /// </summary>
        public static bool IsCodeRefinementApplied(IBlock block)
        {
            if(!HasValidLoadableBinary(block))
            {
                return false;
            }

            IClassicLoadableBinary binary = (IClassicLoadableBinary)block.LoadableBinary;

            byte[] header = binary.Header;

            // LBIN.ProtType
            if(header[0] != 41)
            {
                return false;
            }

            // NO_KNOW_HOW_PROTECTION_FLAGS
            if(header[38] != 3)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The attribute is unboxed to bool?, so a null value gives false, a boxed bool gives its
        /// own value, and a value of any other type throws InvalidCastException.
        /// </summary>
        public static bool IsFamilyProtectionActive(IExpandoAttributeAccess block)
        {
            bool? active = (bool?)block.GetExpandoBlockAttribute("FamilyProtection");
            return active.HasValue && active.Value == true;
        }

        private static bool IsRelevantLanguage(ProgrammingLanguage lang)
        {
            if (lang != ProgrammingLanguage.KOP &&
                lang != ProgrammingLanguage.AWL &&
                lang != ProgrammingLanguage.BRIVOBEX &&
                lang != ProgrammingLanguage.FUP &&
                lang != ProgrammingLanguage.STL &&
                lang != ProgrammingLanguage.GRAPH &&
                lang != ProgrammingLanguage.CFC)
            {
                return false;
            }

            return true;
        }
    }
}
