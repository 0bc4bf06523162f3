/*
 * Walks the parameter lines of a classic FC, giving each handled line a slot pointer as its
 * standard offset. It folds every line's type flags into one set and keeps the largest struct
 * depth and path length seen. Overlay lines copy the offsets of the line before them, and
 * optimized FB lines only contribute flags. Prepare must run first: it calculates the Return
 * section, resets the storage and starts depth and path length at 1. FinalizeAndStoreOffsets
 * refreshes the headers of the section parts met during the walk and writes the block header.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    [DebuggerDisplay("FCCalc: {m_Declaration}")]
    internal class ClassicFCOffsetCalculator : OffsetCalculatorBase
    {
        private readonly IDeclaration m_Declaration;
        private readonly OffsetStorage m_OffsetStorage;

        /// <summary>
        /// Section parts in the order first met. Only a repeat of the immediately preceding part is
        /// filtered out, so a part met again later is listed again.
        /// </summary>
        private IList<IXmlStructuralPartBase> m_Sections;
        private IXmlStructuralPartBase m_LastSection;
        private TypeFlags m_TypeFlags;
        private ushort m_StructDepth;
        private ushort m_PathLength;
        /// <summary>
        /// Set during the re-walk started by an InOut array, so arrays met inside that walk do not
        /// start another one.
        /// </summary>
        private bool m_InOutRewalk;

        IDeclaration Declaration { get { return m_Declaration; } }
        protected OffsetStorage OffsetStorage { get { return m_OffsetStorage; } }

        public ClassicFCOffsetCalculator(XmlBlockPart part)
        {
            m_Declaration   = part.Declaration;
            m_OffsetStorage = part.OffsetStorage;
        }


        public override IEnumerable<ILine> Lines
        {
            get
            {
                return Utilities.EnumerateParamSectionLines(Declaration, false, null);
            }
        }

        public override void Prepare()
        {
            OffsetCalculatorFactory.Instance.Calculate(Utilities.GetSection(Declaration, Section.Return));

            m_OffsetStorage.PrepareCalculation();
            m_OffsetStorage.InitSlotPointerCountFC();
            m_Sections  = new List<IXmlStructuralPartBase>(5);
            m_StructDepth = 1;
            m_PathLength = 1;
        }

        public override void HandleLine(ILine line)
        {
            TypeFlags childFlags;

            switch (line.TypeData.Kind)
            {
                case TypeDataKind.Array:
                    // An InOut array met outside a re-walk restarts the walk over all parameter lines, so every line is
                    // handled again and slots are allocated again. Any other array line is skipped
                    // entirely, with no flags, slot or depth recorded.
                    if (line.Section == Section.InOut && !m_InOutRewalk)
                    {
                        m_InOutRewalk = true;
                        try
                        {
                            foreach (var l in Lines)
                                HandleLine(l);
                        }
                        finally
                        {
                            m_InOutRewalk = false;
                        }
                    }
                    return;

                case TypeDataKind.Struct:
                    childFlags = line.TypeData.TypeFlags;
                    break;

                default:
                    childFlags = CalcUtils.GetChildPartTypeFlags(line);
                    break;
            }

            // Flags are collected before the early returns below, so optimized FB and overlay
            // lines still count in the block header.
            m_TypeFlags |= childFlags;

            if (childFlags.Has(TypeFlags.IsOptimizedFB))
                return;

            if (Utilities.IsOverlay(line))
            {
                var overlaidVar = line.Previous;
                line.StandardOffset = overlaidVar.StandardOffset;
                line.OptimizedOffset = overlaidVar.OptimizedOffset;
                return;
            }

            IXmlStructuralPartBase section = line.ContainingPart;
            if (!ReferenceEquals(m_LastSection, section))
            {
                m_LastSection = section;
                m_Sections.Add(section);
            }

            AssignSlot(line);

            CalcStructDepth(line);
        }

        protected virtual void AssignSlot(ILine line)
        {
            line.StandardOffset = m_OffsetStorage.AllocateSlotPointer(line, 1, 0);
            line.OptimizedOffset = Int32.MinValue;
        }

        private void CalcStructDepth(ILine line)
        {
            var partChild = line.ChildrenPart;
            if (partChild == null)
            {
                // A childless array still needs a path length of at least 3.
                if (line.TypeData.IsArray)
                    m_PathLength = Math.Max(m_PathLength, (ushort)3);
                return;
            }

            var structDepth = partChild.StructDepth;
            var pathLength = partChild.PathLength;
            // A section line passes its child part's depth and path length on unchanged. A member
            // line adds one depth level, plus three path steps for an array or one otherwise. For
            // example, a child part with depth 2 and path 2 gives 3 and 3, or 3 and 5 for an
            // array.
            if (!line.IsSection)
            {
                ++structDepth;
                if (line.TypeData.IsArray)
                    pathLength += 3;
                else
                    ++pathLength;
            }

            m_StructDepth = Math.Max(m_StructDepth, structDepth);
            m_PathLength = Math.Max(m_PathLength, pathLength);
        }


        public override void FinalizeAndStoreOffsets()
        {
            foreach (var part in m_Sections)
            {
                var os = part.OffsetStorage;
                var crcBefore = os.CRC;
                os.PrepareCalculation();
                var crcAfter = os.CalcOffsetCRC();
                // A section header is rewritten when its recomputed CRC differs from the stored
                // one or the part has no offsets by type flags. Otherwise it is left as is.
                if ((crcAfter != crcBefore) || !part.HasOffsetsByTypeFlags)
                    os.StoreHeader(TypeFlags.TypeClass, 0, 0xFFFF, 0xFFFF, true);
            }

            // The block header keeps only the collected flag bits under the 0x0FFF mask, adds
            // TypeClass, and then records the largest depth and path length.
            m_OffsetStorage.StoreHeader((TypeFlags)(((ushort)m_TypeFlags & 0x0FFF) | (ushort)TypeFlags.TypeClass), 0, m_StructDepth, m_PathLength, true);
            m_OffsetStorage.VerifyTempOffsetsValid();
        }
    }
}
