/*
 * Computes offsets for an optimized FB by walking its parameter sections through the section
 * calculator base. Prepare calculates the static section separately when the storage marks it so,
 * and otherwise includes it in the walk. It also zeroes all top-level line offsets and, when there
 * is a base member, starts from that member's sizes. Each new non-empty section met during the
 * walk is recorded and aligned. After the base plus offsets, headers are written for the recorded
 * sections and a separate static section is merged into the block totals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    [DebuggerDisplay("Opt FB Calc: {Declaration}")]
    internal sealed class OptimizedFBOffsetCalculator : SectionOffsetCalculator
    {
        private readonly IList<IXmlStructuralPartBase> m_HandledSections;
        private bool m_IncludeStaticSection;

        public OptimizedFBOffsetCalculator(XmlBlockPart part)
            : base(part)
        {
            // Capacity covers every section up to the static one.
            m_HandledSections = new List<IXmlStructuralPartBase>(CalcUtils.GetStaticSectionIndex(Declaration) + 1);
        }

        public override void Prepare()
        {
            base.Prepare();

            if (OffsetStorage.Has(OffsetContext.IsInStatic))
                OffsetCalculatorFactory.Instance.Calculate(Part.LineCollection[CalcUtils.GetStaticSectionIndex(Declaration)]);
            else
                m_IncludeStaticSection = true;

            // Line collection entry 4 is calculated on its own when the part has at least five
            // members.
            if (Part.TotalMemberCount >= 5)
                OffsetCalculatorFactory.Instance.Calculate(Part.LineCollection[4]);

            foreach (var line in Part.LineCollection)
                line.StandardOffset = line.OptimizedOffset = 0;

            var baseMember = Part.BaseMember;
            if (baseMember != null)
            {
                var bit = Part.ExternalTypeInstanceManager.GetExternalTypeRef(baseMember);
                // With a base member, the standard and TCom offsets start after its classic realm
                // size and TCom size, both passed through RoundUpWord.
                StandardOffset = bit.MultiFBSize.m_ClassicRealmBitSize.RoundUpWord();
                TComOffset = bit.TComSize.RoundUpWord();
            }
        }

        public override IEnumerable<ILine> Lines
        {
            get
            {
                return Utilities.EnumerateParamSectionLines(Declaration, m_IncludeStaticSection, UpdateSection);
            }
        }

        private bool UpdateSection(ILine section)
        {
            var currentSection = section.Section;
            // Only the first line of a new section triggers recording and alignment. An empty
            // section is not recorded and causes no rounding, and the callback always returns
            // true.
            if (Section != currentSection)
            {
                Section = currentSection;

                var subPart = section.ChildrenPart;
                if (subPart != null && subPart.TotalMemberCount != 0)
                {
                    m_HandledSections.Add(subPart);
                    StandardOffset = StandardOffset.RoundUpWord();
                    TComOffset = TComOffset.RoundUpWord();
                }
            }

            return true;
        }

        protected override void CalcAndStorePlusOffsets()
        {
            base.CalcAndStorePlusOffsets();
            foreach (var part in m_HandledSections)
            {
                var os = part.OffsetStorage;
                os.CalcOffsetCRC();
                os.StoreHeader(TypeFlags.TypeClass, part.StandardBitSize, 0xFFFF, 0xFFFF, true);
            }

            MergeSeparateStaticSection();

            OffsetStorage.VerifyTempOffsetsValid();
        }

        private void MergeSeparateStaticSection()
        {
            // These locals keep the parameter-only values for the realms data. They are 1, 1 and 0
            // when the static section is not separate, and otherwise the values from before the
            // merge. For example, StructDepth 2 with a static depth of 4 records 2, while the
            // block takes 4.
            ushort structDepth = 1;
            ushort pathLength = 1;
            int   tcomSize    = 0;
            var typeFlags = TypeFlags;
            if (OffsetStorage.Has(OffsetContext.IsInStatic))
            {
                var sectionPart = Part.LineCollection[CalcUtils.GetStaticSectionIndex(Declaration)].ChildrenPart;
                // The static section part is loaded before its depth, path length, TCom size and
                // flags are read.
                sectionPart.Load(false);
                structDepth = StructDepth;
                StructDepth = Math.Max(structDepth, sectionPart.StructDepth);
                pathLength = PathLength;
                PathLength = Math.Max(pathLength, sectionPart.PathLength);
                tcomSize = TComOffset.RoundUpWord();
                TComOffset = tcomSize + TypeDataUtilities.RoundUpWord(sectionPart.OffsetStorage.TComSize);

                // Only the bits in flagFilter are taken from the static section's flags.
                const ushort flagFilter = 0x05EF;
                TypeFlags = (TypeFlags)((ushort)TypeFlags | ((ushort)sectionPart.TypeFlags & flagFilter));
            }

            RealmsData.ParamStructDepth = structDepth;
            RealmsData.ParamPathLength = pathLength;
            RealmsData.ParamTComSize = tcomSize;
            RealmsData.ParamSectionsTypeFlags = typeFlags;

            // The storage's TCom size is set from TComOffset whether or not a static section was
            // merged.
            OffsetStorage.TComSize = TComOffset;
        }
    }
}
