/*
 * Extension memory calculation for an FB. Prepare calculates the Return section and then filters
 * the parameter section lines into three groups. Overlays and DeclNonRetain lines go to a slot
 * variable list, DeclMultiFB lines go to their own list, and the rest stay as regular lines.
 * FinalizeAndStoreOffsets allocates extension memory for each DeclMultiFB line, rewrites the slot
 * variable sections that hold no regular line, and then runs the shared finalization.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    [DebuggerDisplay("FBExtMemCalc:  flags={TypeFlags.AsString()}  lines={m_Lines.Count}")]
    internal sealed class FBExtensionMemoryCalculator : ExtensionMemoryOffsetCalculator
    {
        private readonly IList<ILine> m_MultiFBs;
        private readonly IList<ILine> m_SlotVars;
        private readonly IList<IXmlStructuralPartBase> m_SlotVarsSections;
        
        public FBExtensionMemoryCalculator(IDeclaration decl)
            : base(decl.RootPart)
        {
            m_MultiFBs   = new List<ILine>(4);
            m_SlotVars   = new List<ILine>(4);
            m_SlotVarsSections = new List<IXmlStructuralPartBase>(4);
        }

        public override void Prepare()
        {
            base.Prepare();

            OffsetCalculatorFactory.Instance.Calculate(Utilities.GetSection(Declaration, Section.Return));

            FilterLines(Utilities.EnumerateParamSectionLines(Declaration, true, null));
            // Extension offsets start from the part's current standard bit size.
            StandardOffset = OffsetStorage.Part.StandardBitSize;
        }


        protected override bool HandleLineSpecial(ILine line)
        {
            // Every line handed here must be an XmlPartLine, or the cast throws.
            var xpl = (XmlPartLine) line;
            // The overlay test comes first, so an overlay goes to the slot variables whatever its
            // parameter access.
            if (Utilities.IsOverlay(xpl))
                StoreSpecialLine(xpl);

            else switch (xpl.ParameterAccess)
            {
                // Returning false keeps the line among the regular lines.
                default:
                    return false;
                case ParameterAccess.DeclMultiFB:
                    m_MultiFBs.Add(line);
                    break;

                case ParameterAccess.DeclNonRetain:
                    AllocateSlotPointer(xpl, 0, false, false);
                    StoreSpecialLine(xpl);
                    break;
            }
            HasSpecialLines = true;
            return true;
        }

        private void StoreSpecialLine(XmlPartLine xpl)
        {
            var line = xpl.OverlayLine;
            // Lines with an OverlayLine take its offsets; others keep the offsets already set.
            if (line != null)
            {
                xpl.StandardOffset   = line.StandardOffset;
                xpl.OptimizedOffset = line.OptimizedOffset;
            }

            m_SlotVars.Add(xpl);
            if (!m_SlotVarsSections.Contains(xpl.ContainingPart))
                m_SlotVarsSections.Insert(0, xpl.ContainingPart);
        }


        public override void FinalizeAndStoreOffsets()
        {
            if (m_MultiFBs.Count != 0)
            {
                var etInstMgr = Part.StorageRootPart.ExternalTypeInstanceManager;
                foreach (var line in m_MultiFBs)
                {
                    // The first failed allocation stops everything. An error is reported if a
                    // Result is set, extension memory is closed, and the base finalization does
                    // not run.
                    if (!RealmsData.AllocateExtensionMemory(line, etInstMgr))
                    {
                        if (Result != null)
                        {
                            var error = Declaration.GetError(line.MemberID, MemberProperty.Type);
                            Result.Messages.Add(error);
                        }

                        RealmsData.FinishedExtensionMemory();
                        HasError = true;
                        return;
                    }
                }
                
                // With no regular lines left, the DeclMultiFB offsets are stored on their own.
                if (Lines.FirstOrDefault() == null)
                    RealmsData.StoreMultiFBOffsetsAlone(m_MultiFBs);

                Part.Flush();
            }


            foreach (var part in m_SlotVarsSections)
            {
                // Sections that still hold a regular line are skipped here.
                if (Lines.FirstOrDefault(l => ReferenceEquals(l.ContainingPart, part)) == null)
                    part.OffsetStorage.Rewrite();
            }

            base.FinalizeAndStoreOffsets();
        }

        protected override void LockLines()
        {
            base.LockLines();
            // DeclMultiFB lines lose the flag only on themselves, while slot variables lose it
            // recursively.
            foreach (XmlPartLine line in m_MultiFBs)
                line.SetFlag(false, MemberFlags.IsLocalEM);

            foreach (var line in m_SlotVars)
                RemoveFlagRecursively(line);

            Declaration.StorageManager.GetExtensionMemoryManager(true).LockLocalConstants(true);
        }
    }
}
