/*
 * Supplies the layout settings of a stored block interface or type, such as bool bit size, fixed
 * remanence and the symbolic-access and library flags. The settings are read from the interface
 * context flags and state kept in the root part's version data. The first three constructors
 * capture those flags and then run InitData, which builds or inherits the type data, enforces a
 * bool bit size consistency rule and derives BoolBitSize and FixedRemanence. The constructor
 * taking a remanence owner copies the flags from its parent instead. RefreshSymbolicAccess later
 * toggles the symbolic-access flag in place, and every property reading it reflects the change.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using System.Diagnostics; 
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.Common;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.Consistency;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Toolbox;
    using TypeDataKind = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind;

    [DebuggerDisplay("SHADOW context={Declaration}  context={m_Context}")]
    internal sealed class MemberContextShadow : MemberContext
    {
        /// <summary>
        /// This field is not readonly because the DB constructor and RefreshSymbolicAccess add or
        /// remove the SymbolicAccessOnly flag after the flags are first read.
        /// </summary>
        private InterfaceContext m_Context;

        private readonly InterfaceState m_State;
        private readonly ICoreObject m_RelatedBlock;

        /// <summary>
        /// for parameters and external access
        /// </summary>
        public MemberContextShadow(IDeclaration decl, IXmlPartRoot root, ICoreObject targetLocalBlock)
            : base(decl, root is XmlBlockPart ? TypeDataKind.BlockInterfaceData : TypeDataKind.DefinitionTypeData)
        {
            m_RelatedBlock = targetLocalBlock;
            IInterfaceVersionData version = root.VersionData;
            m_Context = version.Context;
            m_State = version.State;
            InitData(decl, root);
            // This is called after InitData, so the declaration is initialised from the context
            // flags read from the root's version data.
            decl.InitFromShadowContext(m_Context);
        }

        /// <summary>
        /// for types
        /// </summary>
        public MemberContextShadow(MemberContext parentContext, IXmlPartRoot root)
            : base(parentContext, root is XmlBlockPart ? TypeDataKind.BlockInterfaceData : TypeDataKind.DefinitionTypeData)
        {
            // The flags come from the storage root part's version data rather than from root
            // itself, and no related block is recorded.
            IInterfaceVersionData version = root.StorageRootPart.VersionData;
            m_Context = version.Context;
            m_State = version.State;
            InitData(root.Declaration, root);
        }

        /// <summary>
        /// Dbs
        /// </summary>
        public MemberContextShadow(XmlDBPart root)
            : base(root.StorageManager.GetChildMemberContext(), TypeDataKind.DefinitionTypeData)
        {
            IInterfaceVersionData version = root.VersionData;
            m_Context = version.Context;
            m_State = version.State;
            IDeclaration decl = root.Declaration;

            // The flag is merged before InitData, so InitData and InsideSymbolicAccessBlock
            // already see it.
            if (decl.SymbolicAccessOnly)
            {
                m_Context |= InterfaceContext.SymbolicAccessOnly;
            }

            // Reuses the parent's type data instead of creating new type data from root.
            InitData(decl, root, ParentContext.InsideType);

            // fixed remanence depends on the parent context.
            FixedRemanence = ParentContext.InsideSymbolicAccessBlock ? ParameterArea.AreaAll : ParameterArea.AreaNone;
        }

        private void InitData(IDeclaration decl, IXmlPartRoot root, ITypeDataPrivate typeData = null)
        {
            IsClassicPLC = InterfaceModelHelper.Has(m_Context, InterfaceContext.NonPartition);
            
            InsideType = typeData ?? TypeDataFactory.Instance.CreateFromRoot(this, root);
            
            //consistency check
            if (InterfaceModelHelper.Has(m_Context, InterfaceContext.CheckBitOffsetCompatibility) &&
                !InterfaceModelHelper.Has(m_Context, InterfaceContext.HasUserAdministration) &&
                !InterfaceModelHelper.Has(m_State, InterfaceState.HasBitOffset64Bool) &&
                Siemens.Welrator.Lang.BlockInterface.Utilities.Has(root.TypeFlags, Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types.TypeFlags.HasIntegerInSafetyMemberType | Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types.TypeFlags.ISafetyBool32) &&
                root.PartCoreObject.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) != null &&
                decl.PLC.Environment != TargetEnvironment.Development &&
                ActionContext<CheckAndRepairContext>.IsActive == false)
            {
                throw new BlockInterfaceException("Wrong Bool-Bit size in " + decl + "/" + root);
            }

            // For a UDT, bools take one bit unless the declaration is symbolic-access-only and its
            // features support byte bools. For example, a symbolic-access-only UDT with
            // SupportsByteBool gets 8. Other block families use one bit exactly when
            // CheckBitOffsetCompatibility is set.
            bool is1BitBool = decl.BlockTypeFamily == Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily.Udt
                              ? (decl.SymbolicAccessOnly == false) || !decl.Features.SupportsByteBool
                              : InterfaceModelHelper.Has(m_Context, InterfaceContext.CheckBitOffsetCompatibility);
            BoolBitSize = (uint)(is1BitBool ? 1 : 8);
            // Classic PLCs get no fixed remanence. Otherwise all areas are fixed when the block is
            // symbolic-access-only or the type kind is definition type data; the | joins both
            // conditions before the conditional operator chooses.
            FixedRemanence = IsClassicPLC == false ? (InsideSymbolicAccessBlock | (InsideTypeKind == TypeDataKind.DefinitionTypeData) ? ParameterArea.AreaAll : ParameterArea.AreaNone) : ParameterArea.AreaNone;
        }

        public MemberContextShadow(MemberContextShadow parentContext, ILine remanenceOwner)
            : base((MemberContext)parentContext, remanenceOwner)
        {
            // Copies the flags, state and related block from the parent and does not run InitData.
            m_Context = parentContext.m_Context;
            m_State = parentContext.m_State;
            m_RelatedBlock = parentContext.m_RelatedBlock;
        }

        public InterfaceContext InterfaceContext
        {
            get { return m_Context; }
        }

        public override bool InsideSymbolicAccessBlock => InterfaceModelHelper.Has(m_Context, InterfaceContext.SymbolicAccessOnly);
        public override bool InsideLibraryType => InterfaceModelHelper.Has(m_Context, InterfaceContext.InLibrary);
        public override bool GenerateOffsets1200V3 => InterfaceModelHelper.Has(m_Context, InterfaceContext.GenerateVersion12002);
        public override bool SupportsConstInTypeDefinition => InterfaceModelHelper.Has(m_State, InterfaceState.HasUnderlyingIdInOperand);

        public ICoreObject RelatedBlock => m_RelatedBlock;

        /// <summary>
        /// remanence dependency
        /// </summary>
        public void RefreshSymbolicAccess(IDeclaration decl)
        {
            // Only the flag changes here; BoolBitSize and FixedRemanence keep the values computed
            // at construction.
            if (decl.SymbolicAccessOnly)
            {
                m_Context |= InterfaceContext.SymbolicAccessOnly;
            }
            else
            {
                m_Context &= ~InterfaceContext.SymbolicAccessOnly;
            }
        }
    }
}
