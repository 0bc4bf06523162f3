/*
 * Check reports whether an up-to-date code block with offsets has any overlay (AT) member whose
 * padded size exceeds the padded size of the member it overlays, and Repair resets the block's
 * build info so that it is compiled again. Check looks at the block's kind, protection and build
 * state first, and inspects the member layout only when all of these allow it.
 */
using System;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    internal class CheckRepairOverlayMemberSize
    {
        internal bool Check(IMemberStructuralView memberView)
        {
            if (memberView == null)
            {
                throw new ArgumentNullException(nameof(memberView));
            }
            // Without offsets there is no layout to compare, so the member view counts as
            // consistent.
            if (!memberView.HasOffsets)
            {
                return true;
            }
            var bLBlock = memberView.BlockBL;

            // Non-code blocks, library blocks, execute-only or write-protected blocks and blocks
            // whose build is not up to date all return true without any member being inspected.
            if (!(bLBlock is ICodeBlock))
            {
                return true;
            }

            var kind = bLBlock.Kind;
            if (kind == BlockKind.Library)
            {
                return true;
            }

            var protectionLevel = bLBlock.ObjectState.ProtectionLevel;
            if (protectionLevel == ProtectionLevel.ExecuteOnly || protectionLevel == ProtectionLevel.WriteProtected)
            {
                return true;
            }

            if (!bLBlock.BuildInfo.IsUpToDate)
            {
                return true;
            }

            // This must be set before enumerating, because the loop reads each member's memory
            // layout.
            memberView.ViewElements = ViewElements.DataOffsets | ViewElements.MemoryLayout | ViewElements.Statics;

            foreach (var member in memberView)
            {
                if (!(member.IsOverlayMember))
                {
                    continue;
                }
                var overlayOfMember = member.OverlayOfMember;
                if (overlayOfMember == null)
                {
                    throw new InvalidOperationException($"could not find overlaid member for AT {member}");
                }
                var memberLayout = overlayOfMember.MemoryLayout.Member;
                var memberLayout2 = member.MemoryLayout.Member;
                // A member without layout data on either side is skipped rather than failing the
                // check.
                if (memberLayout == null || memberLayout2 == null)
                {
                    continue;
                }
                var paddedSize = memberLayout.PaddedSize;
                var paddedSize2 = memberLayout2.PaddedSize;
                // For example, an overlaid padded size of 4 with an overlay size of 8 fails at
                // once, while equal sizes pass.
                if (paddedSize < paddedSize2)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Repairs the compile-state, so make service will recompile the block.
        /// </summary>
        internal void Repair(IMemberStructuralView memberView)
        {
            if (memberView == null)
            {
                throw new ArgumentNullException(nameof(memberView));
            }

            var buildInfo = memberView.BlockBL.BuildInfo;

            buildInfo.CompileState = CompileArtefacts.InterfaceCompiled;
            buildInfo.SetMakeInterface(false);
        }
    }
}
