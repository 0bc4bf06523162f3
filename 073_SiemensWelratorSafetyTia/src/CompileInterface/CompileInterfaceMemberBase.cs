using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Base for compile interface member composition using the DataMemberProvider as base.
    /// </summary>
    abstract class CompileInterfaceMemberBase : CompileInterfaceMemberComposition
    {
        #region Constant Fields
        private readonly IOfflineBlockBase m_Block;
        private readonly IUdt m_Udt;
        private readonly IUdt m_RelatedUdtFromTypeInterface;
        /// <summary>
        /// Array indices are only set for array member elements, and the property returns a clone
        /// so callers cannot change them.
        /// </summary>
        private readonly int[][] m_ArrayIndices;
        private readonly IOfflineBlockBase m_MultiInstanceBlock;
        private readonly bool m_HasMultiInstanceBlock;
        #endregion
        #region Construction
        /// <summary>
        /// Initializes a new instance of <see cref="CompileInterfaceMemberBase"/> class.
        /// </summary>
        /// <param name="dataMemberResolver">The DataMemberResolver instance to use.</param>
        /// <param name="parent">The parent compile interface member or null for root interface members.</param>
        /// <param name="name">The name of the data member.</param>
        /// <param name="typeData">The type data of the data member.</param>
        /// <param name="section">The section of the data member.</param>
        /// <param name="block">The block the data member belongs to or null for structured data members in UDTs.</param>
        /// <param name="udt">The udt the data members belongs to or null if the member is no udt member.</param>
        /// <param name="relatedUdtFromTypeInterface">The udt if the member is member of a udt type interface or null otherwise.</param>
        /// <param name="arrayIndices">The multi-dimensional indices of the data member if it is an array member. The array size of the single dimensions is retrieved by traversing the parent instead.</param>
        /// <param name="arrayName">The name of the complete array, or null if this member is not an array member.</param>
        /// <param name="dataMemberContext">The direction of the data member.</param>
        /// <param name="isMultiInstance">If true, define this compile interface member as a member of a multi-instance.</param>
        /// <param name="isReferenceOnlyMember">If true, the corresponding member in the Interface is a ReferenceOnlyMember</param>
        /// <param name="isRoot">If true, this member is a root node i.e. the section.</param>
        /// <param name="multiInstanceBlock">defining the multi-instance block for display purposes and navigation to from uses.</param>
        protected CompileInterfaceMemberBase(IDataMemberResolver dataMemberResolver, ICompileInterfaceMember parent, string name, ITypeData typeData, Section section, IOfflineBlockBase block,
                IUdt udt, IUdt relatedUdtFromTypeInterface, int[][] arrayIndices, string arrayName, DataMemberContext dataMemberContext, bool isMultiInstance, 
                IOfflineBlockBase multiInstanceBlock, bool isReferenceOnlyMember, bool isRoot) 
            : base(dataMemberResolver, parent)
        {
            Name = name;
            TypeData = typeData;
            Section = section;
            m_Block = block;
            m_Udt = udt;
            m_RelatedUdtFromTypeInterface = relatedUdtFromTypeInterface;
            m_ArrayIndices = arrayIndices;
            ArrayName = arrayName;
            DataMemberContext = dataMemberContext;
            IsRoot = isRoot;
            IsMultiInstance = isMultiInstance;
            IsReferenceOnlyMember = isReferenceOnlyMember;
            m_MultiInstanceBlock = multiInstanceBlock;
            // Cached so that TryGetMultiInstanceBlock does not recompute null checks.
            m_HasMultiInstanceBlock = m_MultiInstanceBlock != null;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CompileInterfaceMemberBase"/> class.
        /// </summary>
        /// <param name="dataMemberResolver">The DataMemberResolver instance to use.</param>
        /// <param name="parent">The parent compile interface member or null for root interface members.</param>
        /// <param name="block">The block the data member belongs to or null for structured data members in UDTs.</param>
        /// <param name="dataMember">The data member to create the compile interface member for.</param>
        protected CompileInterfaceMemberBase(IDataMemberResolver dataMemberResolver, ICompileInterfaceMember parent, IOfflineBlockBase block, IInterfaceMember dataMember) 
            : this(dataMemberResolver, parent, dataMember.Name, dataMember.TypeData, dataMember.Section, block, dataMember.IsUdt ? dataMember.Udt : null,
                dataMember.IsMemberOfUdtTypeInterface ? dataMember.RelatedUdtFromTypeInterface : null,
                dataMember.AreYouA(DataMemberContext.ArrayMemberElement) ? dataMember.ArrayIndices : null,
                dataMember.AreYouA(DataMemberContext.ArrayMemberElement) ? dataMember.ArrayName : null,
                dataMember.DataMemberContext, dataMember.IsMultiInstance, GetMultiInstanceBlockFrom(dataMember), dataMember.IsReferenceOnlyMember, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CompileInterfaceMemberBase"/> class.
        /// </summary>
        /// <param name="dataMemberResolver">The DataMemberResolver instance to use.</param>
        /// <param name="parent">The parent compile interface member or null for root interface members.</param>
        /// <param name="dataMember">The data member to create the compile interface member for. Has to belong to a block or udt.</param>
        protected CompileInterfaceMemberBase(IDataMemberResolver dataMemberResolver, ICompileInterfaceMember parent, IInterfaceMember dataMember) 
            : this(dataMemberResolver, parent, dataMember.HasBlock ? dataMember.Block : null, dataMember)
        { }
        #endregion

        #region Implements - IInterfaceMember

        /// <inheritdoc />
        public override bool IsReferenceOnlyMember { get; }

        /// <inheritdoc />
        public override Section Section { get; }

        /// <inheritdoc />
        public override bool IsUdt => m_Udt != null;

        /// <inheritdoc />
        public override IUdt RelatedUdtFromTypeInterface
        {
            get
            {
                // Throws rather than returning null, so callers must check
                // IsMemberOfUdtTypeInterface first or use TryGetUdtFromRelatedTypeInterface.
                if (!IsMemberOfUdtTypeInterface)
                {
                    throw new InvalidOperationException($"Call {nameof(IsMemberOfUdtTypeInterface)} before accessing it.");
                }
                return m_RelatedUdtFromTypeInterface;
            }
        }

        /// <inheritdoc />
        public override bool IsMemberOfUdtTypeInterface => m_RelatedUdtFromTypeInterface != null;

        /// <inheritdoc />
        public override bool TryGetUdtFromRelatedTypeInterface(out IUdt udt)
        {
            return (udt = m_RelatedUdtFromTypeInterface) != null;
        }

        /// <inheritdoc />
        public override bool IsMultiInstance { get; }

        /// <inheritdoc />
        public override bool TryGetMultiInstanceBlock(out IOfflineBlockBase multiInstanceBlock)
        {
            multiInstanceBlock = m_MultiInstanceBlock;
            return m_HasMultiInstanceBlock;
        }

        protected override bool TryGetBlock(out IOfflineBlockBase fBlock)
        {
            fBlock = m_Block;
            return fBlock != null;
        }

        /// <inheritdoc />
        public override IEnumerable<ICompileInterfaceMember> AllMembers => IsRoot 
            ? Children.SelectMany(z => z.AllMembers)
            : GetAllMembersOf<ICompileInterfaceMember>(this);
        #endregion

        #region Implements - ICompileInterfaceMember
        /// <inheritdoc />
        public override string Name { get; }

        /// <inheritdoc />
        public override string ArrayName { get; }

        /// <inheritdoc />
        public override ITypeData TypeData { get; }

        /// <inheritdoc />
        public override DataMemberContext DataMemberContext { get; }

        /// <inheritdoc />
        public override bool HasBlock => m_Block != null;

        /// <inheritdoc />
        public override IUdt Udt
        {
            get
            {
                if (!IsUdt)
                {
                    throw new InvalidOperationException("This compile interface member is no udt. Call is udt before.");
                    
                }
                return m_Udt;
            }
        }

        /// <inheritdoc />
        public override int[][] ArrayIndices => (int[][])m_ArrayIndices?.Clone();

        /// <inheritdoc />
        public override uint LocalPosition
        {
            get
            {
                // Roots are sections and have no position among siblings.
                if (IsRoot)
                {
                    throw new InvalidOperationException("Local position is not supported for root members.");
                }
                return base.LocalPosition;
            }
        }

        /// <summary>
        /// A root is never a reference type, whatever its type data says.
        /// </summary>
        protected override bool IsReferenceType => !IsRoot && base.IsReferenceType;
        #endregion

        #region implements - IEditableCompileInterfaceMember

        /// <summary>
        /// Gets a value indicating whether this instance is a root member.
        /// </summary>
        protected internal bool IsRoot { get; }

        protected void CheckChildMember(ICompileInterfaceMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }
            // Children of a root must have a null parent, and otherwise this member must be the
            // parent; the child must also belong to the same block, or to none.
            if (!object.Equals(member.Parent, IsRoot ? null : this) || !member.HasBlock.Equals(HasBlock) 
                                                            || (member.HasBlock && !member.Block.Equals(Block)))
            {
                throw new ArgumentOutOfRangeException(nameof(member));
            }
        }
        #endregion
    }
}
