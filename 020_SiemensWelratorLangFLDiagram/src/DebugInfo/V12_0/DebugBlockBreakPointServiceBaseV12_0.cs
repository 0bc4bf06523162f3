/*
 * Finds breakpoint positions in a code block by passing each SAC to the debug supplier of the
 * compile unit that holds it. CalcNextBreakPointAddress finds the unit for the SAC and fetches
 * that unit's IDebugUnitBreakPointSupplier through an IServiceProvider. When the unit reports
 * NotFoundSAC, it restarts at the first SAC of the next unit, and it falls back to the block's
 * last statement when no unit remains. GetSacFromId works the other way, from a net id and a unit
 * id. Every lookup goes through the block supplier given to the constructor and returns false
 * unless that supplier is attached to a code block. Subclasses supply the SAC-to-id mapping.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    internal abstract class DebugBlockBreakPointServiceBaseV12_0 : IDebugBreakPointSupplier
    {
        /// <summary>
        /// Assigned only in the constructor, which rejects null.
        /// </summary>
        private DebugBlockSupplierBaseV12_0 m_DebugBlockSupplierBase;

        public DebugBlockSupplierBaseV12_0 DebugBlockSupplierBase => m_DebugBlockSupplierBase;

        /// <summary>
        /// Null when there is no block supplier; otherwise the supplier's own code block.
        /// </summary>
        public ICodeBlock CodeBlock
        {
            get
            {
                if (m_DebugBlockSupplierBase == null)
                {
                    return null;
                }
                return m_DebugBlockSupplierBase.CodeBlock;
            }
        }

        public abstract bool GetIdFromSac(long sac, out int netId, out int uId);

        public DebugBlockBreakPointServiceBaseV12_0(DebugBlockSupplierBaseV12_0 debugBlockSupplierBase)
        {
            if (debugBlockSupplierBase == null)
            {
                throw new ArgumentNullException("debugBlockSupplierBase");
            }
            m_DebugBlockSupplierBase = debugBlockSupplierBase;
        }

        /// <summary>
        /// Only a DebugBlockSupplierClassicAndPlusV12_0 can report the last statement. It fills
        /// nextBreakPointSac and statementLength and sets triggerAfterAddress to true, but
        /// isVisible, netId and uId keep their defaults. Any other supplier gives false with every
        /// output at its default.
        /// </summary>
        protected virtual bool GetSacOfLastStatement(out bool isVisible, out bool triggerAfterAddress, out long nextBreakPointSac, out int statementLength, out int netId, out int uId)
        {
            isVisible = false;
            triggerAfterAddress = false;
            nextBreakPointSac = -1L;
            statementLength = -1;
            netId = 0;
            uId = 0;
            if (m_DebugBlockSupplierBase != null && m_DebugBlockSupplierBase is DebugBlockSupplierClassicAndPlusV12_0)
            {
                ((DebugBlockSupplierClassicAndPlusV12_0)(object)m_DebugBlockSupplierBase).GetSACOfLastStatement(out nextBreakPointSac, out statementLength);
                triggerAfterAddress = true;
                return true;
            }
            return false;
        }

        public virtual bool CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible, out bool triggerAfterAddress, out long nextBreakPointSac, out int statementLength, out int netId, out int uId)
        {
            // Defaults are set first, so each early false return leaves -1 for the SAC and length,
            // 0 for the ids and false for the flags.
            isVisible = false;
            triggerAfterAddress = false;
            nextBreakPointSac = -1L;
            statementLength = -1;
            netId = 0;
            uId = 0;
            if (sac < 0)
            {
                return false;
            }
            if (m_DebugBlockSupplierBase == null)
            {
                return false;
            }
            if (!m_DebugBlockSupplierBase.IsAttachedToCodeBlock)
            {
                return false;
            }
            if (CodeBlock == null)
            {
                return false;
            }
            // This cast assumes the block's debug information is ClassicDebugBlockInformation. A
            // SAC past the last statement can have no next breakpoint.
            int lastStatementSac = ((ClassicDebugBlockInformation)(object)CodeBlock.DebugBlockInformation).GetSacOfLastStatement();
            if (sac > lastStatementSac)
            {
                return false;
            }
            // The last statement can only match itself, so it counts only when includedAddress is
            // set. For example, sac equal to lastStatementSac with includedAddress false gives
            // false.
            if (sac == lastStatementSac)
            {
                if (!includedAddress)
                {
                    return false;
                }
                return GetSacOfLastStatement(out isVisible, out triggerAfterAddress, out nextBreakPointSac, out statementLength, out netId, out uId);
            }
            int compileUnitIndex = m_DebugBlockSupplierBase.GetCompileUnitIndex(sac);
            bool searching = true;
            // Each pass looks at one compile unit, and the index only grows. The loop therefore
            // ends by a return once the last unit is reached or a search step fails.
            while (searching)
            {
                if (compileUnitIndex < 0 || compileUnitIndex >= ((IBlock)CodeBlock).CompileUnits.Count)
                {
                    return false;
                }
                if (((IBlock)CodeBlock).CompileUnits[compileUnitIndex] == null)
                {
                    return false;
                }
                // A unit with no debug information is skipped when a later unit exists; if it is
                // the last unit, the search fails.
                if (((IBlock)CodeBlock).CompileUnits[compileUnitIndex].DebugUnitInformation == null)
                {
                    if (compileUnitIndex + 1 < ((IBlock)CodeBlock).CompileUnits.Count)
                    {
                        compileUnitIndex++;
                        continue;
                    }
                    return false;
                }
                if (!(((IBlock)CodeBlock).CompileUnits[compileUnitIndex].DebugUnitInformation.GetDebugUnitSupplier() is IServiceProvider serviceProvider))
                {
                    return false;
                }
                if (!(serviceProvider.GetService(typeof(IDebugUnitBreakPointSupplier)) is IDebugUnitBreakPointSupplier debugUnitBreakPointSupplier))
                {
                    // A unit with no breakpoint supplier is skipped only if its debug XML is empty
                    // and another unit follows; otherwise the whole search fails.
                    if (((IDebugInfoXmlAccess)((IBlock)CodeBlock).CompileUnits[compileUnitIndex].DebugUnitInformation).IsEmpty && compileUnitIndex + 1 < ((IBlock)CodeBlock).CompileUnits.Count)
                    {
                        compileUnitIndex++;
                        continue;
                    }
                    return false;
                }
                switch (debugUnitBreakPointSupplier.CalcNextBreakPointAddress(sac, includedAddress, stepInto, out isVisible, out nextBreakPointSac, out statementLength, out uId, out var hasCertainBreakpointSAC))
                {
                    case FoundSAC.FoundSACIsFirstInNextUnit:
                        return false;
                    case FoundSAC.FoundSAC:
                        // When the unit supplier is not sure of the SAC, the break is flagged to
                        // trigger after the address. netId is the RefID of the unit that matched.
                        triggerAfterAddress = !hasCertainBreakpointSAC;
                        netId = ((IBlock)CodeBlock).CompileUnits[compileUnitIndex].RefID;
                        return true;
                    case FoundSAC.NotFoundSAC:
                        {
                            // Example: no match in unit 2 of 4 sets sac to the first SAC of unit
                            // 3. includedAddress becomes true so that this first SAC can itself be
                            // the hit. If unit 2 were the last unit, the result would come from
                            // the block's last statement.
                            includedAddress = true;
                            if (((IBlock)CodeBlock).CompileUnits.Count <= compileUnitIndex + 1)
                            {
                                return GetSacOfLastStatement(out isVisible, out triggerAfterAddress, out nextBreakPointSac, out statementLength, out netId, out uId);
                            }
                            sac = DebugBlockSupplierBase.GetBeginNetSAC(compileUnitIndex + 1);
                            compileUnitIndex++;
                            break;
                        }
                }
            }
            return true;
        }

        /// <summary>
        /// The netId is used to find the compile unit through GetCompileUnit. That unit's
        /// breakpoint supplier then turns uId into sac and statementLength, and its fourth output
        /// is discarded. Any missing unit, debug information, supplier or service gives false with
        /// sac and statementLength at -1.
        /// </summary>
        public virtual bool GetSacFromId(int netId, int uId, out long sac, out int statementLength)
        {
            sac = -1L;
            statementLength = -1;
            if (m_DebugBlockSupplierBase == null)
            {
                return false;
            }
            if (!m_DebugBlockSupplierBase.IsAttachedToCodeBlock)
            {
                return false;
            }
            if (CodeBlock == null)
            {
                return false;
            }
            ICompileUnit compileUnit = ((IBlock)CodeBlock).CompileUnits.GetCompileUnit(netId);
            if (compileUnit == null || compileUnit.DebugUnitInformation == null)
            {
                return false;
            }
            if (!(compileUnit.DebugUnitInformation.GetDebugUnitSupplier() is IServiceProvider serviceProvider))
            {
                return false;
            }
            if (!(serviceProvider.GetService(typeof(IDebugUnitBreakPointSupplier)) is IDebugUnitBreakPointSupplier debugUnitBreakPointSupplier))
            {
                return false;
            }
            return debugUnitBreakPointSupplier.GetSacFromId(uId, out sac, out statementLength, out var _);
        }
    }
}
