/*
 * Wraps an IMember as IMemberStructureData, exposing its names, comments, type, offsets, sizes,
 * flags, parent and children through the interface, and handing out adapters through GetService.
 * Most accessors first call EnsureValidMemberStructureDataUsingIMember. It checks whether the
 * block declaration behind the member's view is still alive and, if not, has Helper reload the
 * member and rewraps its view. The cached view wrapper in m_MemberView and the lazily built
 * property container are the state shared between members. Factory builds every further wrapper
 * (clones, parent, view) with a chosen MsdViewElements, and a nested clipboard source copies the
 * member through a formatter but never supports cut.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets;
namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Text;
  using System.Windows.Forms;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.CommonServices.Browsing;
  using Siemens.Automation.CommonServices.ClipboardService;
  using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
  using Siemens.Automation.DomainServices.StructureProvider;
  using Siemens.Welrator.Lang.BlockInterface.Common;
  using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
  using Siemens.Welrator.Lang.BlockInterface.Core.Support;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.PlcLanguages.Edit.Symbols;
  using Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface;
  using Siemens.Welrator.Lang.BlockInterface.Services.MemberStructureData;
  using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
  using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
  using Siemens.Welrator.Lang.Consistency;
  using Siemens.Welrator.Lang.IPI.DOLExternal;
  using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;
  using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
  using Siemens.Welrator.Lang.Toolbox;
  using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
  using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
  using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// A MemberStructureData than is providng data using an object of type IMember.
  /// </summary>
  internal sealed class MemberStructureDataUsingIMember : IMemberStructureData
  {
    /// <summary>
    /// The wrapped member.
    /// </summary>
    private IMember m_Member;

    /// <summary>
    /// This is a way to have the type safe unified variant at hand.
    /// </summary>
    private IMemberStructureDataView m_MemberView;

    /// <summary>
    /// The property container for this object
    /// </summary>
    private IPropertyContainer m_BackingFieldPropertyContainer;

    /// <summary>
    /// Instance that can create other instances of this type.
    /// </summary>
    private IMemberStructureDataFactory Factory
    {
      // Set once in the constructor, where null is rejected; every wrapper this object hands out
      // is created through it, including the cached view wrapper.
      get;
    }

    /// <summary>
    /// Used for reload purposes.
    /// </summary>
    public IMemberStructureDataHelper Helper
    {
      // Its ReloadMember is called from EnsureValidMemberStructureDataUsingIMember whenever the
      // block declaration behind the member is no longer alive.
      get;
    }

    /// <summary>
    /// Details about the data specified by the IMemberStructureData interface.
    /// </summary>
    public MsdViewElements MsdViewElements
    {
      // Fixed at construction; passed unchanged to children and to the wrapped view, and passed
      // with the Section flag cleared to the parent.
      get;
    }

    /// <summary>
    /// An accessor that should return the same value each time it is called.
    /// </summary>
    public IMember Member
    {
      get
      {
        // Revalidation runs first so that a stale member is swapped for its reloaded counterpart;
        // if the reload yields null, the old member is returned as it is.
        EnsureValidMemberStructureDataUsingIMember();
        return m_Member;
      }
    }

    /// <inheritdoc/>
    public IMemberStructureDataBase Clone(MsdViewElements toElements)
    {
      // Uses the field directly, without revalidation, so the clone wraps the member as it
      // currently stands under the requested view elements.
      return this.Factory.Wrap (m_Member, toElements);
    }

    /// <summary>
    /// ProductMember constructor.
    /// </summary>
    /// <param name="member">The actual member object.</param>
    /// <param name="msdViewElements">Determines what view the member element represent.</param>
    /// <param name="factory">An instance creator.</param>
    /// <param name="helper">Reload helper.</param>
    internal MemberStructureDataUsingIMember(IMember member, MsdViewElements msdViewElements, IMemberStructureDataFactory factory, IMemberStructureDataHelper helper)
    {
      // Only msdViewElements may take any value; the other three arguments throw when null. The
      // view wrapper starts empty and is built on first use by GetMemberStructureDataView.
      m_Member = member ?? throw new ArgumentNullException("member");
      this.MsdViewElements = msdViewElements;
      this.Factory = factory ?? throw new ArgumentNullException("factory");
      this.Helper = helper ?? throw new ArgumentNullException("helper");
      m_MemberView = null;
    }

    /// <summary>
    /// Determines if a member allocates memory in the block interface.
    /// </summary>
    /// <param name="member">Member to be tested.</param>
    /// <returns><b>true</b> if allocates memory; otherwise <b>false</b>.</returns>
    public static bool MemberAllocatesMemory(IMember member)
    {
      // Only Local and LocalConstant access counts as allocating memory; any other access returns
      // false. IsPassedBySlot is exactly the complement of this test.
      switch (member.ParameterAccess)
      {
        case ParameterAccess.Local:
        case ParameterAccess.LocalConstant:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Determines whether the other object wraps the same member.
    /// </summary>
    /// <param name="other">The other object.</param>
    /// <returns><b>true</b> if both wrap the same member; otherwise <b>false</b>.</returns>
    public override bool Equals(object other)
    {
      // Null or any other type is unequal. Two wrappers of the same member with different
      // MsdViewElements still compare equal, and no revalidation takes place.
      if (!(other is MemberStructureDataUsingIMember))
      {
        return false;
      }

      return ((MemberStructureDataUsingIMember) other).m_Member.Equals (m_Member);
    }

    /// <summary>
    /// The hash code
    /// </summary>
    /// <returns>The hash code.</returns>
    public override int GetHashCode()
    {
      // Hashes only the wrapped member, matching Equals, so the view elements do not affect the
      // hash.
      return m_Member.GetHashCode();
    }

    /// <inheritdoc/>
    public object GetService(Type serviceType)
    {
      // Once the member's view is disposed, every request returns null. Otherwise each supported
      // type is tested in turn and a new adapter is built per call, except the cached property
      // container and the shared object id support. Unknown types yield null.
      EnsureValidMemberStructureDataUsingIMember();

      if (m_Member.MemberView.IsDisposed)
      {
        return null;
      }

      if (serviceType == typeof (IMemberStructureItemInfo))
      {
        return new MemberStructureItemInfo (m_Member);
      }

      if (serviceType == typeof (IPropertyContainer))
      {
        return this.PropertyContainer;
      }

      if (serviceType == typeof (IModelAccess))
      {
        // Library elements expose no model access unless a CheckAndRepairContext action is active.
        if (this.UnifiedMemberView.IsLibraryElement && !ActionContext<CheckAndRepairContext>.IsActive)
        {
          return null;
        }

        // The structure item is built over a wrapper of the same member with Block view elements,
        // whatever this object's own MsdViewElements are.
        IMemberStructureData parent = this.Factory.Wrap (m_Member, MsdViewElements.Block);

        return UnifiedStructureItemBase.CreateStructureItem (parent);
      }

      if (serviceType == typeof (IStrongCommonObjectIdSupport))
      {
        return this.CommonObjectIdInstanceSupport;
      }

      // Both types are delegated to the member itself; the cast throws if the member does not
      // implement IServiceProvider.
      if (serviceType == typeof (IStructureItem) ||
          serviceType == typeof (IMemberCopyData))
      {
        // Getting the service from the member itself.
        return ((IServiceProvider) this.Member).GetService (serviceType);
      }

      if (serviceType == typeof (Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemValueService))
      {
        return new UnifiedStructureItemValueService (m_Member);
      }

      if (serviceType == typeof (Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemLayoutService))
      {
        return new UnifiedStructureItemLayoutService (m_Member);
      }

      if (serviceType == typeof (IClipboardSource))
      {
        // The clipboard adapter works on a browsable created over this wrapper, not over the bare
        // member.
        var browsable = UnifiedBrowsable.CreateBrowsableMember (this);
        return new ClipboardSourceImpl (browsable);
      }

      if (serviceType == typeof (IObjectScopeProvider))
      {
        // Served by the block's core object, not by the member.
        IObjectScopeProvider provider = this.UnifiedMemberView.CoreObjectOfBlock.GetService<IObjectScopeProvider>();
        return provider;
      }

      if (serviceType == typeof (IMember))
      {
        return this.Member;
      }

      if (serviceType == typeof(IStructureMemberTypeInfoFactory))
      {
        // A type info factory is offered only when the view provides a root type info factory and
        // IsMemberSupported accepts the member.
        var rootFactory = this.UnifiedMemberView.GetService<IStructureRootTypeInfoFactory>();
        if (rootFactory == null)
        {
          return null;
        }

        if (!this.IsMemberSupported())
        {
          return null;
        }

        return new StructureMemberTypeInfoFactory (this);
      }

      return null;
    }

    /// <summary>
    /// Return and Constant section members are excluded first. Of the rest, only Local or
    /// LocalConstant access qualifies, so, for example, a Local member in the Return section still
    /// gives false.
    /// </summary>
    private bool IsMemberSupported()
    {
      Section section = this.Member.Section;
      if (section == DOLExternal.Section.Return ||
          section == DOLExternal.Section.Constant)
      {
        return false;
      }

      ParameterAccess parameterAccess = this.Member.ParameterAccess;
      if (parameterAccess == ParameterAccess.Local ||
          parameterAccess == ParameterAccess.LocalConstant)
      {
        return true;
      }

      return false;
    }

    /// <inheritdoc/>
    public string Name
    {
      get
      {
        // Member revalidates first; an empty string is returned instead of null when no member or
        // no name is available.
        return Member?.Name ?? String.Empty;
      }
    }

    /// <inheritdoc/>
    public IMemberStructureDataView UnifiedMemberView
    {
      get
      {
        // Revalidation may replace m_MemberView, so it has to run before the cached view is read.
        EnsureValidMemberStructureDataUsingIMember();
        return GetMemberStructureDataView();
      }
    }

    /// <summary>
    /// Returns the member structure data view for this object.
    /// </summary>
    /// <returns>The member structure data view.</returns>
    IMemberStructureDataView GetMemberStructureDataView()
    {
      if (m_Member == null)
      {
        return null;
      }

      // Wraps the member's view once with this object's view elements and caches the result; the
      // cache is replaced only when EnsureValidMemberStructureDataUsingIMember reloads the member.
      return m_MemberView ?? (m_MemberView = Factory.Wrap (m_Member.MemberView, MsdViewElements));
    }

    /// <inheritdoc/>
    public IMemberStructureDataContainer Children
    {
      get
      {
        EnsureValidMemberStructureDataUsingIMember();
        if (m_Member != null)
        {
          // A new container is built on each access, over the current member and the same view
          // elements.
          return new MemberStructureDataContainerUsingIMember (m_Member, MsdViewElements, Factory);
        }

        return null;
      }
    }

    /// <inheritdoc/>
    public string TypeName
    {
      get
      {
        return Member?.TypeName ?? string.Empty;
      }
    }

    /// <inheritdoc/>
    public IUnifiedTypeData TypeData
    {
      get
      {
        // Member is read once, so the type data and its owner come from the same, possibly
        // reloaded, member.
        IMember member = this.Member;
        return new TypeDataUsingIMember (member.TypeData, member);
      }
    }

    /// <inheritdoc/>
    public string GetCultureSpecificComment(string culture)
    {
      // Reads the enhanced comments and indexes them by a CultureInfo built from the culture name.
      // An invalid culture name throws from the CultureInfo constructor, and a member without
      // comments gives an empty string.
      var coreText = this.Member?.GetComments (CommentSource.Enhanced_Comment, false);
      if (coreText != null)
      {
        return coreText[new CultureInfo (culture)];
      }

      return String.Empty;
    }

    /// <summary>
    /// A dictionary containing only the comment test entries set for the supported cultures. There is no
    /// default or fallback logic involved.
    /// </summary>
    public IDictionary<string, string> SetCommentsOnlyDictionary
    {
      get
      {
        return this.ProvideComments (CommentSource.Comment);
      }
    }

    /// <summary>
    /// A dictionary containing all comments for the supported cultures, including those generated from the
    /// technical name of the projet or the culture manager. This is meant for exchange with the block editor.
    /// </summary>
    public IDictionary<string, string> CommentsForSupportedCultures
    {
      get
      {
        return this.ProvideComments (CommentSource.Enhanced_Comment);
      }
    }

    /// <summary>
    /// EnhancedComment dictionary
    /// </summary>
    /// <param name="sourceOfComments">The source to use for the comments.</param>
    /// <returns>All the user-set-comments for the supported cultures.</returns>
    private PEDictionary<string, string> ProvideComments(CommentSource sourceOfComments)
    {
      // Returns an empty dictionary rather than null when the member has no comments. For a
      // textual view of the block, only the default text is used, keyed by the editing culture, so
      // there is at most one entry; otherwise each culture of the text becomes an entry keyed by
      // the culture name.
      PEDictionary<string, string> enhancedComment = new PEDictionary<string, string>();
      CoreTextAttribute coreText = this.Member?.GetComments (sourceOfComments, false);
      if (coreText is null)
      {
        return enhancedComment;
      }

      IIECPLObject blockBL = this.Member.MemberView.BlockBL;
      if (Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView (blockBL))
      {
        // An empty or null default text adds nothing, which leaves the dictionary empty.
        var stringContent = coreText.DefaultText;
        if (!string.IsNullOrEmpty (stringContent))
        {
          var cultureManager = Siemens.Welrator.Lang.Toolbox.CommentUtilities.GetCultureManager (blockBL.CoreObject.Context);
          enhancedComment.Add (cultureManager.EditingCulture.Name, stringContent);
        }
      }
      else
      {
        foreach (var culture in coreText.GetAllCultures ())
        {
          enhancedComment.Add (culture.Name, coreText[culture]);
        }
      }

      return enhancedComment;
    }

    /// <inheritdoc/>
    public IDictionary<string, string> UdaDictionary
    {
      get
      {
        // Null, rather than an empty dictionary, when no member is available.
        IMember member = this.Member;
        if (member == null)
        {
          return null;
        }

        return Siemens.Welrator.Lang.BlockInterface.Utilities.GetUDAValues (member);
      }
    }

    /// <inheritdoc/>
    public IStrongCommonObjectIdSupport CommonObjectIdInstanceSupport
    {
      get
      {
        // Every wrapper returns the same shared instance.
        return CommonObjectIdInstance.Instance;
      }
    }

    /// <inheritdoc/>
    public IPropertyContainer PropertyContainer
    {
      get
      {
        EnsureValidMemberStructureDataUsingIMember();

        // Built on first access and reused for the lifetime of this wrapper; the working context
        // is taken from the member's block at that first access and is not refreshed by a later
        // reload.
        if (m_BackingFieldPropertyContainer == null)
        {
          var browsable = UnifiedBrowsable.CreateBrowsableMember (this);
          IWorkingContext context = this.Member.MemberView.Block.GetWorkingContext();
          m_BackingFieldPropertyContainer = new BrowsableInterfaceMemberPropertyContainer (browsable, context);
        }

        return m_BackingFieldPropertyContainer;
      }
    }

    /// <inheritdoc/>
    public IMemberStructureDataBase UnifiedParent
    {
      get
      {
        EnsureValidMemberStructureDataUsingIMember();
        if (m_Member == null)
        {
          return null;
        }

        // The Section flag is cleared for the parent. Section parents are kept only when the
        // remaining elements are exactly Return. Example: with Local plus Section, the parent is
        // wrapped with Local, and a section parent is skipped in favour of its own parent.
        var parentViewInfo = MsdViewElements & ~MsdViewElements.Section;
        IMember parent = GetParentMemberSkipSectionMember (m_Member, parentViewInfo == MsdViewElements.Return);
        if (parent != null)
        {
          return Factory.Wrap (parent, parentViewInfo);
        }

        // When no member parent is found, as for a top-level member, the parent is the member's
        // view, wrapped with the same reduced elements.
        return Factory.Wrap (m_Member.MemberView, parentViewInfo);
      }
    }

    private static IMember GetParentMemberSkipSectionMember(IMember member, bool includeSections)
    {
      // Climbs recursively while parents are sections and sections are excluded. It stops at the
      // first parent that is not an IMember and returns null there, which makes the caller fall
      // back to the view.
      var parent = member.Parent as IMember;
      if (parent != null)
      {
        if (parent.IsSection && !includeSections)
        {
          return GetParentMemberSkipSectionMember(parent, includeSections);
        }

        return parent;
      }

      return null;
    }

    /// <inheritdoc/>
    public bool IsHmiVisible
    {
      get
      {
        return this.Member.IsHmiVisible;
      }
    }

    /// <inheritdoc/>
    public bool IsHmiReadonly
    {
      get
      {
        return this.Member.IsHmiReadonly;
      }
    }

    /// <inheritdoc/>
    public bool IsUserHidden
    {
      get
      {
        // Inverts IsUserVisible and reads the field directly, without revalidation.
        return !m_Member.IsUserVisible;
      }
    }

    /// <inheritdoc/>
    public bool IsUserReadOnly
    {
      get
      {
        return m_Member.IsUserReadOnly;
      }
    }

    /// <inheritdoc/>
    public int RelativeBitoffset
    {
      get
      {
        // A layout with a MultiFB part takes precedence and yields its StartOfClassicArea.
        // Otherwise the member layout's relative offset is used, or 0 when the layout has no
        // member part.
        var memoryLayout = this.Member.MemoryLayout;

        if (memoryLayout.MultiFB != null)
        {
          return memoryLayout.MultiFB.StartOfClassicArea;
        }

        return memoryLayout.Member?.GetRelativeOffset() ?? 0;
      }
    }

    /// <inheritdoc/>
    public uint AbsoluteBitOffset
    {
      get
      {
        var calculator = new AbsoluteOffsetCalculator();
        // The cast requires the member to be a MemberAccess.Member and throws otherwise; the
        // calculated offset is converted to uint.
        var result = calculator.GetClassicAbsoluteOffset ((MemberAccess.Member) this.Member, false, false);

        return (uint) result.Offset;
      }
    }

    /// <inheritdoc/>
    public uint LocalId
    {
      get
      {
        return Member.LocalId;
      }
    }

    /// <inheritdoc/>
    public IEnumerable<uint> LocalIdPath
    {
      get
      {
        return Member.LidPath;
      }
    }

    /// <inheritdoc/>
    public int BitSize
    {
      get
      {
        EnsureValidMemberStructureDataUsingIMember();

        // Priority order: first the padded size of the member layout, then the ClassicAreaSize of
        // a MultiFB layout, then the element bit size of the type. An element size of 0 is
        // reported as -1; for example, no layout parts and an ElementBitSize of 16 give 16.
        var memoryLayout = m_Member.MemoryLayout;

        if (memoryLayout.Member != null)
        {
          return memoryLayout.Member.PaddedSize;
        }
        else if (memoryLayout.MultiFB != null)
        {
          return memoryLayout.MultiFB.ClassicAreaSize;
        }

        uint size = m_Member.TypeData.ElementBitSize;
        if (size == 0)
        {
          return -1;
        }

        return (int) size;
      }
    }

    /// <inheritdoc/>
    public MSDMemberId MemberId
    {
      get
      {
        MemberID id = Member.MemberID;
        // Copies the member's id path and array indices into an MSDMemberId.
        return new MSDMemberId (id.IdPathArray, id.IndicesArray);
      }
    }

    /// <inheritdoc/>
    public bool IsDisposed
    {
      get
      {
        // True when the member is missing or disposed, or when the block's core object is gone or
        // deleted. Reading UnifiedMemberView in the later checks revalidates and may reload the
        // member.
        return
          (m_Member == null) ||
          m_Member.IsDisposed ||
          (UnifiedMemberView.CoreObjectOfBlock == null) ||
          UnifiedMemberView.CoreObjectOfBlock.IsDeleted;
      }
    }

    /// <inheritdoc/>
    public string QuotedNamePathWithRoot
    {
      get
      {
        // Prefixes the view's TypeName and then joins the member's full name with dots, building
        // each segment with CreateQuotedName.
        return UnifiedMemberView.TypeName + "." + m_Member.GetFullName ('.', CreateQuotedName);
      }
    }

    /// <inheritdoc/>
    public IEnumerable<string> NamePath
    {
      get
      {
        return GetNamePath(Member);
      }
    }

    /// <inheritdoc/>
    public bool IsHmiAccessible
    {
      get
      {
        return this.Member.IsHmiAccessible;
      }
    }

    /// <inheritdoc/>
    public bool AllocatesMemory
    {
      get
      {
        return MemberAllocatesMemory (this.Member);
      }
    }

    /// <inheritdoc/>
    public bool Valid
    {
      get
      {
        // Revalidation runs first so that the checks below see the reloaded member and view.
        EnsureValidMemberStructureDataUsingIMember();
        return CheckValid();
      }
    }

    private bool CheckValid()
    {
      // Section members are never valid, whatever their other state.
      if ((m_Member == null) ||
          m_Member.IsSection)
      {
        return false;
      }

      if (m_Member.IsDisposed)
      {
        return false;
      }

      // Called before m_MemberView is read below, so that the cache is filled at that point.
      var memberView = this.GetMemberStructureDataView();
      if (memberView.IsDisposed)
      {
        return false;
      }

      // Members hidden from the user are valid only in a working context whose scope is
      // "Conversion".
      if (!m_Member.IsUserVisible &&
          m_MemberView.WorkingContext.Scope != "Conversion")
      {
        return false;
      }

      // For a view that is not a data view, the member counts as valid only if a data view with
      // the Local, Return and Visible elements contains its MemberID.
      if (!m_Member.MemberView.IsDataView())
      {
        var dataView = m_Member.MemberView.CreateDataView (ViewElements.Local | ViewElements.Return | ViewElements.Visible);
        IMember found = dataView.Find (m_Member.MemberID);
        return found != null;
      }

      return true;
    }

    /// <summary>
    /// Does nothing while the block declaration of the member's view is alive. Otherwise Helper
    /// reloads the member: on success both the member and the cached view wrapper are replaced, and
    /// on null the stale member is kept. The property container is not rebuilt.
    /// </summary>
    private void EnsureValidMemberStructureDataUsingIMember()
    {
      // Do not care if m_Member is null.
      if (m_Member == null)
      {
        return;
      }

      // The cast throws if the member's view does not implement IMemberViewPrivate.
      IDeclaration declaration = ((IMemberViewPrivate) m_Member.MemberView).BlockDeclaration;

      if (declaration != null && declaration.IsAlive)
      {
        return;
      }

      IMember existing = this.Helper.ReloadMember (m_Member);

      // The view has switched. Not the current change and not the current level then.
      if (existing == null)
      {
        return;
      }

      this.m_Member = existing;
      // The view is rewrapped because the reloaded member can belong to a different view than the
      // cached wrapper.
      this.m_MemberView = Factory.Wrap (m_Member.MemberView, MsdViewElements);
    }

    /// <inheritdoc/>
    public BlockContextInfo Context
    {
      get
      {
        if (this.Member == null)
        {
          return null;
        }

        // Member has already revalidated, so the view read here matches the current member.
        return GetMemberStructureDataView().BlockContextInfo;
      }
    }

    /// <inheritdoc/>
    public string DisplayValue
    {
      get
      {
        return Member.DisplayValue;
      }
    }

    /// <inheritdoc/>
    public bool IsSection
    {
      get
      {
        return Member.IsSection;
      }
    }

    /// <inheritdoc/>
    public bool IsBase
    {
      get
      {
        return Member.IsBase;
      }
    }

    /// <inheritdoc/>
    public bool IsSetPoint
    {
      get
      {
        return Member.SetPoint;
      }
    }

    /// <inheritdoc/>
    public string Section
    {
      get
      {
        return Member.Section.AsString();
      }
    }

    /// <inheritdoc/>
    public string Accessiblity
    {
      get
      {
        return Member.Accessibility.AsString();
      }
    }

    /// <inheritdoc/>
    public string Remanence
    {
      get
      {
        return Member.Remanence.AsString();
      }
    }

    /// <inheritdoc/>
    public bool IsOverlayMember
    {
      get
      {
        return Member.IsOverlayMember;
      }
    }

    /// <inheritdoc/>
    public object OverlayOfMember
    {
      get
      {
        IMember member = Member;
        return member.OverlayOfMember;
      }
    }

    /// <inheritdoc/>
    public bool IsFirstLevelMember
    {
      get
      {
        // Base members are never first-level; any other member is first-level when its MemberID
        // equals that of its FirstLevelMember.
        IMember member = Member;
        if (member.IsBase)
        {
          return false;
        }

        var firstLevel = member.FirstLevelMember.MemberID;
        return firstLevel == member.MemberID;
      }
    }

    /// <inheritdoc/>
    public string AdditionalTypeInfo
    {
      get
      {
        EnsureValidMemberStructureDataUsingIMember();

        // Gets the alarm synchronizer from the declaration of the block's core object and returns
        // the alarm data it copies for the current member.
        IAlarmSynchronizer alarmSynchronizer = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration (this.UnifiedMemberView.CoreObjectOfBlock).GetService<IAlarmSynchronizer>();
        string alarmData = alarmSynchronizer.CopyAlarmData (m_Member);

        return alarmData;
      }
    }

    /// <summary>
    /// Create a quoted name with array indicies where appropriate.
    /// </summary>
    /// <param name="member">The member to create a name for.</param>
    /// <returns>The quoted member name.</returns>
    private static string CreateQuotedName(IMemberContainer member)
    {
      // An array element uses its parent's name followed by its last index as formatted by
      // AppendArray. A name containing any of the quote characters is quoted before the index is
      // appended.
      bool isArrayElement = member.MemberID.IsArrayElement;
      string name = isArrayElement ? member.Parent.Name : member.Name;
      if (name.IndexOfAny (StructureItemConstants.QuoteCharacters) >= 0)
      {
        name = name.QuoteBlockName();
      }

      if (isArrayElement)
      {
        StringBuilder text = new StringBuilder (name);
        text.AppendArray (member.MemberID.LastIndexNoClone);
        name = text.ToString();
      }

      return name;
    }

    /// <summary>
    /// Walks from the item upwards and stops at the first IMemberView, which is not included.
    /// Sections and members whose Id is 49 are skipped, and the list is reversed so the root comes
    /// first. An array element contributes only its bracketed index, for example "[1,2]", instead
    /// of its name.
    /// </summary>
    private static List<string> GetNamePath(IMemberContainer item)
    {
      if (item == null)
      {
        throw new ArgumentNullException ("item");
      }

      List<string> path = new List<string>();

      for (IMemberContainer member = item; member != null; member = member.Parent)
      {
        if (member is IMemberView)
        {
          break;
        }

        if (!member.IsSection && member.Id != 49)
        {
          string name = UnifiedStructureItemQuoting.CreateQuotedName (member.Name);

          if (member.MemberID.IsArrayElement)
          {
            name = "[" + member.MemberID.LastIndex.Join (",") + "]";
          }

          path.Add (name);
        }
      }

      path.Reverse();

      return path;
    }

    /// <inheritdoc/>
    public bool IsPassedBySlot
    {
      get
      {
        // True for every access except Local and LocalConstant, the exact opposite of
        // AllocatesMemory.
        return
          m_Member.ParameterAccess != ParameterAccess.Local &&
          m_Member.ParameterAccess != ParameterAccess.LocalConstant;
      }
    }

    /// <inheritdoc/>
    public IDictionary<string, string> Constants
    {
      get
      {
        // The cast throws if the type data does not implement ITypeDataPrivate. When the type uses
        // no constants the result is null; otherwise it holds the string length and the symbolic
        // lower and upper array bounds.
        var typeData = (ITypeDataPrivate) Member.TypeData;

        if (!typeData.UsesConstants)
        {
          return null;
        }

        PEDictionary<string, string> result = new PEDictionary<string, string>();

        if (typeData.IsAnyString)
        {
          AddConstant (result, typeData.StringLength);
        }

        if (typeData.IsArray)
        {
          foreach (IDimension dim in typeData.ArrayDimensions)
          {
            if (dim.LowerBoundary.IsSymbolicConstantBoundary)
            {
              AddConstant (result, dim.LowerBoundary);
            }

            if (dim.UpperBoundary.IsSymbolicConstantBoundary)
            {
              AddConstant (result, dim.UpperBoundary);
            }
          }
        }

        return result;
      }
    }

    /// <summary>
    /// Null boundaries are ignored, and the first value stored for a display text wins, so a
    /// constant used for both bounds appears only once.
    /// </summary>
    private static void AddConstant(PEDictionary<string, string> constants, IBoundary boundary)
    {
      if (boundary == null)
      {
        return;
      }

      if (!constants.ContainsKey (boundary.Display))
      {
        constants.Add (boundary.Display, boundary.Value);
      }
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      // Reads the field directly, without revalidation.
      return "ProductMember: name=" + m_Member.Name + ", type=" + m_Member.TypeName;
    }

    /// <summary>
    /// This nested class implements IClipboardSource for a backing field member. This adapter
    /// was written to ensure that copying of backing field against any interface class is done via the
    /// business logic code.
    /// </summary>
    private sealed class ClipboardSourceImpl : IClipboardSource
    {
      private readonly UnifiedBrowsable m_InterfaceEntry;

      public ClipboardSourceImpl (UnifiedBrowsable interfaceEntry)
      {
        // The browsable must not be null; it supplies the member each time data is copied.
        m_InterfaceEntry = interfaceEntry ?? throw new ArgumentNullException ("interfaceEntry");
      }

      bool IClipboardSource.CanCopy
      {
        get
        {
          // Copy is always offered; DoBeginDrag still refuses missing, disposed or section
          // members.
          return true;
        }
      }

      bool IClipboardSource.CanCut
      {
        get
        {
          // Always false, which is why ProvideCutData throws.
          return false;
        }
      }

      DragDropEffects IClipboardSource.DoBeginDrag(IFormatterCache formatterCache)
      {
        // Returns None without copying when the member is missing, disposed or a section, or when
        // the cache has no writable IIndependentFormatter. Otherwise it copies the member data
        // into the formatter and offers Copy, Move and Link.
        if (formatterCache == null) { throw new ArgumentNullException ("formatterCache"); }

        IMemberStructureData member = m_InterfaceEntry?.Member;

        if (member == null ||
            member.IsDisposed ||
            ((MemberStructureDataUsingIMember) member).m_Member.IsSection)
        {
          return DragDropEffects.None;
        }

        IIndependentFormatter _formatter = formatterCache.GetWritableFormatter (typeof (IIndependentFormatter)) as IIndependentFormatter;

        if (_formatter == null)
        {
          return DragDropEffects.None;
        }

        MemberCopyData data = new MemberCopyData (member);

        PlcLanguages.InterfaceEditor.CopyPaste.CopyHelper.Copy (_formatter, data, false);

        return DragDropEffects.Copy |
               DragDropEffects.Move |
               DragDropEffects.Link;
      }

      void IClipboardSource.ProvideCopyData(IFormatterCache formatterCache, bool byRef)
      {
        if (formatterCache == null) { throw new ArgumentNullException ("formatterCache"); }

        // Unlike DoBeginDrag, a missing formatter throws here instead of returning, no disposal or
        // section check is made, and byRef is not used.
        IIndependentFormatter _formatter = formatterCache.GetWritableFormatter (typeof (IIndependentFormatter)) as IIndependentFormatter;

        if (_formatter == null)
        {
          throw new ArgumentException ("could not get IIndependentFormatter from cache", "formatterCache");
        }

        MemberCopyData data = new MemberCopyData (m_InterfaceEntry.Member);
        PlcLanguages.InterfaceEditor.CopyPaste.CopyHelper.Copy (_formatter, data, false);
      }

      void IClipboardSource.ProvideCutData(IFormatterCache formatterCache, bool byRef)
      {
        // Callers are expected to check CanCut first, which always returns false.
        throw new NotSupportedException ("As we are returning false for the CanCut property we are not supporting CutData!");
      }
    }
  }
}
