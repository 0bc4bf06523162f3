/*
 * Reports the memory sizes of a UDT or data-block declaration, taken from its root part's bit
 * sizes and exposed through several layout interfaces. The constructor caches the optimized size
 * and library flag; for non-library parts it rounds the optimized size up to a word when the part
 * has an instance context, otherwise it rounds it by the type flags with the string-modulo flag
 * added. Realm sizes (retain, volatile, classic) follow the declaration's symbolic-only, retained
 * and classic-PLC flags. GetAreaSize, SizeInUse and GetSize dispatch to these values.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{
    internal sealed class UDTMemoryLayout : IBlockMemoryLayout, IDatatypeLayout, IBlockLayout, IBlockMemorySizes,
        ILocalStackSizes
    {
        private readonly IXmlPartRoot m_Part;
        private readonly int m_OptimizedBitSize;
        private readonly bool m_IsLibraryType;

        private IDeclaration Declaration
        {
            get;
        }

        public UDTMemoryLayout(IDeclaration decl)
            : this(decl.RootPart, decl)
        {
        }

        public UDTMemoryLayout(IXmlPartRoot rootPart, IDeclaration? decl = null)
        {
            Declaration = decl ?? rootPart.Declaration;
            m_Part = rootPart;
            // The cached, padded value feeds the area sizes, while NenaBitsize reads the raw part
            // size.
            m_OptimizedBitSize = m_Part.OptimizedBitSize;
            m_IsLibraryType = m_Part.IsFromLib;
            if (!m_IsLibraryType)
            {
                m_OptimizedBitSize = m_Part.Has(InterfaceContext.Instance)
                    ? m_OptimizedBitSize.RoundUpWord()
                    : Utilities.RoundUp(m_OptimizedBitSize, m_Part.TypeFlags |
                                                            DOLInternal.Types.TypeFlags.TF_ModuloStringsSizeTo2);
            }
        }

        public IFunctionSlotInformation? FunctionSlots => null;

        /// <summary>
        /// Instance DBs expose no datatype layout, and UDT-family declarations expose no block
        /// layout.
        /// </summary>
        public IDatatypeLayout? Datatype => Declaration.IsInstanceDB ? null : this;

        public ILocalStackSizes? LocalStack => null;

        public int SymbolInfoPointer => -1;
        public int SymbolInfoPathPointer => -1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public uint PenaltyBytes
        {
            get
            {
                // Builds a structural view of all elements, invisible ones included, on each
                // access.
                var sv = Declaration.CreateStructuralView(ViewElements.All & ~ViewElements.VisibleOnly);
                return MemoryLayoutHelper.ComputePenaltyBytes(sv, false);
            }
        }

        public int WidestMemberBitSize
        {
            get
            {
                // With no members, the result is 0 without consulting the type flags.
                if (m_Part.TotalMemberCount == 0)
                    return 0;
                return CalcUtils.GetWidestMemberBitSize(m_Part.TypeFlags);
            }
        }

        public bool HasOffsets => true;

        public IBlockLayout? Block => Declaration.BlockTypeFamily != BlockTypeFamily.Udt ? this : null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int RetainAreaSize
        {
            get
            {
                // Only symbolic-only, retained declarations have a retain area; it holds the
                // padded optimized size.
                if (!Declaration.SymbolicAccessOnly || !Declaration.IsDbRetained())
                    return 0;

                return m_OptimizedBitSize;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int VolatileAreaSize
        {
            get
            {
                // Classic PLCs have no volatile area; otherwise the type-coding size is always
                // counted, plus the optimized data when symbolic-only and not retained.
                if (Declaration.IsClassicPLC)
                    return 0;
                if (Declaration.SymbolicAccessOnly && !Declaration.IsDbRetained())
                    return CalcUtils.GetVolatileTypeCodingSize(Declaration) + m_OptimizedBitSize;
                return CalcUtils.GetVolatileTypeCodingSize(Declaration);
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int ClassicAreaSize
        {
            get
            {
                // Symbolic-only declarations have no classic area.
                if (Declaration.SymbolicAccessOnly)
                    return 0;
                return m_Part.StandardBitSize.RoundUpWord();
            }
        }

        int IBlockMemorySizes.GetAreaSize(ParameterArea area)
        {
            switch (area)
            {
                // VolRetain and VolNotRetain share the volatile size; other realms throw.
                case ParameterArea.VolRetain:
                case ParameterArea.VolNotRetain:
                    return VolatileAreaSize;
                case ParameterArea.Retain2:
                    return RetainAreaSize;
                case ParameterArea.Standard:
                    return ClassicAreaSize;
                default:
                    throw new NotSupportedException(area + " is not supported");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int IBlockMemorySizes.VolatileRealmStartOfDataBitoffset => CalcUtils.GetVolatileTypeCodingSize(Declaration);

        public int NenaBitsize => m_Part.OptimizedBitSize;


        public int NenaPaddedBitsize
        {
            get
            {
                // Non-library parts round the raw size by the type flags alone; library parts
                // return the cached size, which the constructor left unrounded.
                if (!m_IsLibraryType)
                    return Utilities.RoundUp(m_Part.OptimizedBitSize, m_Part.TypeFlags);
                return m_OptimizedBitSize;
            }
        }
        public int ClassicBitsize => m_Part.StandardBitSize;

        private int ClassicPaddedBitsize => ClassicBitsize.RoundUpWord();

        public StructSize GetSize(MemoryLayoutKind kind)
        {
            // Default resolves to Optimized on Plus PLCs and Classic otherwise; any non-classic
            // kind returns the optimized sizes.
            if (kind == MemoryLayoutKind.Default)
                kind = Declaration.IsPlusPLC ? MemoryLayoutKind.Optimized : MemoryLayoutKind.Classic;

            if (kind != MemoryLayoutKind.Classic)
                return new StructSize(NenaBitsize, NenaPaddedBitsize);

            return new StructSize(ClassicBitsize, ClassicPaddedBitsize);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int SlotPointerCount => 0;

        public RealmSizes SizeInUse => new RealmSizes(RetainAreaSize, VolatileAreaSize, ClassicAreaSize);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int TComSize => m_IsLibraryType ? ClassicBitsize : ClassicPaddedBitsize;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int LocalStackUnpaddedSize => 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int NativeLocalSlotPointerCount => 0;

        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            var retVal = "UDT layout=" + Declaration;
            // UDTs print their optimized and standard sizes, other declarations their realm sizes
            // in use.
            if (Declaration.BlockTypeFamily == BlockTypeFamily.Udt)
            {
                retVal += ":  Nena=" + NenaBitsize.AsOffsetString() + "  Std="
                          + ClassicBitsize.AsOffsetString();
            }
            else
            {
                retVal += "  (IDB size):" + SizeInUse;
            }

            return retVal;
        }
    }
}
