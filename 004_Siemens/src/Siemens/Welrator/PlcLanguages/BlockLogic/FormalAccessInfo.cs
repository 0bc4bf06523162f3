/*
 * Describes one formal parameter of a called block for code expansion, deriving its access type,
 * byte size, offset, parameter area, native memory range and access pointer scope from its block
 * parameter info. Most of these values are computed on first read and cached behind a sentinel
 * value of Undef, 0 or -1, so the inputs they depend on must be in place first. In particular,
 * CalleeType must be set before NativeRange, ParameterArea or AccessPointerScope is read, because
 * those caches are not refreshed when CalleeType changes later.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using IMember=Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.Expand;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlusLang.Public.Common.Constants;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class FormalAccessInfo : AccessInfoBase
    {
        private FormalParameterType m_FormalMatrixType;
        private OperandScope m_AccessPointerScope;

        private readonly IBlockParameterInfo m_BlockParameterInfo;

        private ParameterArea m_ParameterArea;

        private int m_Offset = -1;
        private Location m_NativeRange;
        private TypeClass m_CalleeType = TypeClass.Undef;
        private int m_Size = -1;
        private TypeClass m_AccessType = TypeClass.Undef;

        private INativeIdent m_FormalDebugIdent;

        /// <summary>
        /// The base receives the member's memory layout, and the parameter info itself is kept for
        /// every later lookup.
        /// </summary>
        internal FormalAccessInfo(IBlockParameterInfo blockParameterInfo)
            : base(blockParameterInfo.GetMember().MemoryLayout)
        {
            m_BlockParameterInfo = blockParameterInfo;
        }

        internal IMember Member
        {
            get { return m_BlockParameterInfo.GetMember(); }
        }

        public Section Section
        {
            get { return m_BlockParameterInfo.Section; }
        }

        /// <summary>
        /// True only for the callee types FCCall, FBCall and PCCall; plain FC and FB callees give
        /// false, and so does the default Undef.
        /// </summary>
        public bool IsFCCall
        {
            get { return m_CalleeType == TypeClass.FCCall || m_CalleeType == TypeClass.FBCall || m_CalleeType == TypeClass.PCCall; }
        }

        public TypeClass CalleeType
        {
            get { return m_CalleeType; }
            set { m_CalleeType = value; }
        }

        public IBlockParameterInfo BlockParameterInfo
        {
            get { return m_BlockParameterInfo; }
        }

        public OperandScope AccessPointerScope
        {
            get
            {
                // Compute scope only once
                if (m_AccessPointerScope == OperandScope.Undef)
                {
                    // For an FB or FC callee, pointers, block references, structs, structs passed
                    // InOut and strings passed to an FC get the preferred access pointer, and
                    // every other type gets an intermediate one. For other callees only a MemoryP
                    // native range selects the preferred pointer; otherwise the scope stays Undef
                    // and is evaluated again on the next read.
                    if (CalleeType == TypeClass.FB || CalleeType == TypeClass.FC)
                    {
                        if (Type == TypeClass.Ptr || Type == TypeClass.FBRef || Type == TypeClass.FCRef || Type == TypeClass.Struct ||
                            (BlockParameterInfo.Section == Section.InOut && PlusExpandUtilities.IsStruct(Type)) ||
                            ((CalleeType == TypeClass.FC || CalleeType == TypeClass.FCRef) && Type == TypeClass.String))
                        {
                            m_AccessPointerScope = OperandScope.PreferredAccessPtr;
                        }
                        else
                        {
                            m_AccessPointerScope = OperandScope.IntermediateAccessPtr;
                        }
                    }
                    else if (NativeRange == Location.MemoryP)
                    {
                        m_AccessPointerScope = OperandScope.PreferredAccessPtr;
                    }
                }
                return m_AccessPointerScope;
            }
        }

        /// <summary>
        /// True only for a Bool or AnyBool parameter whose member type data is marked as byte bool.
        /// </summary>
        public bool IsByteBool
        {
            get
            {
                return (Type == TypeClass.Bool || Type == TypeClass.AnyBool)
                        && TypeDataUtilities.IsByteBool(m_BlockParameterInfo.GetMember().TypeData);
            }
        }

        internal override ParameterArea ParameterArea
        {
            get
            {
                // 0 means the area is not yet known; the area from the parameter info is tried
                // first.
                if (0 == m_ParameterArea)
                {
                    m_ParameterArea = BlockParameterInfo.Area;
                }
                // This fallback applies only when a native range exists: a block with only
                // symbolic access uses InstanceVolatile, otherwise InstanceAccessPtr. With an
                // Undef native range the area stays 0 and both steps repeat on the next read.
                if (0 == m_ParameterArea && Location.Undef != NativeRange)
                {
                    var iecplObject = IecplUtilities.GetIECPLObject(BlockParameterInfo.GetOwningBlock());
                    var onlySymbolicAccess = iecplObject.OnlySymbolicAccess;
                    m_ParameterArea = onlySymbolicAccess ?
                                        ParameterArea.InstanceVolatile : ParameterArea.InstanceAccessPtr;
                }
                return m_ParameterArea;
            }
        }

        internal FormalParameterType FormalMatrixType
        {
            get
            {
                if (FormalParameterType.Undef == m_FormalMatrixType)
                {
                    m_FormalMatrixType = PlusExpandUtilities.FindFormalMatrixType(BlockParameterInfo);
                }
                return m_FormalMatrixType;
            }
        }

        internal int SizeInBytes
        {
            get
            {
                if (-1 == m_Size)
                {
                    // The formal bit size is converted to bytes by CalcSizeInBytes, and the result
                    // is cached with -1 as the unset marker.
                    m_Size = PlusExpandUtilities.CalcSizeInBytes(PlusExpandUtilities.GetFormalBitSize(BlockParameterInfo));
                }
                return m_Size;
            }
        }

        /// <summary>
        /// The hardware type class of the parameter's software type is mapped to its base type
        /// once; the setter always throws, so this type can only be derived, never assigned.
        /// </summary>
        internal override TypeClass Type
        {
            get
            {
                if (m_AccessType == TypeClass.Undef)
                {
                    m_AccessType = HWOperandTypeMapping.HWTypeToBaseType(SwType.TypeClass);
                }
                return m_AccessType;
            }
            set { throw new NotImplementedException("Should not be called for formal parameter."); }
        }

        internal ISplSwType SwType
        {
            get
            {
                return BlockParameterInfo.Type;
            }
        }

        /// <summary>
        /// Input and InOut parameters are copied in, while DoCopyOut covers Output, InOut and
        /// Return, so InOut is the only section copied both ways.
        /// </summary>
        internal bool DoCopyIn
        {
            get
            {
                var section = BlockParameterInfo.Section;
                switch (section)
                {
                    case Section.Input:
                        return true;
                    case Section.InOut:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal bool DoCopyOut
        {
            get
            {
                var section = BlockParameterInfo.Section;
                switch (section)
                {
                    case Section.Output:
                        return true;
                    case Section.InOut:
                        return true;
                    case Section.Return:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal int Offset
        {
            get
            {
                if (m_Offset == -1)
                {
                    m_Offset = PlusExpandUtilities.GetFormalOffset(BlockParameterInfo);
                }
                return m_Offset;
            }
        }

        internal Location NativeRange
        {
            get
            {
                // Example: an FC callee with a String parameter fails IsFCCall and is not a
                // pointer, reference or struct, so the third branch sets MemoryP. A type that
                // matches no branch leaves the range Undef, and it is recomputed on each read.
                if (Location.Undef == m_NativeRange)
                {
                    if (IsFCCall)
                    {
                        m_NativeRange = PlusExpandUtilities.NativeRangeForTypeFC(this.Type);
                    }
                    else if (Type == TypeClass.Ptr || Type == TypeClass.FBRef || Type == TypeClass.FCRef || Type == TypeClass.Struct ||
                        (BlockParameterInfo.Section == Section.InOut && PlusExpandUtilities.IsStruct(Type)))
                    {
                        m_NativeRange = Location.MemoryP;
                    }
                    else if (m_CalleeType == TypeClass.FC || m_CalleeType == TypeClass.FCRef)
                    {
                        if (Type == TypeClass.String)
                        {
                            m_NativeRange = Location.MemoryP;
                        }
                    }
                }
                return m_NativeRange;
            }
        }

        /// <summary>
        /// A plain stored identifier with no default, so it is null until assigned.
        /// </summary>
        public INativeIdent FormalDebugIdent
        {
            get { return m_FormalDebugIdent; }
            set { m_FormalDebugIdent = value; }
        }
    }
}
