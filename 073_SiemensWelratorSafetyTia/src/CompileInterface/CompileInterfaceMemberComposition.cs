/*
 * Abstract base for compile interface members: derived classes supply name, section, type data,
 * block, children and context, and this class builds parent navigation, multi-instance lookup,
 * reference-type detection and structural equality on top of them. Members link upward through
 * RealParent, but the public Parent hides a root CompileInterfaceMemberBase, so upward walks stop
 * below the root. Comments, errors and explicit IDB values are read from a data member that is
 * resolved anew through the IDataMemberResolver on every access. Equality and hashing combine
 * name, block and the whole parent chain, so two members match only if their ancestors match too.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Base class for the CompileInterface that provides the common core logic like logic around IsReferenceType and IsMultiInstanceReferenceOnly
    /// and IsUdt and SuppressChildren and the IEquatable logic.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal abstract class CompileInterfaceMemberComposition : MemberIterator, ICompileInterfaceMember
    {
        #region Caching

        /// <summary>
        /// Null until IsMultiInstanceReferenceOnly is first read, then kept for the object's
        /// lifetime; nothing in this class resets it.
        /// </summary>
        private bool? m_IsMultiInstanceReferenceOnly;
        #endregion

        public abstract bool IsReferenceOnlyMember { get; }
        public abstract IEnumerable<ICompileInterfaceMember> Children { get; }

        #region Properties Im TypeInterface

        public abstract Section Section { get; }
        public abstract bool IsUdt { get; }
        public abstract IUdt RelatedUdtFromTypeInterface { get; }
        public abstract bool IsMemberOfUdtTypeInterface { get; }
        public abstract bool TryGetUdtFromRelatedTypeInterface(out IUdt udt);

        public abstract bool IsMultiInstance { get; }

        public abstract bool TryGetMultiInstanceBlock(out IOfflineBlockBase multiInstanceBlock);

        public abstract ICompileInterfaceMember GetChildByNameOrDefault(string childName);

        public abstract ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index);
        #endregion Properties Im TypeInterface

        public abstract string Name { get; }
        public abstract string ArrayName { get; }
        public abstract ITypeData TypeData { get; }

        /// <summary>
        /// Backs the Block getter; derived classes return false when the member has no block.
        /// </summary>
        protected abstract bool TryGetBlock(out IOfflineBlockBase fBlock);

        #region Base Properties

        protected ICompileInterfaceMember RealParent { get; }

        protected IDataMemberResolver DataMemberResolver { get; }

        protected CompileInterfaceMemberComposition(IDataMemberResolver dataMemberResolver, ICompileInterfaceMember parent)
        {
            DataMemberResolver = dataMemberResolver;
            // Stored as given, even when it is a root; Parent and HasParent filter the root out,
            // while LocalPosition uses this raw value.
            RealParent = parent;
        }
        public abstract DataMemberContext DataMemberContext { get; }
        public abstract bool HasBlock { get; }
        public abstract IUdt Udt { get; }
        public abstract int[][] ArrayIndices { get; }

        protected bool SuppressChildren
        {
            get
            {
                // The checks short-circuit in this order, and HasBlock must come before
                // IsReferenceType because IsReferenceType may read Block, which throws when there
                // is no block.
                return IsUdt && 
                       Section == Section.TEMP && 
                       HasBlock && 
                       IsReferenceType;
            }
        }

        /// <summary>
        /// Each call resolves the data member again through DataMemberResolver, as do the comment
        /// and error members below.
        /// </summary>
        public bool TryGetExplizitIdbValue<T>(out T value) => DataMember.TryGetExplizitIdbValue(out value);
        #endregion Base Properties

        #region Properties

        public CoreTextAttribute Comments { get => DataMember.Comments; set => DataMember.Comments = value; }
        public bool HasComments => DataMember.HasComments;
        public bool TryGetComments(out CoreTextAttribute coreTextAttribute) => DataMember.TryGetComments(out coreTextAttribute);
        public bool HasErrors => DataMember.HasErrors;
        public bool ContainsError(FeedbackMessage feedbackMessage) => DataMember.ContainsError(feedbackMessage);

        /// <summary>
        /// Convenient when working with FOM.
        /// </summary>
        public DataMemberContext GetDataMemberContextAndTypeData(out ITypeData typeData)
        {
            typeData = TypeData;
            return DataMemberContext;
        }

        /// <summary>
        /// Elementary getter for Unit Tests.
        /// In the Member it does not make sense.
        /// </summary>
        public DataMemberContext GetDataMemberContextAndTypeData(Lazy<ITypeData> lazyParentTypeData, out ITypeData typeData)
        {
            // The lazy parent type data is ignored, so the result is the same as the one-argument
            // overload.
            return GetDataMemberContextAndTypeData(out typeData);
        }

        public virtual IOfflineBlockBase MultiInstanceBlock
        {
            get
            {
                IOfflineBlockBase res;
                // The try result is discarded, so the getter returns whatever out value the
                // derived class set, even on failure; HasMultiInstanceBlock reports success
                // separately.
                TryGetMultiInstanceBlock(out res);
                return res;
            }
        }

        public bool HasMultiInstanceBlock
        {
            get
            {
                IOfflineBlockBase res;
                return TryGetMultiInstanceBlock(out res);
            }
        }

        /// <summary>
        /// HasMultiInstanceBlock can be true, but the block is null. IsMultiInstanceReferenceOnly gives you the information if the block-mi multiinstance is valid.
        /// </summary>
        protected virtual bool IsReferenceType => (IsReferenceOnlyMember && Block is IFInstanceDataBlock) || IsMultiInstanceReferenceOnly;

        /// <summary>
        /// Collected through the GetAllMembersOf extension starting at this member;
        /// AllElementaryMembers then filters that same sequence.
        /// </summary>
        public virtual IEnumerable<ICompileInterfaceMember> AllMembers => this.GetAllMembersOf(this);
        public virtual IEnumerable<ICompileInterfaceMember> AllElementaryMembers => this.FilterPassElementaryMembers(AllMembers);
        public ICompileInterfaceMember GetChildByName(string childName)
        {
            ICompileInterfaceMember child = GetChildByNameOrDefault(childName);
            // Only a null result counts as not found; any non-null child from the lookup is
            // returned as is.
            if (child != null)
            {
                return child;
            }
            throw new InvalidOperationException("The collection does not contain exactly one element with name " + childName + ".");
        }

        public string FullName => this.GetFullName();
        /// <summary>
        /// Returns null both for a missing parent and for a parent that is a root member, so
        /// Parents and every ancestor search stop below the root.
        /// </summary>
        public ICompileInterfaceMember Parent => HasParent ? RealParent : null;
        public IOfflineBlockBase Block
        {
            get
            {
                // Callers without a prior HasBlock check get an InvalidOperationException here
                // rather than null.
                if (TryGetBlock(out var res))
                {
                    return res;
                }
                throw new InvalidOperationException("This compile interface member has no block. Call HasBlock before.");
            }
        }

        /// <summary>
        /// A root CompileInterfaceMemberBase parent does not count as a parent; any other non-null
        /// parent does.
        /// </summary>
        public bool HasParent => RealParent is CompileInterfaceMemberBase memberBase
            ? RealParent != null && !memberBase.IsRoot //Informationsflow happens in one direction. Avoid Loop.
            : RealParent != null;

        /// <summary>
        /// Searches the whole ancestor chain, not just the direct parent, for a member whose
        /// context includes MemberOfMultiInstance.
        /// </summary>
        public bool IsMemberOfMultiInstanceDeep => HasParentOfContext(DataMemberContext.MemberOfMultiInstance); 

        IEnumerable<IInterfaceMember> IInterfaceMember.Children => Children;
        IInterfaceMember IInterfaceMember.Parent => Parent;

        IEnumerable<IInterfaceMember> IInterfaceMember.Parents => Parents;

        protected IFDataMember DataMember => DataMemberResolver.ResolveDataMember(this);

        /// <summary>
        /// Counts siblings before the first one that equals this member; for the third child the
        /// result is 2. Because structural Equals is used, an earlier sibling equal to this one
        /// gives its position instead.
        /// </summary>
        public virtual uint LocalPosition => (uint) RealParent.Children.TakeWhile(t => !t.Equals(this)).Count();

        IInterfaceMember IInterfaceMember.MultiInstanceParent => MultiInstanceParent;

        public IEnumerable<ICompileInterfaceMember> Parents
        {
            get
            {
                // Lazily yields ancestors nearest first, following each ancestor's own Parent, so
                // the walk ends at the first null.
                ICompileInterfaceMember parent = Parent;
                while (parent != null)
                {
                    yield return parent;
                    parent = parent.Parent;
                }
            }
        }

        /// <summary>
        /// Multiinstance Temps, when copied, always link not to the Up-Scope copied MiParent.
        /// </summary>
        public ICompileInterfaceMember MultiInstanceParent
        {
            get
            {
                // Picks the nearest ancestor with the MemberOfMultiInstance context; callers
                // should use TryGetMultiInstanceParent when none may exist.
                if (!TryGetParentOfContext(DataMemberContext.MemberOfMultiInstance, out ICompileInterfaceMember res))
                {
                    throw new InvalidOperationException("No MultiInstanceParent. Ask HasMultiInstanceParent");
                }

                return res;
            }
        }

        #endregion Properties

        #region Methods

        private bool IsMultiInstanceReferenceOnly
        {
            get
            {
                if (!m_IsMultiInstanceReferenceOnly.HasValue)
                {
                    // True only if some ancestor is a multi-instance member and the unresolved
                    // interface member for this one is a reference-only member; the resolver is
                    // consulted only when the first part holds.
                    m_IsMultiInstanceReferenceOnly = IsMemberOfMultiInstanceDeep &&
                                                     DataMemberResolver.UnResolve<IInterfaceMember>(this).IsReferenceOnlyMember;
                }

                return m_IsMultiInstanceReferenceOnly.Value;
            }
        }

        /// <summary>
        /// Multiinstance Temps, when copied, always link not to the Up-Scope copied MiParent.
        /// </summary>
        public bool TryGetMultiInstanceParent(out ICompileInterfaceMember multiInstanceParent)
        {
            return TryGetParentOfContext(DataMemberContext.MemberOfMultiInstance, out multiInstanceParent);
        }

        public bool AreYouA(DataMemberContext expected)
        {
            // Flag test: every bit of expected must be set in this member's context. With context
            // A|B, expected A gives true and A|C gives false; an expected value with no bits set
            // matches any context.
            return (expected & DataMemberContext) == expected;
        }

        public bool AreYouAAndNotB(DataMemberContext a, DataMemberContext b)
        {
            return AreYouA(a) && AreYouNotA(b);
        }

        public bool AreYouNotA(DataMemberContext expected)
        {
            return !AreYouA(expected);
        }

        private bool TryGetParentOfContext(DataMemberContext context, out ICompileInterfaceMember member)
        {
            // FirstOrDefault over Parents returns the closest matching ancestor, not the
            // outermost.
            member = Parents.FirstOrDefault(x => x.AreYouA(context));
            return member != null;
        }

        private bool HasParentOfContext(DataMemberContext context)
        {
            return Parents.Any(x => x.AreYouA(context));
        }

        protected IEnumerable<Section> GetOrderedSections(IBlockInterface blockInterface)
        {
            // Keeps the order of InterfaceSectionOrder.Order and drops sections the block
            // interface does not have.
            return InterfaceSectionOrder.Order.Where(t => blockInterface.HasSection(t));
        }
        #endregion Methods

        #region IEquatable

        public bool Equals(ICompileInterfaceMember other)
        {
            // Same reference, or both sides being this instance, is equal without comparing
            // anything.
            if ((object)this != other)
            {
                // Cheap scalar checks run first; Block is compared only when HasBlock is true so
                // its throwing getter is never reached, and Parent.Equals recurses, so equality
                // walks the entire ancestor chain.
                if (other != null &&
                    Name.Equals(other.Name, StringComparison.Ordinal) &&
                    Section.Equals(other.Section) &&
                    HasBlock.Equals(other.HasBlock) &&
                    HasParent.Equals(other.HasParent) &&
                    CheckContextAnTypeData(this, other) &&
                    IsMultiInstance.Equals(other.IsMultiInstance) &&
                    (!HasBlock || ((IEquatable<IFObject>) Block).Equals(other.Block)) &&
                    this.SafeEquals(ArrayIndices, other.ArrayIndices) &&
                    (!HasParent || Parent.Equals(other.Parent)))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        private static bool CheckContextAnTypeData(ICompileInterfaceMember a, ICompileInterfaceMember b)
        {
            // Both members must agree on context and on type data, where type data is compared
            // field by field rather than by reference.
            if (a.GetDataMemberContextAndTypeData(out ITypeData typeDataA).Equals(b.GetDataMemberContextAndTypeData(out ITypeData typeDataB)) && SafeEquals(typeDataA, typeDataB))
            {
                return true;
            }
            return false;
        }

        private static bool SafeEquals(ITypeData a, ITypeData b)
        {
            // Two nulls or the same instance are equal; one null against a non-null is not.
            if (a != b)
            {
                // Type data counts as equal when bit size, kind, operand type, both halves of the
                // RId and display name all match.
                if (a != null && b != null &&
                    a.BitSize.Equals(b.BitSize) &&
                    a.Kind.Equals(b.Kind) &&
                    a.OperandType.Equals(b.OperandType) &&
                    a.RId.Low.Equals(b.RId.Low) &&
                    a.RId.High.Equals(b.RId.High) &&
                    a.DisplayName.Equals(b.DisplayName))
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        private bool SafeEquals(int[][] a, int[][] b)
        {
            if (a != b)
            {
                if (a != null && b != null && a.Length == b.Length)
                {
                    // Rows are compared pairwise by position with SequenceEqual; [[1,2],[3]]
                    // equals [[1,2],[3]] but not [[3],[1,2]].
                    return a.Select((x, i) => new {array = x, index = i}).All(x => x.array.SequenceEqual(b[x.index]));
                }
                return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            // A non-member object becomes null here, and Equals then returns false for it.
            ICompileInterfaceMember theOtherContainer = obj as ICompileInterfaceMember;
            return Equals(theOtherContainer);
        }

        public override int GetHashCode()
        {
            // A member without a visible parent uses 1 as the parent part; otherwise the parent's
            // hash is computed recursively up the chain.
            int parentHashCode = 1;
            ICompileInterfaceMember parent = Parent;
            if (parent != null)
            {
                parentHashCode = parent.GetHashCode();
            }

            // Uses only name, block and parent, which Equals also requires to match, so equal
            // members hash alike. With name hash h, no block and no parent, the result is h*137 +
            // 13 + 311341; overflow wraps in the default unchecked context.
            return Name.GetHashCode() * 137 + (HasBlock ? Block.GetHashCode() * 30011 : 13) + parentHashCode * 311341;
        }
        #endregion IEquatable

        /// <summary>
        /// Shortcut
        /// </summary>
        protected static IOfflineBlockBase GetMultiInstanceBlockFrom(IInterfaceMember member)
        {
            // Returns null when the member reports no multi-instance block, whatever its out value
            // was.
            return member.TryGetMultiInstanceBlock(out var inst) ? inst : null;
        }

        protected virtual string DebugString()
        {
            // Feeds the DebuggerDisplay attribute on the class, showing the compact type name,
            // name and context.
            var typeName = GetType().GetCompactName();
            return $"{typeName} DebugName={Name} Context={DataMemberContext}";
        }
    }
}
