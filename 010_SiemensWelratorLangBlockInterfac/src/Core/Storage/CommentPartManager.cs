#pragma warning disable 168

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    ///   Implements the <see cref="IAddOnDataContainer"/> interface for the management of comments of all kinds of members.
    /// </summary>
    /// <remarks>
    ///   This implementation does not provide any versioning of comments. In detail you get the current state
    ///   of them and not a version depending on date and time.
    ///   <para/>
    ///   The manager has the ability to inherit some comments from an external declaration, e.g. the comments of the
    ///   source block of an instance data block or of an external type.
    ///   <para/>
    ///   If a member requests comments that are not available within itself, it calls the method <see cref="GetDefaultComment"/>.
    ///   In this method it is checked, if inheritance of a comment is necessary and asked to the defined external type.
    ///   <para/>
    ///   Furthermore those comments that belong to an ArrayOfStruct and are requested by a member in it are inherited from
    ///   the first opened struct within this array.
    /// </remarks>
    internal sealed class CommentPartManager
        : IAddOnDataContainer<CommentRemappingData>
    {
        #region events

        private sealed class EventRegistration
            : IDisposable
        {
            #region c'tor and finalizer, operator == and !=...

            public EventRegistration(CommentPartManager manager, string path, CoreTextAttribute comment)
            {
                m_Manager = manager;
                Path = path;
                Comment = comment;
            }

            public void Dispose()
            {
                // A second Dispose does nothing, since the manager reference is cleared the first
                // time.
                if (m_Manager == null)
                    return;
                
                m_Manager.RemoveEventRegistration(this);

                m_Manager = null;
                Comment = null;
            }

            #endregion

            #region properties

            public CoreTextAttribute Comment { get; set; }

            public string Path { get; }

            #endregion

            #region data members

            private CommentPartManager m_Manager;

            #endregion
        }

        #endregion

        private IMemberDataView m_DataView;
        private IMemberStructuralView m_StructView;

        /// <summary>
        /// Used to cache all comments based on PEDictionary.
        /// <para/>
        /// This should prevent intensive lookup-search in a huge <see cref="ICommentsExpandoAttributeSet"/>.
        /// Each change is on both structures (interface comment part and this <see cref="PEDictionary{TKey,TValue}"/>)
        /// to have this commentes also available while serialization (if requested).
        /// </summary>
        private PEDictionary<string, CoreTextAttribute> m_Comments;
        private ICoreObject m_CommentCategory;
        private IGenericAttributeSet m_TextAttributeSet;

        private ICoreObject m_CommentPart;

        private PEDictionary<string, List<EventRegistration>> m_EventRegistrations;
        private bool m_UpdatingComment;
        private IDisposable m_NotificationId;
        private ICultureManagerReadEvents m_CultureManagerEvents;
        private bool m_ClientTriedToSubscribe;

        /// <summary>
        /// Storage for mappings of memberIDs for the comments stored inside
        /// the commentArray. Each member inheriting the array copies over the
        /// member ids belonging to the mapping, so the comment lookup shows the array
        /// comment.
        /// In addition to that it is guaranteed, that all comments which need to be copied
        /// down to child members are stored inside the commentArray. If the member shall get some
        /// individual information, relocation of the memberId has to happen.
        /// Example: comments for position(x,y) & velo(x,y) -> commentArray: Position(x,y), Velo(x,y)
        ///          positionArray(i,j).position(x,y) and positionArray(i,j).velo(x,y) have to be catered.
        ///          mappings of all comments in commentArray which belong to members of positionArray are stored.
        ///          After that all members copy the comments via its mapping.
        /// </summary>
        private readonly PEDictionary<string, string> m_MemberIDsMappingForAos = new PEDictionary<string, string>();

        #region c'tor and finalizer

        /// <summary>
        ///   Initializes a new instance of the <see cref="CommentPartManager"/> class.
        /// </summary>
        /// <param name="manager">
        ///   The <see cref="IStorageManager"/> instance this
        ///   <see cref="IAddOnDataContainer"/> is attached to.
        /// </param>
        public CommentPartManager(IStorageManager manager)
        {
            StorageManager = manager ?? throw new ArgumentNullException(nameof(manager));

            Declaration = manager.Declaration;
            CultureManager = CommentUtilities.GetCultureManager(Declaration.CoreObject.Context);
            m_ClientTriedToSubscribe = false;
        }

        #endregion

        #region IAddOnDataContainer Members

        public string Identifier { get; } = "comment";

        /// <summary>
        ///   Gets the declaration whose comments are managed.
        /// </summary>
        public IDeclaration Declaration { get; }

        /// <summary>
        /// Needs to be called whenever a member is about to be changed. That way the right comment is always serialized.<br/>
        /// For all types beside array of struct this method does nothing. <br/>
        /// For arraySTRUCT it copies all comments in the array to its child members if the array is of dynamic bounds.
        /// If not dynamic, only comments on first struct are written forth and back. <br/>
        /// </summary>
        /// <param name="memberWithChangedType"></param>
        /// <param name="oldTypeData"> </param>
        public void AdaptCommentsOfArrayElements(IMember memberWithChangedType, ITypeData oldTypeData)
        {
            // Comments need adapting only when the member was or becomes an array.
            if(!oldTypeData.IsArray && !memberWithChangedType.TypeData.IsArray)
                return;

            // The mappings are cleared first so the member lookups below use a fresh mapping.
            m_MemberIDsMappingForAos.Clear();

            if(CommentsAttributeSet == null)
                return;

            // Full views are built here in place of the cached commentary-only views, so every
            // member of the new type can be found.
            MemberAccess.MemberDataView dataView = Utilities.CreateDataView(Declaration, ViewElements.All);
            IMemberStructuralView structView = Declaration.CreateStructuralView(ViewElements.All);
            MemberID parentId = memberWithChangedType.MemberID;
            foreach (string idPath in CommentsAttributeSet.Names)
            {
                MemberID storedCommentMemberId = new MemberID(idPath);
                // Only comments stored below the changed member are adapted; the member's own
                // comment stays as it is.
                if (storedCommentMemberId == parentId || !storedCommentMemberId.StartsWithIdPath(parentId))
                    continue;

                AdaptCommentOfArrayMember(memberWithChangedType, storedCommentMemberId, dataView, structView, oldTypeData);
            }
        }

        public Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberID FindMatchingMemberInFirstStructOfAoS(IMember member)
        {
            IMemberStructureData msdWrapper = MemberStructureDataFactory.Instance.Wrap(member, MsdViewElements.Declaration);
            if (msdWrapper == null)
                return MemberID.Empty;

            MSDMemberId memberID =
                MemberStructureData.Utilities.FindMatchingMemberInFirstStructOfAoS(msdWrapper, m_MemberIDsMappingForAos);
            return new MemberID(memberID.IdPath, memberID.Indices);
        }

        /// <summary>
        /// Browsing property support
        /// </summary>
        /// <returns></returns>
        public IBrowsable GetTextBrowsable(IMember member, bool includeInheritedComments)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            MemberID memberId = CalculateMemberIdForAoSMember(member);
            string path = ConvertToPath(memberId);
            IBrowsable browsable = TryGetCtaBrowsable(path);
            if (browsable != null || !includeInheritedComments)
                return browsable;

            return TryGetDerivedCommentBrowsable(member, member.MemberID);
        }

        /// <summary>
        /// Tries to find a browsable within a derived type, walking the member hierarchy upwards.
        /// </summary>
        /// <param name="member">Current member.</param>
        /// <param name="origMemberId">
        ///    Member id of the original member for which the comment is queried.
        ///    It is used to, from a containing derived member, determine which part of the member id
        ///    further needs to be examined.
        /// </param>
        /// <returns>The browsable of a comment or null if no comment exists.</returns>
        private IBrowsable TryGetDerivedCommentBrowsable(IMember member, MemberID origMemberId)
        {
            // Members inside a member view have no external type to inherit from.
            IMemberContainer containingMember = member.InsideExternalMember;
            if (containingMember == null || containingMember is IMemberView)
                return null;

            // The outermost external container is tried first, so its comment wins over those of
            // inner external types.
            IBrowsable browsable = TryGetDerivedCommentBrowsable((IMember)containingMember, origMemberId);
            if(browsable != null)
                return browsable;

            ITypeDataPrivate typeDataPrivate = (ITypeDataPrivate)(containingMember.TypeData);
            IDeclaration externalDeclaration = typeDataPrivate.GetExternalDeclaration();
            if (externalDeclaration == null)
                return null;

            MemberID relativeMemberId;
            // The child id must lie below the containing member; otherwise the member tree and the
            // ids disagree and the query fails.
            if(!MemberIdUtilities.GetRelativeMemberIDTo(origMemberId, containingMember.MemberID, out relativeMemberId))
                throw new InvalidOperationException($"Decl: {Declaration} - mismatch between parent MID {containingMember.MemberID} and child MID {origMemberId}");

            MemberAccess.Member foundMember = Utilities.CreateDataView(externalDeclaration, ViewElements.All).FindPrivate(relativeMemberId);
            if (foundMember != null)
                return externalDeclaration.CommentManager.GetTextBrowsable(foundMember, true);

            return null;
        }


        /// <summary>
        /// Returns the adjusted MemberID for an AosMember which is listed somewhere lower in the AoS hierarchy.
        /// Adjusts it to the MemberID of the first AoS hierarchy instance.
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public MemberID GetAdjustedMemberIdForAosMember(IMember member)
        {
            return CalculateMemberIdForAoSMember(member);
        }

        /// <summary>
        ///   Returns the comment of the specified <see cref="IMember"/>, and if it not exists, all comments of the type and
        ///   there of AosMembers are retrieved.
        /// </summary>
        /// <remarks>
        ///   So it is necessary to provide inheritance of comments in AosStructures. In the
        ///   comment attribute set every AosMember in an AosStructure has the same name, the only difference
        ///   is the <see cref="MemberID"/>. So for access the related comment of a member is necessary to adjust the
        ///   format of its <see cref="MemberID"/> to the AosMembers first structure level.
        /// </remarks>
        private CoreTextAttribute GetDefaultCommentInArray(IMember member, CultureInfo ci = null)
        {
            IMemberContainer parent = member.Parent;
            bool parentTypeIsArray = parent.TypeData.IsArray;

            // A direct element of an array uses the array's own comment; without one it falls back
            // to the block comment of its external type.
            if(parentTypeIsArray && member.MemberID.Depth == 1)
            {
                CoreTextAttribute commentOnFirstElement = InternalGetComment(ConvertToPath(parent.MemberID), ci);
                return commentOnFirstElement ?? GetBlockCommentAsDefault(member);
            }

            // Nested members of an array outside an array of struct inherit the comment of their
            // parent array.
            if (parentTypeIsArray && !member.InsideArrayOfStruct())
                return GetDefaultCommentFromArrayRoot(member, false, ci);

            if (member.InsideArrayOfStruct())
                return GetCommentInAos(member, ci);

            return null;
        }

        private CoreTextAttribute GetCommentInAos(IMember member, CultureInfo ci)
        {
            // Structural-view members are already in first-struct form; others are mapped through
            // the AoS id mappings.
            MemberID memberIdInFirstStruct = member.MemberView is IMemberStructuralView ? member.MemberID : FindMatchingMemberInFirstStructOfAoS(member);

            // A member already in the first struct inherits from its parent array by index-free
            // id, or has no default when the parent is not an array.
            if (memberIdInFirstStruct == member.MemberID)         // is already in first struct?
                return member.Parent.TypeData.IsArray ? GetDefaultCommentFromArrayRoot(member, true, ci) : null;       // Default needed for inheritance of comments inside AOS: GetCommentFromArrayRoot uses parent member of x(i), so AOS member is available

            if (memberIdInFirstStruct.IsEmpty())
                return null;

            IMember memberInFirstStruct = member.MemberView.Find(memberIdInFirstStruct);
            // The lookup is skipped when it finds the same member, which would only recurse into
            // this method again.
            if(memberInFirstStruct != null && !member.MemberID.Equals(memberInFirstStruct.MemberID))   // structural part in decl view available?
                return GetComments(memberInFirstStruct, CommentSource.Declaration, ci) ?? GetDefaultCommentInArray(memberInFirstStruct, ci);
            
            return null;
        }

        private CoreTextAttribute GetDefaultCommentFromArrayRoot(IMember member, bool onlyIdPath = false, CultureInfo currentCultureInfo = null)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            MemberID memberId = onlyIdPath ? member.Parent.MemberID.OnlyIdPath() : member.Parent.MemberID;
            return InternalGetComment(ConvertToPath(memberId), currentCultureInfo);
        }

        #region GetDefaultComment() stuff

        /// <summary>
        /// In block comments are only filled in block comment boxes. Normal members are filled in interface comment boxes.
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        private static CoreTextAttribute GetBlockCommentAsDefault(IMember member)
        {
            ICoreObject externalBlock = member.TypeData.GetExternalType();
            return GetBlockComment(externalBlock);
        }

        public static CoreTextAttribute GetBlockComment(ICoreObject externalBlock)
        {
            if (!externalBlock.IsValidObject())
            {
                return null;
            }
            
            var blockCommentAttributes = externalBlock.GetAttributeSet<IGeneralBlockSourceData>();
            return blockCommentAttributes.Comment?.ReadText();
        }

        #endregion

        #endregion


        #region ICommentManager Members

        /// <summary>
        ///   Returns the <see cref="ICoreObject"/> holding the comments for <see cref="IMember"/>s.
        /// </summary>
        public ICoreObject CommentPart
        {
            // Resolved lazily and cached; CreateCommentsPart and undo replace or clear it.
            get { return m_CommentPart ?? (m_CommentPart = GetCommentPart(Declaration)); }
        }

        private IGenericAttributeSet CommentsAttributeSet
        {
            get
            {
                // The attribute set is read once from a valid part; CreateCommentsPart and undo
                // reset it.
                if (m_TextAttributeSet == null && ModelHelper.IsValidObject(CommentPart))
                    m_TextAttributeSet = (IGenericAttributeSet)CommentPart.GetAttributeSet(typeof(ICommentsExpandoAttributeSet));

                return m_TextAttributeSet;
            }
        }

        /// <summary>
        ///   Gets the <see cref="IStorageManager"/> that manages this <see cref="ICommentManager"/>.
        /// </summary>
        public IStorageManager StorageManager { get; }

        /// <remarks>
        ///   Returns the <see cref="CultureInfo"/> that user currently focused to use for text input.
        /// </remarks>
        public CultureInfo GlobalEditingCulture
        {
            get { return CultureManager.EditingCulture; }
        }

        public bool HasData => DataCount != 0;

        public IDictionary<string, CommentRemappingData> Data
        {
            get
            {
                PEDictionary<string, CommentRemappingData> comments = new PEDictionary<string, CommentRemappingData>();
                var mlcMapper = GetMlcMapper();
                foreach (KeyValuePair<string, CoreTextAttribute> item in GetComments())
                {
                    string mlcId = mlcMapper.GetMlcId(item.Key, MlcContextType.InterfaceComment);
                    var info = new CommentRemappingData(item.Value, mlcId);
                    comments.Add(item.Key, info);
                }

                return comments;
            }
        }

        IMlcMapper GetMlcMapper()
        {
            IMlcEnvironmentFactory mlcEnvironmentFactory = Declaration.WorkingContext.DlcResolver.Get<IMlcEnvironmentFactory>();
            IMlcMapper mlcMapper = mlcEnvironmentFactory.GetMlcMapper(Declaration.WorkingContext, Declaration.CoreObject);
            return mlcMapper;
        }

        public IEnumerable<string> Paths => Data.Keys;

        /// <summary>
        /// Before the cache is built, the count comes from the attribute set; without either it is
        /// zero.
        /// </summary>
        public int DataCount => m_Comments?.Count ?? CommentsAttributeSet?.AttributeCount ?? 0;

        public ICultureManager CultureManager { get; }

        /// <inheritdoc cref="ICommentManager.GetComments(IMember, CommentSource, CultureInfo, bool)"/>
        public CoreTextAttribute GetComments(IMember member, CommentSource source, CultureInfo currentCultureInfo = null, bool createIfNotExists = false)
        {
            CoreTextAttribute comment = null;
            if (source.HasFlag(CommentSource.Declaration))
                comment = GetComment(member, currentCultureInfo);

            if (comment == null)
            {
                // createIfNotExists takes precedence; a new empty comment is created and no
                // inherited comment is looked up.
                if (createIfNotExists)
                    comment = CreateCoreTextAttributeFor(member);
                else if (source.HasFlag(CommentSource.External))
                    comment = GetDefaultComment(member, currentCultureInfo);
            }

            return comment;
        }

        /// <summary>
        ///   Returns the existing comment of the given <see cref="IMember"/> or creates and stores a new, empty one.
        /// </summary>
        /// <param name="member">
        ///   The <see cref="IMember"/> to get or create the comment for.
        /// </param>
        public CoreTextAttribute CreateCoreTextAttributeFor(IMember member)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            // An existing comment is returned so a member never gets two stored attributes.
            CoreTextAttribute comment = GetComment(member);
            if (comment != null)
                return comment;

            CreateCommentsPart();
            ICoreObject commentCategory = GetOrCreateCommentCategory();
            comment = CoreTextAttribute.CreateInstance(commentCategory);
            string path = ConvertToPath(CalculateMemberIdForAoSMember(member));
            CommentsAttributeSet.SetAttribute(path, comment);
            // Both the attribute set and the cache get the new comment; CreateCommentsPart ensures
            // the attribute set exists, and GetComment above has built the cache.
            m_Comments[path] = comment;
            return comment;
        }

        private IMemberDataView DataView
        {
            get
            {
                if (m_DataView == null)
                {
                    m_DataView = Utilities.CreateDataView(Declaration, ViewElements.Commentary);
                    m_DataView.DisableVersioningChecks = false;
                }

                return m_DataView;
            }
        }

        private IMemberStructuralView StructView
        {
            get
            {
                if (m_StructView == null)
                {
                    m_StructView = Declaration.CreateStructuralView(ViewElements.Commentary);
                    m_StructView.DisableVersioningChecks = false;
                }

                return m_StructView;
            }
        }

        /// <summary>
        ///   Returns the comment for a given <see cref="IMember"/> from all comments in this
        ///   declaration which belongs to the requested culture.
        /// </summary>
        /// <param name="member">
        ///   The <see cref="IMember"/> to get the comment for.
        /// </param>
        /// <param name="ci">
        ///   Culture for querying comment for specific language. If null, the comment is returned
        ///   regardless of the cultures it contains.
        /// </param>
        /// <param name="calculateMemberIdForAoSMember">
        ///   True -> when AosMember shall be queried, it needs adjustment of MemberID
        ///   False -> when AosMemberId has already been adjusted outside of this method
        /// </param>
        /// <returns>
        ///   A <see cref="CoreTextAttribute"/> if comments exist for the culture or <see langword="null"/>.
        /// </returns>
        public CoreTextAttribute GetComment(IMember member, CultureInfo ci = null, bool calculateMemberIdForAoSMember = true)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            MemberID memberId = member.MemberID;
            if (calculateMemberIdForAoSMember)
                memberId = CalculateMemberIdForAoSMember(member);

            return InternalGetComment(ConvertToPath(memberId), ci);
        }

        /// <summary>
        /// In case this type has an external type, and the type itself does not have comments
        /// (only the external ones have) this method returns the comments of the external type.
        /// I.e. in this case, show the comments of the external type rather than nothing.
        /// </summary>
        /// <param name="member"></param>
        /// <param name="ci">Culture for querying comment for specific language.</param>
        /// <returns></returns>
        public CoreTextAttribute GetDefaultComment(IMember member, CultureInfo ci = null)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            // Instance DB members inherit by the same member id from the source block.
            if (Declaration.IsInstanceDB)
                return GetCommentFromExternalBlock(Declaration.SourceBlockOfIDB, member.MemberID, ci);

            if (member.InsideExternalType())
            {
                ICoreObject externalBlock;
                // For members of an external type only the part of the id below the outermost
                // external member is looked up in that type's declaration.
                MemberID relativeChildIdInFirstExternal = GetRelativeMemberIdInFirstExternalType(member, out externalBlock);
                return GetCommentFromExternalBlock(externalBlock, relativeChildIdInFirstExternal, ci);
            }

            CoreTextAttribute tryGetDefaultComment = GetDefaultCommentInArray(member, ci);
            return tryGetDefaultComment ?? GetBlockCommentAsDefault(member);
        }

        public string GetDocumentComment(IMember member)
        {
            IDocumentCommentProvider commentHandler = new DocumentCommentProvider();
            return commentHandler.GetDocumentComment(member);
        }

        /// <summary>
        /// Returns the adjusted memberID in an AoS hierarchy.
        /// If the memberId is a top level member or is not yet inside aos hierarch (pos(i).x.y) 
        /// -> return original memberId.
        /// If the memberId is already inside the first AoS hierarchy instance ( x.y ) 
        /// -> return original memberId.
        /// If the memberId is only available deeper instance nested in AoS hierarchy instance ( x(i).y )
        /// -> return the memberId of the first AoS hierarchy instance ( x.y )
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        private MemberID CalculateMemberIdForAoSMember(IMember member)
        {
            MemberID memberId = member.MemberID;
            // Members of the structural view and members inheriting from an external type or
            // instance DB keep their own id unchanged.
            if (member.MemberView is IMemberStructuralView)
                return memberId;
            if (IsInherited(member))
                return memberId;

            if (member.InsideArrayOfStruct())
            {
                // Only an element of the first struct of an array of struct with no index on its
                // last level is mapped to its index-free id, where the shared comment of all
                // elements is stored.
                if (member.MemberID.LastIndexNoClone == null && TypeDataUtilities.IsPlainStruct(member.Parent.TypeData) && IsCurrentMemberPartOfFirstStructOfAos(member))               // We have to handle here the following cases: interface definition has an array of struct. We can't adjust the comments for an individual struct elem because it is not part of the decl view at the moment.
                    memberId = memberId.OnlyIdPath();                  // only the id is important, no indices
            }

            return memberId;
        }

        private bool IsInherited(IMember member)
        {
            return Declaration.IsInstanceDB || member.InsideExternalType();
        }

        /// <summary>
        /// A structural-view member always counts as part of the first struct.
        /// </summary>
        private bool IsCurrentMemberPartOfFirstStructOfAos(IMember member)
        {
            if(member.MemberView is IMemberStructuralView)
                return true;

            MemberID memberIdInFirstStruct = FindMatchingMemberInFirstStructOfAoS(member);
            return memberIdInFirstStruct == member.MemberID;
        }

        public void SetComment(IMember member, CoreTextAttribute comment)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            MemberID memberId = CalculateMemberIdForAoSMember(member);
            SetComment(memberId, comment);
            // Translation ids are updated only while MLC deployment is enabled, with the text of
            // the global editing culture.
            if(FeatureCICD.IsFeatureEnabled(SubFeatureCICD.MlcDeployment))
            {
                CultureInfo ci = Declaration.CommentManager.GlobalEditingCulture;
                string value = comment?[ci];
                SetMlcId(member.MemberID.ToString(), value);
            }
        }

        /// <summary>
        ///   Associate an existing <see cref="CoreTextAttribute"/> with a member. If the CoreTextAttribute
        ///   does not have a category, the comment category is used as category.
        ///   <para />
        ///   After this function, all other comments which where bound to this member are deleted.
        /// </summary>
        /// <param name="memberId">
        ///   The <see cref="MemberID"/> to associate the <see cref="CoreTextAttribute"/> with.
        /// </param>
        /// <param name="comment">
        ///   The <see cref="CoreTextAttribute"/> to associate with <see cref="IMember"/>
        /// </param>
        public void SetComment(MemberID memberId, CoreTextAttribute comment)
        {
            CreateCommentsPart();
            // A subscription requested before the comment part existed is made up here, once the
            // part exists.
            if (m_ClientTriedToSubscribe)
                SubscribeForAttributeChanged(m_CommentPart);

            // A comment without a category gets the shared comment category when one exists for
            // this declaration.
            if (comment != null && comment.GetCategory(m_CommentPart) == null)
            {
                ICoreObject commentCategory = GetOrCreateCommentCategory();
                if (commentCategory != null)
                    comment.UseCategory(commentCategory);
            }

            InternalSetComment(ConvertToPath(memberId), comment);
        }

        /// <summary>
        ///   Set a new string as comment.
        /// </summary>
        /// <param name="member">
        ///   The <see cref="IMember"/> to associate with a new comment.
        /// </param>
        /// <param name="comment">
        ///   The <see cref="String"/> to be used as comment.
        /// </param>
        /// <param name="ci">
        ///   The <see cref="CultureInfo"/> for which the comment should be valid.
        /// </param>
        public CoreTextAttribute SetComment(IMember member, string comment, CultureInfo ci = null, bool calculateMemberIdForAoSMember = true)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            MemberID memberId = calculateMemberIdForAoSMember ? CalculateMemberIdForAoSMember(member) : member.MemberID;
            var cta = SetComment(memberId, comment, ci);
            SetMlcId(member.MemberID.ToString(), comment);
            return cta;
        }

        void SetMlcId(string id, string value, bool generate = true)
        {
            IMlcMapper mlcMapper = GetMlcMapper();
            if (generate)
            {
                mlcMapper.Create(id, MlcContextType.InterfaceComment);
                return;
            }

            mlcMapper.Update(id, value, MlcContextType.InterfaceComment);
        }

        void RemoveMlcId(string id)
        {
            IMlcMapper mlcMapper = GetMlcMapper();
            mlcMapper.Delete(id, MlcContextType.InterfaceComment);
        }

        /// <summary>
        ///   See <see cref="ICommentManager.SetComment(IMember,String,System.Globalization.CultureInfo)"/> for
        ///   more details.
        /// </summary>
        /// <param name="memberId">
        ///   The <see cref="MemberID"/> to associate with a new comment.
        /// </param>
        public CoreTextAttribute SetComment(MemberID memberId, string comment, CultureInfo ci = null)
        {
            CreateCommentsPart();
            // Setting a comment clears any comment error on that member.
            Declaration.SetError(memberId, MemberProperty.Comment, null);

            if (m_ClientTriedToSubscribe)
                SubscribeForAttributeChanged(m_CommentPart);

            // Without a culture the current editing culture is used.
            return InternalSetComment(ConvertToPath(memberId), comment, ci ?? CultureManager.EditingCulture);
        }

        /// <summary>
        ///   If an <see cref="IMember"/> has array type and its type has been changed, possible comments for the child members
        ///   need to be updated and so the <see cref="ITypeDataEntity"/> of any path stored are replaced by the new one.
        /// </summary>
        /// <param name="parent"></param>
        private void AdaptCommentOfArrayMember(IMember parent, MemberID storedCommentMemberId, IMemberDataView dataView, IMemberStructuralView structView, ITypeData oldTypeData)
        {
            // Under dynamic new bounds no element can be kept apart: a comment stored with indices
            // is copied to the first element of the new array and its indexed entry is dropped.
            if(storedCommentMemberId.LastIndexNoClone != null && TypeDataUtilities.ContainsDynamicDimensions(parent.TypeData.ArrayDimensions))
            {
                CopyCommentToNewFirstArrayElement(parent, storedCommentMemberId);
                RemoveCommentOfNonExistingMember(storedCommentMemberId);
                return;
            }

            // When the old bounds were dynamic, only a comment on the first element, where every
            // index equals the old lower bound, is kept; all other indexed comments are dropped.
            if(storedCommentMemberId.LastIndexNoClone != null && TypeDataUtilities.ContainsDynamicDimensions(oldTypeData.ArrayDimensions))
            {
                // get start indices of array dims in storedCommentId
                int index = 0;
                int[] lowerBoundArray = new int[oldTypeData.ArrayDimensions.Length];
                foreach(IDimension dim in oldTypeData.ArrayDimensions)
                    lowerBoundArray[index++] = dim.LowerBound;

                index = 0;

                bool commentIdPointsToFirstElement = true;
                // Example: old bounds [1..n, 0..m] give lower bounds (1, 0); a comment stored at
                // (1, 0) is copied, one at (2, 0) is only removed.
                foreach(int indicesOfStoredCommentId in storedCommentMemberId.LastIndexNoClone)      // prove, that the comment was inside the first element (indexwise) of the (old) array
                    if(indicesOfStoredCommentId != lowerBoundArray[index++])
                    {
                        commentIdPointsToFirstElement = false;
                        break;
                    }

                if(commentIdPointsToFirstElement)
                    CopyCommentToNewFirstArrayElement(parent, storedCommentMemberId);

                RemoveCommentOfNonExistingMember(storedCommentMemberId);
                return;
            }

            // check if member still exists  & move comment to matching member in first struct of the AOS
            IMember foundMember = FindMemberForStoredMemberId(storedCommentMemberId, dataView, structView);
            // A stored comment whose member no longer exists in either view is removed, so no
            // orphan entries remain after the type change.
            if(foundMember == null)
            {
                RemoveCommentOfNonExistingMember(storedCommentMemberId);
                return;
            }

            // memberId was already part of the first struct
            if(storedCommentMemberId.LastIndexNoClone != null)
                return;

            // Only members of a plain struct that do not inherit from an external type or instance
            // DB have their comment moved to the index-free path of the first struct.
            if(TypeDataUtilities.IsPlainStruct(parent.TypeData) && storedCommentMemberId.HasIndices && !IsInherited(foundMember))
                SetCommentInFirstStructOfAoS(foundMember, storedCommentMemberId);
        }

        private void CopyCommentToNewFirstArrayElement(IMember parentArray, MemberID commentMemberId)
        {
            var memberInFirstArrayElem = parentArray.First();
            var matchingComments = GetCommentsByMatchingIdPath(commentMemberId.OnlyIdPath());

            foreach(var comment in matchingComments)
            {
                // Only the exact stored key is copied; other entries sharing the same id path but
                // with other indices are skipped.
                if(comment.Key == commentMemberId.ToString())
                    SetComment(memberInFirstArrayElem, comment.Value);
            }
        }

        private IMember FindMemberForStoredMemberId(MemberID commentMemberId, IMemberDataView dataView, IMemberStructuralView structView)
        {
            IMember foundMember = dataView.Find(commentMemberId);        // foundMember == existing member if id has no indices
            // An indexed id that resolves only to a partial array access does not name a stored
            // element, so null is returned and the caller removes the comment.
            if(foundMember != null && commentMemberId.HasIndices && foundMember.IsPartialArrayAccess())        // if memberId has indices, the found member has to have them also - otherwise comment would be removed
                return null;
            // Members inside an array of struct exist only in the structural view; an index-free
            // id is searched there and accepted only if it lies inside such an array.
            if(foundMember == null && !commentMemberId.HasIndices)      // foundMember == null & id has no index -> could not be found in interface as array elem -> maybe is part of an AOS in interface
            {
                foundMember = structView.Find(commentMemberId);      // try again in structural view to recognize AOS members, not existing in DataView
                if(foundMember != null && foundMember.InsideArrayOfStruct())
                    return foundMember;
                else
                    return null;
            }

            return foundMember;
        }

        private void SetCommentInFirstStructOfAoS(IMember foundMember, MemberID commentMemberId)
        {
            // set new comment and remove old one in comment store - members in first struct always have the structural view
            if (foundMember.MemberView is IMemberStructuralView || commentMemberId == FindMatchingMemberInFirstStructOfAoS(foundMember)) // no member after Aos handling
            {
                SetNewCommentForMemberInFirstStruct(commentMemberId.OnlyIdPath(), commentMemberId);      // existing member in a struct of an AOS-> only saving first instance of struct within every AOS
                RemoveCommentOfNonExistingMember(commentMemberId);
            }
        }

        private void SetNewCommentForMemberInFirstStruct(MemberID memberIdInStructView, MemberID oldMemberId)
        {
            string newKeyName = memberIdInStructView.ToString();
            CoreTextAttribute cta;

            // Without a built cache the value is read from the attribute set; otherwise the cache
            // is read and updated. A null value writes an empty entry under the new key.
            if(m_Comments == null)
                cta = (CoreTextAttribute)CommentsAttributeSet?.GetAttribute(oldMemberId.ToString());
            else
            {
                m_Comments.TryGetValue(oldMemberId.ToString(), out cta);
                m_Comments[newKeyName] = cta;       // empty id value if job is done with cta == null
            }

            CommentsAttributeSet?.SetAttribute(newKeyName, cta);
        }

        private void RemoveCommentOfNonExistingMember(MemberID commentMemberId)
        {
            string keyName = commentMemberId.ToString();
            CommentsAttributeSet?.SetAttribute(keyName, null);
            m_Comments?.Remove(keyName);
        }

        public IMember FindMemberByPath(string path)
        {
            return FindMemberForStoredMemberId(new MemberID(path), DataView, StructView);
        }

        #endregion

        #region IMemberAddOnDataContainer Members

        public IMember Lookup(AccessPath accessPath)
        {
            AccessResult result = DataView.Lookup(accessPath);
            return result.State == AccessLookupResult.Found ? result.Member : Utilities.Lookup(StructView, accessPath);
        }

        public bool IsValidMember(IMember member)
        {
            // since we are not versioned, everything is valid
            return true;
        }

        #endregion
        #region IAddOnDataContainer Members

        public void RemovePath(string path)
        {
            InternalSetComment(path, null);
        }

        void IAddOnDataContainer.ReplaceMemberID(IMember m, string oldPath, string newPath)
        {
            ReplaceMemberId(oldPath, newPath);
        }

        void IAddOnDataContainer.ReplaceMemberIDWithIndices(IMember m, string oldPath, string newPath)
        {
            MemberID oldId = new MemberID(oldPath);
            MemberID newId = new MemberID(newPath);
            // The new id path is combined with the indices of the old path. Example: old a:b with
            // index (3) and new path c:d give c:d with index (3).
            string newValue = new MemberID(newId.IdPathArray, oldId.IndicesNoClone).ToString();
            ReplaceMemberId(oldPath, newValue);
        }

        public string GetStartingPathWithoutIndices(string path)
        {
            return AddOnDataSupport.GetStartingPathWithoutIndices(path);
        }

        #endregion

        #region IAddOnDataContainer<CommentRemappingData> Members

        public IRemappingDataContainer CreateRemappingContainer()
        {
            return new RemappingDataContainer<CommentRemappingData>(this);
        }

        public IAddOnDataContainer<CommentRemappingData> GetCurrentContainer()
        {
            return StorageManager.CommentPartManager;
        }

        public IDisposable DisableEventing()
        {
            return OnDispose.DoNothing();
        }

        public void SetData(IMember member, CommentRemappingData data)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            InternalSetComment(member.MemberID.ToString(), data.Comment, data.MlcId);
        }

        #endregion

        #region private methods

        /// <summary>
        /// The old path is cleared before the new one is written, so the translation id of the old
        /// path is deleted; when both paths are equal the comment ends up stored again.
        /// </summary>
        private void ReplaceMemberId(string oldPath, string newPath)
        {
            CoreTextAttribute cta = InternalGetComment(oldPath);
            InternalSetComment(oldPath, null);
            InternalSetComment(newPath, cta);
        }

        private CoreTextAttribute InternalGetComment(string path, CultureInfo ci = null)
        {
            // Lookups always go through the cache, which is filled from the attribute set on first
            // use.
            PEDictionary<string, CoreTextAttribute> comments = GetComments();
            CoreTextAttribute comment;

            comments.TryGetValue(path, out comment);

            if (comment == null || ci == null)
            {
                return comment;
            }

            // With a culture given, a comment whose text in that culture is null or empty counts
            // as absent, so callers fall back to inherited comments.
            return !comment[ci].IsNullOrEmpty() ? comment : null;
        }

        internal CoreTextAttribute InternalSetComment(string path, string commentString, CultureInfo ci)
        {
            if (CommentsAttributeSet == null)
                return null;

            // A null comment is treated as an empty string, so the branches below only test for
            // empty.
            commentString = commentString?.RemoveInvalidCharacters() ?? string.Empty;
            CoreTextAttribute cta = InternalGetComment(path);

            // Nothing is stored for an empty text on a member without a comment; a new attribute
            // is created only when there is text to keep.
            if (cta == null)
            {
                if (commentString.IsNullOrEmpty())
                    return null;

                cta = new CoreTextAttribute();
                ICoreObject category = GetOrCreateCommentCategory();
                if (category != null)
                    cta.UseCategory(category);
            }

            // The invariant culture writes the default text; any other culture is activated in the
            // culture manager before its text is set.
            if (ci.Equals(CultureInfo.InvariantCulture))
            {
                cta.DefaultText = commentString;
            }
            else
            {
                CommentUtilities.ActivateCulture(CultureManager, ci);
                cta[ci] = commentString;
            }

            // A comment left empty in its default text and in every culture is removed from
            // storage and not kept as an empty attribute.
            if (commentString.IsEmpty() && cta.DefaultText.IsNullOrEmpty() && cta.GetAllCultures().All(culture => cta[culture].IsNullOrEmpty()))
                cta = null;

            InternalSetComment(path, cta);
            return cta;
        }

        private void InternalSetComment(string path, CoreTextAttribute comment, string mlcId = null)
        {
            if (CommentsAttributeSet == null)
            {
                return;
            }

            // The flag suppresses OnCommentChangeByExternal while this manager writes its own
            // attribute, so no second change event is raised for the same edit.
            m_UpdatingComment = true;

            // The cache is updated only if it has been built; otherwise GetComments builds it
            // later from the attribute set, which is written below in every case.
            if (m_Comments != null)
            {
                if(comment == null)
                {
                    m_Comments.Remove(path);
                    // Removing a comment also drops its translation id, so the two stores stay in
                    // step.
                    RemoveMlcId(path);
                }
                else
                {
                    m_Comments[path] = comment;
                    // Only a given translation id is written back with generate set to false;
                    // without one the existing mapping stays untouched.
                    if(mlcId != null)
                        SetMlcId(path, mlcId, false);
                }
            }

            CommentsAttributeSet.SetAttribute(path, comment);
            StorageManager.OnCommentChanged();
            m_UpdatingComment = false;

            // Registrations are updated after the flag is reset so subscribers holding this path
            // see the new comment object, or null when it was removed.
            UpdateCommentInEventRegistration(path, comment);
        }

        /// <summary>
        /// Returns the <see cref="ICoreObject"/> which is used as category of the comments. The category is lazily
        /// created and cached. The returned category is <code>null</code> for library blocks which are no instance
        /// data blocks and, while a system library is created, for all blocks which are no library blocks.
        /// </summary>
        /// <returns></returns>
        public ICoreObject GetOrCreateCommentCategory()
        {
            if (m_CommentCategory == null)
            {
                // Library blocks that are not instance DBs, and non-library blocks while a system
                // library is created, get no category; null is returned and nothing is cached, so
                // the check runs again on each call.
                if (Declaration.IsLibraryBlockOrIDB && !Declaration.IsInstanceDB || (BlockInterfaceContext.IsCreateSysLibActive && Declaration.BlockType != BlockClass.LibBlockType))
                    return null;

                m_CommentCategory = CommentUtilities.GetOrCreateCategory(Declaration.CoreObject.Context, false);
            }

            return m_CommentCategory;
        }

        #region event support methods

        private void UpdateCommentInEventRegistration(string path, CoreTextAttribute comment)
        {
            List<EventRegistration> eventRegistrations;
            if (m_EventRegistrations == null || !m_EventRegistrations.TryGetValue(path, out eventRegistrations))
            {
                return;
            }

            foreach (EventRegistration eventRegistration in eventRegistrations)
                eventRegistration.Comment = comment;
        }

        private void SubscribeForAttributeChanged(ICoreObject commentsXmlPartData)
        {
            // Subscribes at most once, and only to a valid part.
            if (m_NotificationId == null && commentsXmlPartData.IsValidObject())
                m_NotificationId = commentsXmlPartData.SubscribeWriteEvent(ModelChangeTypes.OnAttributeChanged, OnCommentChangeByExternal);
        }

        private void UnsubscribeFromAttributeChanged()
        {
            m_NotificationId?.Dispose();
            m_NotificationId = null;
        }

        private void OnCommentChangeByExternal(ObjectId objectId, IObjectChanges changeInfo)
        {
            // Changes are forwarded only while someone is registered and the change did not come
            // from this manager.
            if (m_UpdatingComment || m_EventRegistrations == null || m_EventRegistrations.Count == 0)
                return;

            foreach (IAttributeChange attributeChange in changeInfo.GetChangedAttributes())
            {
                // Attribute names are comment paths, so only registered paths raise a Set event.
                if (m_EventRegistrations.ContainsKey(attributeChange.AttributeName))
                    Declaration.EventBroker.RaiseChangedEvent(new MemberID(attributeChange.AttributeName), MemberProperty.Comment, EventCause.Set);
            }
        }

        #endregion event support methods

        private void CreateCommentsPart()
        {
            if(ModelHelper.IsValidObject(CommentPart))
            {
                return;
            }

            // The new part replaces the cached one; the attribute set is reset so the next access
            // to CommentsAttributeSet reads it from the new part and not from the stale one.
            m_CommentPart = XmlPartFactory.Instance.CreateExtensionPart(StorageManager, InterfacePartKind.CommentPart, false);
            m_TextAttributeSet = null;
        }

        private static ICoreObject GetCommentPart(IDeclaration decl)
        {
            // Library blocks that are not instance DBs, system-library declarations built while a
            // system library is created, and declarations built only for serialization keep their
            // comments in the root part, so no linked comment object is created or shared with
            // another declaration.
            if ((decl.IsLibraryBlockOrIDB && !decl.IsInstanceDB)                                            // system and external block comments are ignored at the moment
                || (BlockInterfaceContext.IsCreateSysLibActive && decl.BlockType != BlockClass.LibBlockType)// don't create comment parts every time for system lib decls here, difficult to figure out when created decl is no longer in use
                || ((IDeclarationBuilder)decl).Has(InterfaceState.ForSerializePurposes))
            {
                return decl.RootPart.PartCoreObject;
                // all comments are serialized to their root in any case for these objects
                // External comments might be retrieved from another decl and shall not be attached to the other decl when queried by this decl
            }

            ICoreObject owningObject = decl.CoreObject;
            return owningObject.GetLinkedObject(BlockInterfaceBaseData.InterfaceComments);
        }

        private IBrowsable TryGetCtaBrowsable(string path)
        {
            IBrowsable serializableObject = CommentPart as IBrowsable;
            if (serializableObject == null)
                return null;           // anyway result is 0 or 1
            string[] branchNames = new[] {typeof(ICommentsExpandoAttributeSet).FullName + '.' + path};
            using (IBrowsableCollection collection = serializableObject.GetRelatedObjects(branchNames, null, null))
            {
                return collection != null && collection.Count == 1 ? collection[0] : null;
            }
        }

        internal PEDictionary<string, CoreTextAttribute> GetCommentsByMatchingIdPath(MemberID id, bool includeChildren = true)
        {
            PEDictionary<string, CoreTextAttribute> comments = GetComments();
            PEDictionary<string, CoreTextAttribute> result = new PEDictionary<string, CoreTextAttribute>();
            string idPath = ConvertToPath(id);

            foreach (KeyValuePair<string, CoreTextAttribute> keyValuePair in comments)
            {
                string path = keyValuePair.Key;
                if(IdPathsMatch(idPath, path, includeChildren))
                    result.Add(path, keyValuePair.Value);
            }

            return result;
        }

        /// <summary>
        /// Match is on the path without indices; a child matches only when the next character after
        /// the prefix is ':', so id 1:2 matches 1:2 and 1:2:5 but not 1:23.
        /// </summary>
        private static bool IdPathsMatch(string idPath, string commentPath, bool includeChildren)
        {
            string pathWithoutIndices = Utilities.GetPathStringWithoutIndices(commentPath);

            // A stored path shorter than the searched id path can never match it.
            if (idPath.Length > pathWithoutIndices.Length)
                return false;

            if (!pathWithoutIndices.StartsWith(idPath))
                return false;

            if (idPath.Length == pathWithoutIndices.Length)
                return true;

            // With includeChildren false only exact matches count.
            if (!includeChildren)
                return false;

            return pathWithoutIndices[idPath.Length] == ':';
        }

        public PEDictionary<string, CoreTextAttribute> GetComments()
        {
            // The cache stays valid until OnCommentPartChangedByUndo clears it; writes keep it and
            // the attribute set in step.
            if (m_Comments != null)
            {
                return m_Comments;
            }

            // Without an attribute set an empty cache is kept, so later reads do not retry until
            // undo clears it.
            if (CommentsAttributeSet == null)
            {
                m_Comments = new PEDictionary<string, CoreTextAttribute>();
                return m_Comments;
            }

            m_Comments = new PEDictionary<string, CoreTextAttribute>(CommentsAttributeSet.AttributeCount);
            foreach (var pair in CommentsAttributeSet.EnumerateData<CoreTextAttribute>())
                m_Comments.Add(pair.Key, pair.Value);

            return m_Comments;
        }

        private static string ConvertToPath(MemberID memberId)
        {
            return memberId.ToString();
        }

        /// <summary>
        /// Returns the member id relative to the first member in the external type which is part of the local member.
        /// This is especially necessary if the virtual comment path starts within the declarations external block.
        /// </summary>
        private static MemberID GetRelativeMemberIdInFirstExternalType(IMember member, out ICoreObject externalBlock)
        {
            IMember firstExternalTypeMember = GetFirstExternalTypeMember(member);
            if(firstExternalTypeMember == null)
            {
                externalBlock = null;
                // A null id is returned with no block; GetCommentFromExternalBlock then returns
                // null for the invalid block.
                return (MemberID)(uint[])null;
            }

            externalBlock = firstExternalTypeMember.TypeData.GetExternalType();
            if (!externalBlock.IsValidObject())
                return (MemberID)(uint[])null;

            MemberID relativeChildId;
            MemberIdUtilities.GetRelativeMemberIDTo(member.MemberID, firstExternalTypeMember.MemberID, out relativeChildId);
            return relativeChildId;
        }

        private static CoreTextAttribute GetCommentFromExternalBlock(ICoreObject block, MemberID memberId, CultureInfo ci)
        {
            if (!block.IsValidObject())
                return null;

            IDeclaration externalDeclaration = Utilities.GetDeclaration(block);
            return externalDeclaration?.CommentManager.GetComments(memberId, CommentSource.All, ci);
        }

        /// <summary>
        /// Returns the comment of the member found either in the data view or the structural view
        /// of the declaration.
        /// The offspring search for members in the structural part is needed because for AoS members
        /// only the first instance of the AoS is returned by the declaration.
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="source"></param>
        /// <param name="ci"></param>
        /// <returns></returns>
        private CoreTextAttribute GetComments(MemberID memberId, CommentSource source, CultureInfo ci)
        {
            IMember member;

            // AoS members beyond the first instance are missing from the data view, so the
            // structural view is searched as a fallback.
            IMember foundMember = Utilities.CreateDataView(Declaration, ViewElements.All).FindPrivate(memberId);
            member = foundMember ?? ((IMemberRoot)Declaration.CreateStructuralView(ViewElements.All)).Find(memberId);

            return member != null ? GetComments(member, source, ci) : null;
        }

        /// <summary>
        /// The walk goes up to the member view and keeps the last external member found, which is
        /// the outermost.
        /// </summary>
        private static IMember GetFirstExternalTypeMember(IMemberContainer member)
        {
            IMember externalMember = null;

            while (!(member is IMemberView))
            {
                if (member.TypeData.IsExternalType)       // most upper member inside a external block is found
                    externalMember = member as IMember;

                member = member.Parent;
            }

            return externalMember;
        }

        public IDisposable SubscribeForUndoRedoEvents(MemberID memberId)
        {
            string path = ConvertToPath(memberId);
            CoreTextAttribute comment = InternalGetComment(path);
            if (m_EventRegistrations == null)
                m_EventRegistrations = new PEDictionary<string, List<EventRegistration>>();

            // The first registration also subscribes to culture changes and attribute changes; if
            // no part exists yet, the attribute subscription is deferred to the next SetComment.
            if (m_EventRegistrations.Count == 0 && m_CultureManagerEvents == null)
            {
                ICoreObject environment = Declaration.CoreObject.Context.EnvironmentRootObject;
                m_CultureManagerEvents = environment.GetService<ICultureManagerReadEvents>();
                m_CultureManagerEvents.EditingCultureChangedEvent += OnEditingCultureChanged;
                if (CommentPart != null)
                    SubscribeForAttributeChanged(CommentPart);
                else
                    m_ClientTriedToSubscribe = true;
            }

            EventRegistration result = new EventRegistration(this, path, comment);

            List<EventRegistration> list;
            if (m_EventRegistrations.TryGetValue(path, out list))
            {
                list.Add(result);
            }
            else
            {
                m_EventRegistrations.Add(path, new List<EventRegistration> {result});
            }

            return result;
        }

        private void RemoveEventRegistration(EventRegistration eventRegistration)
        {
            List<EventRegistration> result;

            if (m_EventRegistrations == null || !m_EventRegistrations.TryGetValue(eventRegistration.Path, out result))
            {
                return;
            }

            // The last registration of a path removes the key; when no key remains, all
            // subscriptions made for registrations are released.
            if (result.Count != 1)
            {
                result.Remove(eventRegistration);
            }
            else
            {
                m_EventRegistrations.Remove(eventRegistration.Path);
                if (m_EventRegistrations.Count == 0)
                {
                    m_CultureManagerEvents.EditingCultureChangedEvent -= OnEditingCultureChanged;
                    m_CultureManagerEvents = null;
                    UnsubscribeFromAttributeChanged();
                    m_ClientTriedToSubscribe = false;
                }
            }
        }

        public void OnCommentPartChangedByUndo()
        {
            // Undo can replace the stored comment part, so both the cache and the AoS id mappings
            // are dropped and rebuilt from storage on the next read.
            m_Comments = null;
            m_MemberIDsMappingForAos.Clear();
            // Without registrations no listener needs an update, so only the cached part and
            // attribute set are cleared and re-resolved lazily.
            if (m_EventRegistrations == null)
            {
                m_CommentPart = null;
                m_TextAttributeSet = null;
                return;
            }

            // The registrations are copied first; every list still in the copy after the
            // comparison had no matching stored comment and is reset to null.
            List<List<EventRegistration>> eventRegistrations = CreateCopyOfCurrentEventRegistrations();

            // The comment part no longer exists after undo, so the attribute subscription is
            // dropped and every registration that still holds a comment is cleared and notified.
            if(!CommentPart.IsValidObject())
            {
                UnsubscribeFromAttributeChanged();
                m_CommentPart = null;
                m_TextAttributeSet = null;
                ResetCommentsInEventRegistrations(eventRegistrations);
                return;
            }

            List<List<EventRegistration>> remainingRegistrations = UpdateCommentRegistrationsForExistingComments(eventRegistrations);
            ResetCommentsInEventRegistrations(remainingRegistrations);
        }

        private List<List<EventRegistration>> UpdateCommentRegistrationsForExistingComments(List<List<EventRegistration>> listOfRegistrations)
        {
            PEDictionary<string, CoreTextAttribute> comments = GetComments();
            // With no stored comments, lists whose first entry already holds null are dropped from
            // the copy, so the reset step notifies only those that still hold a comment.
            if (comments.Count == 0)
            {
                foreach (KeyValuePair<string, List<EventRegistration>> keyValuePair in m_EventRegistrations)
                {
                    if (keyValuePair.Value[0].Comment == null)

                        listOfRegistrations.Remove(keyValuePair.Value);
                }

                return listOfRegistrations;
            }

            foreach (KeyValuePair<string, CoreTextAttribute> pair in comments)
            {
                string key = pair.Key;

                List<EventRegistration> eventRegistrations;
                if (m_EventRegistrations.TryGetValue(key, out eventRegistrations))
                {
                    CoreTextAttribute newComment = pair.Value;
                    // All entries of a list are kept on the same comment, so the first entry
                    // stands for the whole list; a notification is raised only when the stored
                    // comment differs from it.
                    if (newComment != null && !newComment.Equals(eventRegistrations[0].Comment))
                    {
                        UpdateCommentInEventRegistration(key, newComment);
                        NotifyAboutCommentChangedInUndo(key);
                    }

                    // The list is removed from the copy even when nothing changed, so the later
                    // reset step leaves it alone.
                    listOfRegistrations.Remove(eventRegistrations);
                }
            }

            return listOfRegistrations;
        }

        private void ResetCommentsInEventRegistrations(List<List<EventRegistration>> listOfRegistrations)
        {
            if (listOfRegistrations == null)
                return;

            foreach (List<EventRegistration> eventRegistrations in listOfRegistrations)
            {
                // Only registrations that still hold a comment are cleared and raise an undo
                // notification; lists already at null stay silent.
                if (eventRegistrations[0].Comment != null)
                {
                    UpdateCommentInEventRegistration(eventRegistrations[0].Path, null);
                    NotifyAboutCommentChangedInUndo(eventRegistrations[0].Path);
                }
            }
        }

        private void NotifyAboutCommentChangedInUndo(string path)
        {
            Declaration.EventBroker.RaiseChangedEvent(new MemberID(path), MemberProperty.Comment, EventCause.Undo);
        }

        private List<List<EventRegistration>> CreateCopyOfCurrentEventRegistrations()
        {
            return new List<List<EventRegistration>>(m_EventRegistrations.Values);
        }

        private void OnEditingCultureChanged(object sender, EventArgs e)
        {
            Declaration.EventBroker.RaiseChangedEvent(MemberID.Root, MemberProperty.Comment, EventCause.Languages);
        }

        #endregion
    }
}
