/*
 * Classifies a type RID by the block-type code in its top byte and, for UDT and FB RIDs, resolves
 * the RID to an index through a resolver built from the block's PLC MDD service and the ident
 * manager's add-info manager. Each GetCalleeListIndexOf method first runs the matching IsBlock
 * test and only then calls GetRidResolver. A RID of another type, or one the resolver reports as
 * not valid, yields -1.
 */
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    class CalleeListIndexRetriever : ICalleeListIndexRetriever
    {
        /// <summary>
        /// Applied after the 24-bit shift, this mask clears bit 3 of the top byte, so a top byte of
        /// 153 gives 153 &amp; 247 = 145 and counts as UDT just as 145 does.
        /// </summary>
        private const uint RIDBlockType_Mask = 247u;
        private const int RIDBlockType_Offset = 24;
        private const ushort RIDBlockType_Udt = 145;
        private const ushort RIDBlockType_Fbt = 150;
        private const ushort RIDBlockType_Fb = 147;

        public bool IsBlockUDT(uint typeRID)
        {
            ushort blockType = (ushort)(RIDBlockType_Mask & (typeRID >> RIDBlockType_Offset));
            return blockType == RIDBlockType_Udt;
        }

        public bool IsBlockFBT(uint typeRID)
        {
            ushort blockType = (ushort)(RIDBlockType_Mask & (typeRID >> RIDBlockType_Offset));
            return blockType == RIDBlockType_Fbt;
        }

        public bool IsBlockFB(uint typeRID)
        {
            ushort blockType = (ushort)(RIDBlockType_Mask & (typeRID >> RIDBlockType_Offset));
            return blockType == RIDBlockType_Fb;
        }


        /// <summary>
        /// Returns -1 both for a non-UDT RID and for a failed resolution, so callers cannot tell
        /// the two apart; a valid Index is cast to int.
        /// </summary>
        public int GetCalleeListIndexOfUDT(IIdentManager identManager, IPlusCodeBlock plusCodeBlock, uint typeRID)
        {
            if (IsBlockUDT(typeRID))
            {
                RIDResolvingResult resolver = GetRidResolver(identManager, plusCodeBlock, typeRID);
                if (!resolver.IsValid)
                {
                    return -1;
                }
                return (int)resolver.Index;
            }
            return -1;
        }

        public int GetCalleeListIndexOfFB(IIdentManager identManager, IPlusCodeBlock plusCodeBlock, uint typeRID)
        {
            if (IsBlockFB(typeRID))
            {
                RIDResolvingResult resolver = GetRidResolver(identManager, plusCodeBlock, typeRID);
                if (!resolver.IsValid)
                {
                    return -1;
                }
                return (int)resolver.Index;
            }
            return -1;
        }

        /// <summary>
        /// Looks up the call index of the referenced block.
        /// </summary>
        private RIDResolvingResult GetRidResolver(IIdentManager identManager, IPlusCodeBlock plusCodeBlock, uint typeRID)
        {
            var mddService = plusCodeBlock.PLC.MDD;
            // A new resolver is built on every call; EditAttributes must implement
            // IMDDPlusServiceEdit, since SDTList is read without a null check.
            IMDDPlusServiceEdit mddService_plus = mddService.EditAttributes as IMDDPlusServiceEdit;
            IRIDResolver ridResolver = new RIDResover(
                            (IAddInfoManagerInternal)identManager.AddInfoManager,
                            plusCodeBlock,
                            mddService_plus.SDTList);

            RIDResolvingResult myResult = ridResolver.Resolve(typeRID);
            return myResult;
        }
    }
}
