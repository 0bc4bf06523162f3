namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
    using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.Common.BlockInterface;
    using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
    using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
    using Siemens.Welrator.Lang.IPI.BL.MemberStructureData;

    /// <summary>
    /// Member structure data on top of an <see cref="IpiMember"/> of an IPI interface (the member
    /// counterpart of <see cref="MemberStructureDataViewUsingIPIMember"/>). A wrapper is made per
    /// request; two wrappers of the same member are equal.
    /// </summary>
    internal sealed class MemberStructureDataUsingIPIMember : IMemberStructureData
    {
        private MemberStructureDataUsingIPIMember(IpiMember member, MsdViewElements viewElements)
        {
            Member = member ?? throw new ArgumentNullException(nameof(member));
            MsdViewElements = viewElements;
        }

        /// <summary>
        /// Create the member structure data of the member.
        /// </summary>
        public static MemberStructureDataUsingIPIMember Create(IpiMember member, MsdViewElements viewElements)
        {
            return new MemberStructureDataUsingIPIMember(member, viewElements);
        }

        /// <summary>The wrapped member.</summary>
        public IpiMember Member { get; }

        public MsdViewElements MsdViewElements { get; }

        public IMemberStructureDataBase Clone(MsdViewElements newElements)
        {
            // The clone shares the member; only the view elements differ.
            return Create(Member, newElements);
        }

        #region IMemberStructureDataBase

        public string Name => Member.Name;

        public string TypeName => Member.TypeData.TypeName;

        public IUnifiedTypeData TypeData => new TypeDataUsingIpiMember(Member.TypeData);

        public IDictionary<string, string> CommentsForSupportedCultures => Member.Comments;

        public string GetCultureSpecificComment(string culture) => Member.GetComment(culture);

        public IDictionary<string, string> SetCommentsOnlyDictionary => CommentsForSupportedCultures;

        /// <summary>The member holds no resources of its own, so it is never disposed.</summary>
        public bool IsDisposed => false;

        public IMemberStructureDataView UnifiedMemberView => MemberStructureDataViewUsingIPIMember.Create(Member.IpiMemberView, MsdViewElements);

        /// <summary>
        /// A new container on every read: the elements of an array, or the members of a structure.
        /// </summary>
        public IMemberStructureDataContainer Children
        {
            get
            {
                if (Member.Children is ArrayIpiMemberContainer)
                {
                    return new ArrayMemberStructureDataContainerUsingIPIMember(Member, MsdViewElements);
                }
                return new MemberStructureDataContainerUsingIPIMember(Member, MsdViewElements);
            }
        }

        public IStrongCommonObjectIdSupport CommonObjectIdInstanceSupport => CommonObjectIdInstance.Instance;

        /// <summary>The services are the member's own.</summary>
        public object GetService(Type serviceType) => Member.GetService(serviceType);

        #endregion

        #region IMemberStructureData

        public bool IsHmiVisible => Member.IsHmiVisible;

        public bool IsHmiAccessible => Member.IsHmiAccessible;

        public bool IsHmiReadonly => Member.IsHmiReadonly;

        /// <summary>An IPI interface has no members the user hid.</summary>
        public bool IsUserHidden => false;

        /// <summary>An IPI interface is read from its file; the user edits none of its members.</summary>
        public bool IsUserReadOnly => true;

        public bool IsPassedBySlot => false;

        public uint LocalId => Member.LocalId;

        public IEnumerable<uint> LocalIdPath => Member.LocalIdPath;

        public int BitSize => Member.CompleteBitsize;

        public int RelativeBitoffset => Member.RelativeBitoffset;

        /// <summary>The offset from the root: the relative offsets of the member and its parent members added up.</summary>
        public uint AbsoluteBitOffset
        {
            get
            {
                long offset = 0;
                for (IpiMember member = Member; member != null; member = member.Parent as IpiMember)
                {
                    offset += member.RelativeBitoffset;
                }
                return (uint)offset;
            }
        }

        public MSDMemberId MemberId => Member.IpiMemberID;

        public string QuotedNamePathWithRoot => Member.IpiMemberView.QuotedName + "." + Member.PathToRoot;

        public IEnumerable<string> NamePath => Member.GetNamePath();

        public bool AllocatesMemory => Member.CompleteBitsize > 0;

        public IPropertyContainer PropertyContainer => Member.GetService(typeof(IPropertyContainer)) as IPropertyContainer;

        /// <summary>The parent member, or the view for a member at the first level.</summary>
        public IMemberStructureDataBase UnifiedParent
        {
            get
            {
                if (Member.Parent is IpiMember parent)
                {
                    return Create(parent, MsdViewElements);
                }
                return UnifiedMemberView;
            }
        }

        public bool Valid => true;

        public BlockContextInfo Context => Member.IpiMemberView.CreateContextInfo();

        /// <summary>An IPI interface carries no start values.</summary>
        public string DisplayValue => null;

        public bool IsSection => false;

        public bool IsBase => Member.IsBase;

        public bool IsSetPoint => false;

        public string Section => null;

        public string Accessiblity => null;

        public string Remanence => null;

        public bool IsOverlayMember => false;

        public object OverlayOfMember => null;

        public bool IsFirstLevelMember => !(Member.Parent is IpiMember);

        public string AdditionalTypeInfo => null;

        public IDictionary<string, string> Constants => new Dictionary<string, string>();

        public IDictionary<string, string> UdaDictionary => new Dictionary<string, string>();

        #endregion

        public override bool Equals(object other)
        {
            // Equality is decided by the wrapped member alone; the view elements are ignored.
            return other is MemberStructureDataUsingIPIMember otherData && Member.Equals(otherData.Member);
        }

        public override int GetHashCode() => Member.GetHashCode();

        public override string ToString() => "IPIUnifiedMember: name=" + Member.Name;
    }
}
