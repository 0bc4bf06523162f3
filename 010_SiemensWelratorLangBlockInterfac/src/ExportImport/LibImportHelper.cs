/*
 * Writes library-import data into a declaration: data block area sizes, structure sizes, and flags
 * on the root part. A negative size argument is either rejected or replaced by a value computed
 * from the declaration's lines. The TCom size of a data block and the standard size of a structure
 * are both computed by CalcStandardOffsets, which also writes each line's offset back into that
 * line. GetLibInfo creates the root part's library info if it is missing and marks the root dirty,
 * so every setter that goes through it also flags the declaration as changed.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary> Dieser Helfer ermoeglicht das Setzen von internen Eigenschaften der Block-Bibliotheken</summary>
    internal sealed class LibImportHelper
    {
        /// <summary>
        /// Target of every setter, guaranteed non-null by the constructor.
        /// </summary>
        private readonly IDeclaration m_Declaration;

        /// <summary>Constructor</summary>
        public LibImportHelper(IDeclaration decl)
        {
            m_Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
        }

        /// <summary>Setzt die Groessen des Datenblocks</summary>
        /// <param name="classicAreaSize">Groesse des Datenblocks im Standard-Speicher[Bit]</param>
        /// <param name="volatileAreaSize">Groesse des Datenblocks im volatilen Speicher[Bit]</param>
        /// <param name="retainAreaSize">Groesse des Datenblocks im remanenten Speicher[Bit]</param>
        /// <param name="tcomSize">Groesse des Datenblocks im T-COM Speicher[Bit]</param>
        /// <param name="lstackSize">Groesses des Lokal-Stacks [Bit], obsolete seit V13.0</param>
        public void SetDatablockSizes(int classicAreaSize, int volatileAreaSize, int retainAreaSize, int tcomSize, int lstackSize = 0)
        {
            // A negative value throws for the classic, volatile, retain and local stack sizes, but
            // a negative tcomSize is handled below instead.
            if (classicAreaSize < 0) throw new ArgumentOutOfRangeException(nameof(classicAreaSize), "The value must not be negative!");
            if (volatileAreaSize < 0) throw new ArgumentOutOfRangeException(nameof(volatileAreaSize), "The value must not be negative!");
            if (retainAreaSize < 0) throw new ArgumentOutOfRangeException(nameof(retainAreaSize), "The value must not be negative!");
            if (lstackSize < 0) throw new ArgumentOutOfRangeException(nameof(lstackSize), "The value must not be negative!");

            // A negative tcomSize is a request to compute it; this also writes offsets into the
            // lines, and yields 0 for declarations that are not function blocks.
            if (tcomSize < 0) tcomSize = CalcTComOffsets();

            // Replaces the whole Block attributes object, so values from an earlier call are not
            // merged in; the checked sizes are cast to uint while TCom and local stack sizes stay
            // signed.
            GetLibInfo().Block = new GeneralBlockAttributesT
            {
                ClassicBitsize = (uint)classicAreaSize,
                RetainBitsize = (uint)retainAreaSize,
                VolatileBitsize = (uint)volatileAreaSize,
                TComBitsize = tcomSize,
                LStackSize = lstackSize,
            };
        }

        /// <summary>Setzt die Speichergroessen einer Technologie-Typdeklaration</summary>
        /// <param name="widestMemberSize">Groesse des groessten Members</param>
        /// <param name="standardBitsize">Groesse im Standardspeicher[Bit]</param>
        /// <param name="optimizedPaddedBitsize">Groesse im optimierten Speicher [Bit]</param>
        public void SetStructureSizes(int widestMemberSize, int standardBitsize, int optimizedPaddedBitsize)
        {
            // Only the optimized size is strictly rejected when negative; negative widest-member
            // or standard sizes are computed below.
            if (optimizedPaddedBitsize < 0)
                throw new ArgumentOutOfRangeException(nameof(optimizedPaddedBitsize), "The value must not be negative!");

            if (widestMemberSize < 0)
            {
                widestMemberSize = EvalWidestMemberSize();
            }

            if (standardBitsize < 0)
            {
                // Computing the standard size also assigns standard offsets to the top-level lines
                // as a side effect.
                standardBitsize = CalcStandardOffsets(m_Declaration.Lines);
            }

            GetLibInfo().Datatype = new GeneralDatatypeAttributesT { WidestMemberBitsize = (uint)widestMemberSize };
            var rootData = m_Declaration.RootPart;
            rootData.StandardBitSize = standardBitsize;
            rootData.OptimizedBitSize = optimizedPaddedBitsize;
            // Type flags are derived from the final widest member size, so a computed width
            // affects them too.
            rootData.TypeFlags = CalcUtils.GetTypeFlags(widestMemberSize);
            rootData.StructDepth = ushort.MaxValue;
            rootData.PathLength = ushort.MaxValue;
        }

        /// <summary>Evaluiert die groesste struct-Membergroesse</summary>
        private int EvalWidestMemberSize()
        {
            // Starting at 8 means the result is never below 8, even with no lines or only narrower
            // members.
            int widestMemberSize = 8;
            foreach (var line in m_Declaration.Lines)
            {
                int widestMember = CalcUtils.GetWidestMemberBitSize(line);
                
                if (widestMember > widestMemberSize)
                {
                    widestMemberSize = widestMember;
                    // Scanning stops as soon as the running maximum equals 64; for line widths 16,
                    // 64, 32 the loop ends after the second line and returns 64.
                    if (widestMemberSize == 64) break;
                }
            }
            return widestMemberSize;
        }

        /// <summary>Berechnet die TCom-Groesse einer Funktionsbaustein-Deklaration</summary>
        private int CalcTComOffsets()
        {
            // Declarations that are not function blocks have no TCom area and yield 0 without
            // touching any offsets.
            if (m_Declaration.BlockTypeFamily != BlockInterface.DOLInternal.Block.BlockTypeFamily.FunctionBlock) return 0;
            // Function blocks without symbolic-only access cannot be laid out here and throw.
            if (!m_Declaration.SymbolicAccessOnly) throw new BlockInterfaceException("Cannot calculate TCom-offsets for classic FB");

            int offset = 0;
            // Only Input, Output, InOut and Static sections contribute, and the offset is chained,
            // so each section starts where the previous one ended, already word-rounded by
            // CalcStandardOffsets.
            foreach (var section in m_Declaration.Lines)
            {
                switch (section.Section)
                {
                    case BlockInterface.DOLExternal.Section.Input:
                    case BlockInterface.DOLExternal.Section.Output:
                    case BlockInterface.DOLExternal.Section.InOut:
                    case BlockInterface.DOLExternal.Section.Static:
                        offset = CalcStandardOffsets(section.Lines, offset);
                        break;
                }
            }
            return offset.RoundUpWord();
        }

        /// <summary>Berechnung der Standardoffsets aller Zeilen einer ILineCollection, rekursiv</summary>
        /// <param name="lines">Collection mit direkten und untergeordneten Zeilen</param>
        /// <param name="offset">Startoffset (optional)</param>
        /// <returns>Aktuelle Groesse der TCom-Section</returns>
        private int CalcStandardOffsets(ILineCollection lines, int offset = 0)
        {
            foreach (var line in lines)
            {
                var td = line.TypeData;

                bool isTCom = false;
                // A zero element bit size means the type data does not fix the size, so it is
                // derived from the line itself below.
                int structSize = (int)td.ElementBitSize;
                var structAlign = structSize;
                if (structSize == 0)
                {
                    // InOut parameters of FB or FC type take their size from the referenced
                    // external type's TCom size and are marked as TCom lines.
                    if (line.Section == BlockInterface.DOLExternal.Section.InOut)
                    {
                        var opType = td.OperandType;
                        if (opType == Types.DOLExternal.TypeSystem.TypeClass.BlockFB ||
                            opType == Types.DOLExternal.TypeSystem.TypeClass.BlockFC)
                        {
                            var mgr = line.ContainingPart.ExternalTypeInstanceManager;
                            structSize = mgr.GetUsage(line).ExternalType.TComSize;
                            isTCom = true;
                        }
                    }
                    // Any other zero-sized line gets both size and alignment from its structure
                    // information.
                    if (!isTCom) CalcUtils.GetStructInfo(line, out structSize, out structAlign);
                }

                // The calculator advances offset by reference and may adjust the alignment; its
                // return value is what is stored as the line's offset.
                var size = NewOffsetCalculator.CalcStandardOffset(ref offset, td, structSize, ref structAlign);
                CalcUtils.SetOffset(line, isTCom, size);

                if (isTCom)
                {
                    // For TCom lines the same value is also written to the line's LibPassing
                    // parameter-passing token as its relative bit offset.
                    var tcp = line.GetToken<ParameterPassingT>("LibPassing", false, false);
                    tcp.RelativeBitoffset = (uint)size;
                }
            }
            // Returns the running offset rounded up to a word boundary, which becomes the start
            // offset for the next section in CalcTComOffsets.
            return offset.RoundUpWord();
        }

        /// <summary>Setzt den SystemFlag der Bibliothek (nur true erlaubt)</summary>
        public bool SystemFlag
        {
            set
            {
                // Only true is accepted; there is no way to clear the flag through this property.
                if (value == false) throw new NotSupportedException("Value must be true");

                // The assignment below replaces the root member flags with exactly these four,
                // dropping any flags added earlier, for example by SetContainingFlags.
                var rootData = m_Declaration.RootPart;

                // Set Flags to indicate own blockreader, HideChildren, IllegalBlock at least for EAL
                rootData.Data.MemberFlags = MemberFlags.IllegalBlock | MemberFlags.OwnBlockReader | MemberFlags.HideChildren | MemberFlags.SystemBlock;

                rootData.SetDirty(true);
            }
        }

        /// <summary>Setzt das Flag !allocSubfields: Anzeige der Subelement in der STAT / VP-Tabelle (true) oder nicht (false)</summary>
        public bool HideChildren
        {
            // The value is negated before it is passed for HideChildren, so true here corresponds
            // to false for the flag.
            set => m_Declaration.SetFlag(MemberFlags.HideChildren, !value);
        }

        /// <summary>Setzt das Flag rdonlyAttr: Block lesgeschuetzt (true) oder schreibgescuetzt (false)</summary>
        public bool CodeReadOnly
        {
            // Unlike HideChildren, the value is passed through unchanged.
            set => m_Declaration.SetFlag(MemberFlags.AutoReadAccessLT1, value);
        }

        /// <summary>Setzt die Flags in der Wurzel: ContainsTorletec ... </summary>
        public void SetContainingFlags(MemberFlags childrenMemberFlags)
        {
            // Flags are OR-combined, so repeated calls accumulate; setting SystemFlag afterwards
            // overwrites them.
            m_Declaration.RootPart.Data.MemberFlags |= childrenMemberFlags;
        }

        /// <summary>Verwendung des korrigierten Algorithmus zur Symbolikbestimmung aktivieren (default=false) </summary>
        public bool UseFixedMRefHandling
        {
            set => GetLibInfo().UseFixedMRefHandling = value;
        }

        /// <summary>
        /// Reuses the existing library info or creates one, always stores it back and marks the
        /// root dirty, even when the caller only reads it.
        /// </summary>
        private GeneralAttributesT GetLibInfo()
        {
            var rootData = m_Declaration.RootPart;
            var attr = rootData.Data.LibraryInfo ?? new GeneralAttributesT();
            rootData.Data.LibraryInfo = attr;
            rootData.SetDirty(true);
            return attr;
        }
    }
}
