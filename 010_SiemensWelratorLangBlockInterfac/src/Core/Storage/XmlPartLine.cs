using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Comments;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.ProxyUdtUpdater;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.ValuePart;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.UserAttributes;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Validations;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.Commands;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.AlarmServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.Platform.CompileCount;
using Siemens.Welrator.PlcLanguages.Public.Utilities;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using IECPLUtilities = Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  internal class XmlPartLine : LineContainer, IXmlPartLine
  {
    private IXmlStructuralPartBase m_ContainingPart;
    private uint m_Id;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private MemberID m_MemberID;

    private string m_Name;
    private ITypeDataPrivate m_TypeData;

    private MemberFlags m_MemberFlags;
    private Accessibility m_Accessibility;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte m_Remanence;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte m_Section;

    private ISystemDataTypeUtilitiesFactory m_SystemDataTypeUtilitiesFactory;

    private int m_StandardOffset;
    private int m_OptimizedOffset;

    public const short NoSubPartRef = -1;

    private const uint InvalidId = 0;
    private const uint ReturnValueId = 49;
    private const uint ReturnValueLocalId = 8;
    private const int MaxTypeNameLength = 4096;
    private const int SpecialFixedRemanence = 255;

    /// <summary>
    /// Used to create an invalid line
    /// </summary>
    private XmlPartLine()
    {
      // The shared invalid line has id 0, so IsAlive is always false for it.
      m_Id = InvalidId;
      m_Name = TypeDataFactory.Instance.InvalidType.DisplayName;
      m_TypeData = TypeDataFactory.Instance.InvalidType;
      RefId = -1;
      ImplementationRefId = -1;
    }


    public XmlPartLine(IXmlStructuralPartBase containingPart, uint id)
    {
      if (containingPart == null)
        throw new ArgumentNullException("containingPart");

      m_ContainingPart = containingPart;
      m_Id = id;
      m_TypeData = TypeDataFactory.Instance.InvalidType;
      RefId = -1;
      ImplementationRefId = -1;
      // New lines start HMI-accessible, HMI-visible, user-visible and deletable. Init adjusts
      // these from the creation parameters.
      m_MemberFlags = MemberFlags.IsHmiAccessible | MemberFlags.IsHmiVisible | MemberFlags.IsUserVisible |
                      MemberFlags.IsUserDeletable;
    }


    public XmlPartLine(IXmlStructuralPartBase containingPart, uint id, string name, ITypeDataPrivate typeData,
      DOLExternal.Section section, int refId = NoSubPartRef, int implementationRefId = NoSubPartRef)
      : this(containingPart, id)
    {
      if (typeData == null)
        throw new ArgumentNullException("typeData");

      m_Name = name;
      m_TypeData = typeData;
      // refId and implementationRefId are stored as short; -1 means no sub part.
      RefId = (short) refId;
      ImplementationRefId = (short) implementationRefId;
      StoredSection = section;
    }

    public XmlPartLine(IXmlStructuralPartBase containingPart, uint id, DOLExternal.Section section, int refId = NoSubPartRef)
      : this(containingPart, id)
    {
      m_Name = MemberUtilities.AsString(section);
      m_TypeData = TypeDataFactory.Instance.SectionType;
      RefId = (short) refId;
      StoredSection = section;
    }

    #region IDisposable

    // has to be called in nearly all cases, otherwise lines can be left dangling around,
    // however, use with care and call this only if no other reference to line exists
    public override void Dispose()
    {
      try
      {
        m_Id = InvalidId;
        ChangeVersion = 0;
          
        // The name stays readable for diagnostics. The id of 0 makes IsAlive false, and the other
        // fields are reset so stale references fail visibly.
        m_Name = "<deleted:" + m_Name + ">";
        m_TypeData = TypeDataFactory.Instance.InvalidType;
        RefId = NoSubPartRef;
        StoredRemanence = ParameterArea.NOT_ASSIGNED;
      }
      finally
      {
        // Base disposal always runs, even if resetting a field throws.
        base.Dispose();
      }
    }

    /// <summary>
    /// Returns true, if this instance is not disposed.
    /// </summary>
    public override bool IsAlive
    {
      [DebuggerStepThrough] get { return m_Id != InvalidId; }
    }
    #endregion

    private ISystemDataTypeUtilitiesFactory SystemDataTypeUtilitiesFactory
    {
      get { return m_SystemDataTypeUtilitiesFactory ?? (m_SystemDataTypeUtilitiesFactory = new SystemDataTypeUtilitiesFactory()); }
    }

    /// <summary>
    /// This method is only called during BlockInterfaceStorage.AddMember().  
    /// It initializes all properties of this instance, e.g. because they are not 
    /// part of the CreationParameters
    /// </summary>
    /// <param name="cps"></param>
    /// <param name="parentLine"></param>
    /// <param name="member"></param>
    /// <remarks>The call of this method must not create XRef. Instead, the XRef creation is started from
    /// <see cref="ExtensionManager"/>.MergeCrossReferences. The called method <see cref="InitType"/>
    /// invokes <see cref="IStructuralConstantManager"/>.AddUsages()</remarks>
    public void Init(CreationParameters cps, ILineContainer parentLine, Member member)
    {
      IDeclaration decl = Declaration;
      StoredSection = parentLine.Section;

      //Member creation number is used to name members generated by the extension, e.g. _1, _2, _3
      bool validateNameByExtension = cps.VerifyWithExtensions && !cps.IsUserReadOnly && cps.IsUserVisible;
      // The extension validates names only for user-visible, writable members when verification is
      // requested. The creation counter feeds generated suffixes such as _1, _2.
      SetName(cps.Name, validateNameByExtension ? member : null, cps.MemberCreationCounter);

      // Overlay members skip the user-flag setup and get their type through SetAsOverlayMember. An
      // overlay that was accepted also skips remanence, accessibility, HMI and set-point setup
      // below.
      if (cps.OverlayMember != null || cps.IsOverlayMember)
      {
        SetAsOverlayMember(cps, member);
      }
      else
      {
        SetFlagInit(MemberFlags.IsUserVisible, cps.IsUserVisible);
        SetFlagInit(MemberFlags.IsUserReadOnly, cps.IsUserReadOnly);
        SetFlagInit(MemberFlags.IsUserDeletable, cps.IsUserDeletable);
        SetFlagInit(MemberFlags.IsCommentUserReadOnly, cps.IsCommentUserReadOnly);
        InitType(cps, member);
      }

      if (!Utilities.IsOverlay(this))
      {
        InitRemanence(cps);
        m_Accessibility = cps.MemberAccessibility;

        SetPointsManager setPointsManager;
        if (IsFirstLevelMember)
        {
          // Operator precedence: && binds tighter than ||. Without extended HMI attributes (and
          // outside system library creation), members are always HMI-accessible, whatever is
          // requested.
          bool isHmiRelevant = cps.IsHMIRelevant && m_Accessibility == Accessibility.NOT_SPECIFIED || 
                               !BlockInterfaceContext.IsCreateSysLibActive && !Declaration.Features.SupportsExtendedHmiAttributes;  // For compatibility

          SetFlagInit(MemberFlags.IsHmiAccessible, isHmiRelevant);
          // Visible also requires accessible, so a non-accessible member is never HMI-visible.
          SetFlagInit(MemberFlags.IsHmiVisible, isHmiRelevant && cps.IsHMIVisible);

          SetFlagInit(MemberFlags.IsHmiReadOnly, cps.IsHMIReadOnly);
        }
        else
        {
          var valueFromParent = member.ParentPrivate as IMember;
          // A parent that is not HMI-accessible leaves all HMI flags of the child at their
          // defaults. Otherwise visibility is inherited as an AND with the parent.
          if (valueFromParent == null || valueFromParent.IsHmiAccessible)  // not accessible completely overwrites all flags
          {
            SetFlagInit(MemberFlags.IsHmiVisible, cps.IsHMIVisible && (valueFromParent == null || valueFromParent.IsHmiVisible));

            SetFlagInit(MemberFlags.IsHmiAccessible, cps.IsHMIRelevant || 
                        !BlockInterfaceContext.IsCreateSysLibActive && !Declaration.Features.SupportsExtendedHmiAttributes); // For compatibility

            // the most specific ReadOnly value is inherited 
            
            IXmlPartLine parent = parentLine as IXmlPartLine;
            // Read-only is only ever switched on here: either requested, or inherited from a
            // read-only parent line.
            if (cps.IsHMIReadOnly || (parent != null && parent.IsHmiReadOnly))
            {
              SetFlagInit(MemberFlags.IsHmiReadOnly, true);
            }
          }
        }
        
        setPointsManager = Declaration.StorageManager.GetSetPoints(true);
        setPointsManager.InitSetPoint(cps, member);
        // Alarm data in paste data is applied only when the pasted type resolved to a valid type.
        if (cps.PasteData != null && 
          !string.IsNullOrEmpty(cps.PasteData.AdditionalTypeInfo) &&
          TypeData.IsValid)
        {
          var alarmsSynch = decl.StorageManager.GetAlarmSynchronizer();
          alarmsSynch.PasteAlarmData(this, cps.PasteData.AdditionalTypeInfo);
        }
      }

      // With extension memory active, every non-temp member is marked as user data.
      if (Section != DOLExternal.Section.Temp && Utilities.IsExtensionMemoryActive(decl))
      {
        SetFlagInit(MemberFlags.IsUserData, true);
      }
      // int.MinValue marks both offsets as not yet computed.
      m_StandardOffset = m_OptimizedOffset = int.MinValue;
      // Init ends with version 1, so flag changes made during initialisation do not count as
      // modifications.
      ResetModificationVersion();
    }

    private void InitType(CreationParameters cps, Member member)
    {
      // paste sends null cps.Type
      string typeName = cps.Type;

      // A pasted member without a type takes the previous line's type if valid, otherwise BOOL.
      if (string.IsNullOrEmpty(typeName))
      {
        ILine prev = Previous;
        typeName = prev != null && prev.TypeData.IsValid ? prev.TypeName : OperandTypeUtilites.AsString(TypeClass.BOOL);
      }

      // With a library element selector, the type name is rewritten as a library block reference.
      // An unparsable name is wrapped with an empty GUID.
      if (cps.PlcLibElementSelector.IsNotEmpty())
      {
        LibBlockRef blockRef = LibBlockRef.ParseReference(typeName);
        typeName = blockRef != null
          ? LibBlockRef.BuildStringRepresentation(blockRef.VersionGuid.ToString(), blockRef.PartName,
            cps.PlcLibElementSelector)
          : LibBlockRef.BuildStringRepresentation(Guid.Empty.ToString(), typeName, cps.PlcLibElementSelector);
      }

      uint proposedLocalID = 0;
      if (cps.PasteData != null)
      {
        proposedLocalID = cps.PasteData.ProposedLocalID;
        // A proposed LID is kept only when the pasted data comes from this same block; from any
        // other block a fresh LID is taken.
        if (proposedLocalID != 0 &&
          cps.PasteData.BlockId != Declaration.BlockLogicObject.GetIpiInstanceId())
        {
          // precaution in case for example an "alias member" (OPC UA paste) is pasted.
          proposedLocalID = 0;
        }
      }

      SetTypeName(typeName, member, proposedLocalID, true, cps);
    }

    private void SetAsOverlayMember(CreationParameters cps, Member member)
    {
      // Find overlay - fail if not found
      uint overlayId = 0;
      ILine overlayLine;
      if (cps.IsOverlayMember)
      {
        overlayLine = Previous;
        if (overlayLine != null)
        {
          // An AT member created without an explicit target overlays the previous line's base if
          // that line is itself an overlay, otherwise the previous line.
          overlayId = overlayLine.OverlayMemberID;
          if (overlayId == 0)
            overlayId = overlayLine.Id;
        }
      }
      else
      {
        overlayLine = Utilities.GetLine(cps.OverlayMember);
        overlayId = overlayLine.Id;
      }

      // IsOverlayAllowed also returns false when there is no previous line. The typed branch
      // relies on that, because overlayLine is used there.
      if (IsOverlayAllowed(overlayId)) // includes check if below first line
      {
        OverlayMemberID = overlayId;
        // An overlay shares memory with its base, so it copies the base's effective remanence.
        StoredRemanence = overlayLine.Remanence;
        InitType(cps, member);
      }
      else
      {
        // A rejected AT member keeps no usable type: it gets an invalid "AT construct" type with a
        // medium error category plus a type error on the member.
        ITypeDataPrivate invalidTypeData =
          TypeDataFactory.Instance.CreateFromRid(Context, "AT construct", RId2.Undef);
        CompilerMessage error = CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed",
          "AT construct");
        m_TypeData = invalidTypeData.SetToInvalid(error, TypeErrorCategory.Medium);
        SetTypeError(error);
      }
    }

    /// <summary>
    /// Filters the remanence depending on a lot of rules.
    /// </summary>
    /// <param name="cps"></param>
    private void InitRemanence(CreationParameters cps)
    {
      // The default is VOLATILE. Nested struct members keep this, because only first-level members
      // store a remanence.
      StoredRemanence = ParameterArea.VOLATILE;

      if (!IsFirstLevelMemberFB)
        return; // remanence of a struct member matters only for member regarding HMI

      IDeclaration decl = Declaration;
      // A block with global remanence keeps every member volatile here; the getter derives the
      // effective value.
      if (decl.HasGlobalRemanence)
        return;

      if (decl.IsSharedDB)
      {
        // Shared DBs accept only RETAIN_OPERATION_DATA from the creation parameters; every other
        // request stays VOLATILE.
        if (cps.Remanence == ParameterArea.RETAIN_OPERATION_DATA)
        {
          // explicitly set because it can also happen during creation
          StoredRemanence = cps.Remanence;
        }
      }
      else
      {
        // NOT_ASSIGNED, NONE and any temp member keep the volatile default.
        if (cps.Remanence != ParameterArea.NOT_ASSIGNED && cps.Remanence != ParameterArea.NONE &&
            Section != DOLExternal.Section.Temp)
        {
          // else don't set, keep remanence
          StoredRemanence = cps.Remanence;
        }
      }

      // The chain is ordered and only the first matching rule applies. For example, a constant is
      // always volatile, even if another rule would also match.
      if (Section == DOLExternal.Section.Constant)
        StoredRemanence = ParameterArea.VOLATILE;
      else if (Section == DOLExternal.Section.InOut && TypeData.IsComplexType())
        StoredRemanence = decl.IsClassicPLC ? ParameterArea.RETAIN : ParameterArea.VOLATILE;
      else if (StoredRemanence == ParameterArea.RETAIN && Utilities.IsExtensionMemoryActive(decl))
        StoredRemanence = ParameterArea.VOLATILE;
      else if (StoredRemanence == ParameterArea.RETAIN_OPERATION_DATA && !decl.Features.SupportsSingleMemberRetainableData)
        StoredRemanence = ParameterArea.VOLATILE;
      else if (StoredRemanence == ParameterArea.RETAIN && decl.IsPlusPLC && decl.IsFailsafe)
        StoredRemanence = ParameterArea.VOLATILE;
      else if (cps.Remanence == ParameterArea.NOT_ASSIGNED &&
        m_TypeData.OperandType.IsIECCounter() &&
        decl.SymbolicAccessOnly &&
        decl.BlockTypeFamily != BlockTypeFamily.SDB)
      {
        StoredRemanence = ParameterArea.RETAIN_OPERATION_DATA;
      }

      // Must run after StoredRemanence is final, since the byte-bool width depends on RETAIN.
      FixByteBoolsInCreateSysLib();
      CheckErrorForRemanenceOfSystemDataType(StoredRemanence, this);
    }

    internal void SetFlagInit(MemberFlags flag, bool state)
    {
      if (state)
      {
        MemberFlags = MemberFlags | flag;
      }
      else
      {
        MemberFlags = MemberFlags & ~flag;
      }
    }

    public bool IsOverlayAllowed(uint overlayMemberId)
    {
      // Can overlay only line directly before it, or a line that overlays the same overlay-member as the line before.
      if (!IsFirstLevelMember)
        return false;

      if (Section == DOLExternal.Section.Constant)
        return false;

      IDeclaration decl = Declaration;
      if (!Utilities.AreOverlayMembersAllowed(decl))
        return false;

      ILine overlayLine = ContainingPart.FindMemberById(overlayMemberId);
      if (overlayLine == null)
        return false;
      // With symbolic-only access, only a RETAIN base can be overlaid.
      if (decl.SymbolicAccessOnly && overlayLine.Remanence != ParameterArea.RETAIN)
        return false;

      ILine prev = Previous;
      if (prev == null)
        return false;

      uint prevOverlayId = prev.OverlayMemberID;
      if (prev.Id == overlayMemberId)
      {
        // The directly preceding line may be the overlay base only if it is not itself an overlay.
        return prevOverlayId == 0;
      }

      // Otherwise the preceding line must overlay the same base, which lets several overlays stack
      // after one base.
      return prevOverlayId != 0 && prevOverlayId == overlayMemberId;
    }

    #region Properties

    /// <summary>
    /// Returns the internal id of this line.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public uint Id
    {
      get { return m_Id; }
    }

    /// <summary>
    /// Returns the id-path to this member.
    /// </summary>
    public override MemberID MemberID
    {
      get
      {
        // The id path is built once from the parent and cached. SetInternalID updates only the
        // last id in it.
        if (m_MemberID.IsEmpty())
        {
          var parent = Parent;
          m_MemberID = MemberID.Build(parent != null ? parent.MemberID : MemberID.Root, Id);
        }
        return m_MemberID;
      }
    }

    public void UpdateBaseParent()
    {
      SetFlagInit(MemberFlags.BaseParentValid, true);
    }

    /// <summary>
    /// Provides direct access to the next member without having to go 
    /// through the parent.
    /// </summary>
    /// <returns>The next sibling.</returns>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ILine Next
    {
      get { return m_ContainingPart.LineCollection.GetNextLine(this); }
    }

    /// <summary>
    /// Provides direct access to the previous member without having to go 
    /// through the parent.
    /// </summary>
    /// <returns>The previous sibling.</returns>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ILine Previous
    {
      get { return m_ContainingPart.LineCollection.GetPreviousLine(this); }
    }

    /// <summary>
    /// Returns the type's display name
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string TypeName
    {
      get { return TypeData.DisplayName; }
    }

    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override bool IsSection
    {
      get { return TypeData == TypeDataFactory.Instance.SectionType; }
    }

    /// <summary>
    /// Gets the owner of the line's structure.
    /// </summary>
    public override IDeclaration Declaration
    {
      [DebuggerStepThrough] get { return m_ContainingPart == null ? null : m_ContainingPart.StorageManager.Declaration; }
    }

    /// <summary>
    /// If it is a first-level member.
    /// May be member of a FC with a parameter of datatype STRUCT
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsFirstLevelMember
    {
      get { return m_ContainingPart is XmlDatatypePart || IsFirstLevelMemberFB; }
    }

    /// <summary>
    /// If it is a first-level member.
    /// May be member of a FB or a DB. Not from a FC parameter of datatype STRUCT.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsFirstLevelMemberFB
    {
      get { return m_ContainingPart is IXmlSectionPart || m_ContainingPart is XmlDBPart; }
    }

    #region offsets

    // offsets are returned as signed value: negative value indicates DB-absolute addressing

    /// <summary>
    /// Offset within the structure part.
    /// Only relevant during the construction of the Block Interface
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override int StandardOffset
    {
      get { return m_StandardOffset; }
      set { m_StandardOffset = value; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int OptimizedOffset
    {
      get { return m_OptimizedOffset; }
      set { m_OptimizedOffset = value; }
    }

    #endregion

    #region MemberContext

    /// <summary>
    /// Gets the memberContext to be used to construct the Member of the specified childrenPart.
    /// </summary>
    /// <param name="childrenPart"></param>
    /// <returns></returns>
    public MemberContext GetChildMemberContext(XmlStructuralPartBase childrenPart)
    {
      MemberContext parentContext = ContainingPart.MemberContext;
      XmlPartRoot root = childrenPart as XmlPartRoot;
      if (root != null)
        return MemberContext.Create(parentContext, root);
      else if (IsFirstLevelMemberFB && NeedMemberContext(parentContext))
        return MemberContext.Create(parentContext, this);
      else
        return parentContext;
    }

    private static bool NeedMemberContext(MemberContext context)
    {
      // A fixed remanence of 255 always needs its own member context.
      if ((int)context.FixedRemanence == SpecialFixedRemanence)
        return true;
      else if (context.IsRootContext && !context.IsClassicPLC)
      {
        IDeclaration declaration = context.Declaration;
        // Root contexts on non-classic PLCs need one only for FBs and OBs, never for instance DBs.
        if (declaration.IsInstanceDB)
          return false;
        else
        {
          var family = declaration.BlockTypeFamily;
          return family == BlockTypeFamily.FB || family == BlockTypeFamily.OB;
        }
      }
      else
        return false;
    }

    #endregion

    /// <summary>
    /// section of this member
    /// </summary>
    public override DOLExternal.Section Section
    {
      get { return StoredSection; }
    }

    /// <summary>
    /// Backing store for <see cref="Section"/>
    /// </summary>
    private DOLExternal.Section StoredSection
    {
      get { return (DOLExternal.Section)m_Section; }
      set { m_Section = (byte)value; }
    }

    /// <summary>
    /// remanence of this member
    /// </summary>
    public ParameterArea Remanence
    {
      get
      {
        // Section lines themselves never have a remanence.
        if (IsSection)
          return ParameterArea.NOT_ASSIGNED;

        MemberContext context = Context;

        // On classic PLCs every member reports RETAIN, whatever is stored.
        if (context.IsClassicPLC)
          return ParameterArea.RETAIN;

        IDeclaration declaration = Declaration;
        if (declaration.BlockTypeFamily == BlockTypeFamily.INSTANCE_DATA_BLOCK)
        {
          // Instance DBs report RETAIN unless they sit inside a symbolic-access block, where they
          // are always VOLATILE.
          if (!context.InsideSymbolicAccessBlock)
            return ParameterArea.RETAIN;
          else
            return ParameterArea.VOLATILE;
        }

        ILine firstLevelMember = GetFirstLevelMember(declaration);
        if (firstLevelMember == null) // empty group?
          return ParameterArea.VOLATILE; // no first level member
        // Without symbolic access, the stored value is used only when the first-level member sits
        // in a section directly below the declaration. Every other case reports RETAIN.
        if (!context.InsideSymbolicAccessBlock)
        {
          bool isSE = false;
          ILineContainer rootSection = firstLevelMember.Parent;
          if (rootSection != null && rootSection.IsSection)
            isSE = rootSection.Parent == null;
          if (!isSE)
            return ParameterArea.RETAIN;
        }

        // Nested members report the value stored on their first-level ancestor, not their own
        // stored byte.
        ParameterArea remanence = ((IXmlPartLine) firstLevelMember).StoredRemanence;

        // An unassigned stored value is read as VOLATILE.
        if (remanence == ParameterArea.NOT_ASSIGNED)
          remanence = ParameterArea.VOLATILE;
        if (remanence == ParameterArea.VOLATILE)
        {
          // Volatile temps report NOT_ASSIGNED. Volatile members of a retained shared DB report
          // RETAIN_OPERATION_DATA.
          if (Section == DOLExternal.Section.Temp)
            remanence = ParameterArea.NOT_ASSIGNED;
          else if (declaration.BlockTypeFamily == BlockTypeFamily.SHARED_DATA_BLOCK && 
            Utilities.IsDbRetained(declaration))
            remanence = ParameterArea.RETAIN_OPERATION_DATA;
        }

        return remanence;
      }
    }

    private ILine GetFirstLevelMember(IDeclaration decl)
    {
      if (IsFirstLevelMember)
        return this;

      var parent = this as ILineContainer;
      // In a data block the walk climbs until the parent is the declaration itself. Otherwise
      // it stops below the first section line, whose child is the first-level member.
      if (decl.BlockTypeFamily == BlockTypeFamily.DATA_BLOCK)
      {
        while (parent.Parent != decl && parent.Parent != null)
          parent = parent.Parent;
      }
      else
      {
        while (parent.Parent != null && !parent.Parent.IsSection)
          parent = parent.Parent;
      }

      // Null when the walk ends on a container that is not a line, for example an empty group.
      return parent as ILine;
    }

    /// <summary>
    /// What is actually stored in the member.
    /// </summary>
    public ParameterArea StoredRemanence
    {
      get { return (ParameterArea) m_Remanence; }
      set { m_Remanence = (byte) value; }
    }

    /// <summary>
    /// Sets the remanence of the Member to the new value.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// Thrown when the value is set to NONE or NOT_ASSIGNED.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown when the operation or the member does not allow such setting.
    /// </exception>
    public void SetRemanence(ParameterArea newRemanence)
    {
      // RETAIN_OPERATION_DATA is checked against the block features and then handled like
      // VOLATILE. Any other value (for example RETAIN) is rejected for shared DBs first.
      switch (newRemanence)
      {
        case ParameterArea.RETAIN_OPERATION_DATA:
          if (!Declaration.Features.SupportsSingleMemberRetainableData)
            throw new NotSupportedException("retain not allowed on block: " + Declaration);
          goto case ParameterArea.VOLATILE;

        // NOT_ASSIGNED and NONE are never accepted as explicit values.
        case ParameterArea.NOT_ASSIGNED:
        case ParameterArea.NONE:
          throw new ArgumentException(string.Format("Not supported remanence: {0}", newRemanence), "newRemanence");
        default:
          if (Declaration.IsSharedDB)
            throw new ArgumentException("Only the values Retain or Volatile are allowed for sharedDBs.", "newRemanence");
          goto case ParameterArea.VOLATILE;

        case ParameterArea.VOLATILE:
        {
          // Remanence is stored on first-level members only; nested members take it from their
          // first-level ancestor.
          if (!IsFirstLevelMember)
            throw new InvalidOperationException("Must be a first-level member!");

          if (Section == DOLExternal.Section.Temp)
            throw new InvalidOperationException("The temp variable '" + Name + "' is not allowed to have a remanence value!");

          ParameterArea oldValue = StoredRemanence;
          // Setting the current value is a no-op: no dirty flag and no error check.
          if (oldValue == newRemanence)
            return;

          StoredRemanence = newRemanence;
          SetDirty();

          CheckForError(StoredRemanence, oldValue);
        }
          break;
      }
    }

    private void CheckForError(ParameterArea storedRemanenceValue, ParameterArea oldRemanenceValue)
    {
      // Only a change away from RETAIN can break overlays, because IsOverlayAllowed demands a
      // RETAIN base under symbolic access.
      if (storedRemanenceValue != ParameterArea.RETAIN && oldRemanenceValue == ParameterArea.RETAIN)
      {
        // Set error, if members are overlayed to a line that is no longer RETAIN
        for (ILine overlayLine = Next; overlayLine != null; overlayLine = overlayLine.Next)
        {
          // Followers are contiguous, so the scan ends at the first line that does not overlay
          // this one.
          if (overlayLine.OverlayMemberID != Id)
            break;

          CompilerMessage message = CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed", "AT construct");
          Declaration.SetError(overlayLine.MemberID, MemberProperty.Type, message);
        }
      }

      // Remanence limits for system data types are checked again on this line and all its
      // descendants after every remanence change.
      var memberStructuralView = Declaration.GetService<IMemberStructuralView>();
      ValidateTypes(this, memberStructuralView);
    }
    
    private void ValidateTypes(ILine line, IMemberRoot memberStructuralView)
    {
      ValidateType(line, memberStructuralView);

      foreach (ILine child in line.Lines)
      {
        ValidateTypes(child, memberStructuralView);
      }
    }

    private void ValidateType(ILineContainer line, IMemberRoot memberStructuralView)
    {
      // Only system data types carry remanence restrictions, so other lines are skipped without a
      // lookup.
      if (!line.TypeData.IsSystemDataType())
        return;

      var member = memberStructuralView.Find(line.MemberID) as IMemberPrivate;
      // Rebuilt with resetError false and validateOnly true, so existing type errors stay and
      // storage is not written.
      if (member != null)
        BuildLine(member, false, true);
    }

    private void CheckErrorForRemanenceOfSystemDataType(ParameterArea storedRemanenceValue, ILine line)
    {
      var typeData = line.TypeData;
      if (!typeData.IsSystemDataType())
        return;
      
      var allowedRemanences = GetAllowedRemanencesForSystemDataType(typeData);
      // A system data type whose allowed remanences do not include the stored value gets a type
      // error on the member. The stored value itself stays.
      if (!allowedRemanences.Contains(storedRemanenceValue))
      {
        CompilerMessage message = CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed",
          "ResolvedSymbol");
        Declaration.SetError(line.MemberID, MemberProperty.Type, message);
      }
    }

    private IReadOnlyCollection<ParameterArea> GetAllowedRemanencesForSystemDataType(ITypeDataPrivate typeData)
    {
      var utilities = GetSystemDataTypeUtilities(typeData);
      return utilities.GetAllowedRemanences();
    }

    private ISystemDataTypeUtilities GetSystemDataTypeUtilities(ITypeDataPrivate typeData)
    {
      return SystemDataTypeUtilitiesFactory.GetSystemDataTypeUtilities(typeData);
    }

    public ParameterAccess ParameterAccess
    {
      get
      {
        if (!IsAlive)
          return ParameterAccess.NOT_ASSIGNED;

        // Parameter passing depends on the storage root's block type. An unknown kind throws.
        InterfaceContext context = ContainingPart.StorageRootPart.BlockType;
        switch (context)
        {
          case InterfaceContext.FUNCTION_BLOCK:
          case InterfaceContext.FUNCTION_BLOCK_RELATED_DATA_BLOCK:
            return ParameterAccess.INPUT_OUTPUT;
          case InterfaceContext.DATA_TYPE:
            if (!TypeData.IsValid || TypeData.IsType(TypeClass.VOID) || Section == DOLExternal.Section.Constant)
              return ParameterAccess.NOT_ASSIGNED;
            else if (Section != DOLExternal.Section.Temp)
              return ParameterAccess.INPUT;
            else
              return GetTempSectionPassing();
          case InterfaceContext.FUNCTION:
          case InterfaceContext.ORGANIZATION_BLOCK:
          case InterfaceContext.GLOBAL_DATA_BLOCK:
            return GetParameterAccessInWithStaticSection();

          default:
            throw new System.NotSupportedException("not supported:" + context);
        }
      }
    }

    private ParameterAccess GetParameterAccessInWithStaticSection()
    {
      if (!TypeData.IsValid)
        return ParameterAccess.NOT_ASSIGNED;

      DOLExternal.Section section = Section;
      if (section == DOLExternal.Section.Temp)
      {
        return GetTempSectionPassing();
      }
      else if (section == DOLExternal.Section.Constant)
      {
        return ParameterAccess.NOT_ASSIGNED;
      }

      switch (TypeData.OperandType)
      {
        case TypeClass.ARRAY:
        case TypeClass.STRING:
        case TypeClass.STRUCT:
          // Arrays, strings and structs in static, or as the return value, are passed by variable
          // DB; elsewhere they are passed as input.
          if (section == DOLExternal.Section.Static || Id == ReturnValueId)
            return ParameterAccess.INPUT_VARIABLE_DB;
          else
            return ParameterAccess.INPUT;
        case TypeClass.PLC_POINTER:
        case TypeClass.BRIVOBEX_POINTER_PLUS:
          return ParameterAccess.INPUT;
        case TypeClass.UNDEF:
          if (!IsSection)
            return ParameterAccess.NOT_ASSIGNED;
          return ParameterAccess.INPUT_OUTPUT;

        default:
          if (section == DOLExternal.Section.InOut)
          {
            // A complex top-level IN_OUT is passed as input under symbolic access, as a standard
            // variable on classic PLCs and as optimized otherwise.
            if (MemberID.Depth == 1 && TypeData.IsComplexType() && !IsSection)
            {
              MemberContext context = this.Context;
              if (context.InsideSymbolicAccessBlock)
                return ParameterAccess.INPUT;
              else if (context.IsClassicPLC)
                return ParameterAccess.INPUT_VARIABLE_STD;
              else
                return ParameterAccess.INPUT_VARIABLE_OPT;
            }
          }
          return ParameterAccess.INPUT_OUTPUT;   // simple parameter
      }
    }

    private ParameterAccess GetTempSectionPassing()
    {
      if (TypeData.IsReference)
        return ParameterAccess.INPUT_VARIABLE_REF;

      switch (TypeData.OperandType)
      {
        case TypeClass.PLC_POINTER:
        case TypeClass.BRIVOBEX_POINTER_PLUS:
          return ParameterAccess.INPUT_VARIABLE_REF;
        case TypeClass.POINTER:
        case TypeClass.ANY_POINTER:
        case TypeClass.VARIANT:
          // Pointer, ANY and VARIANT temps are passed by reference, except arrays of them, which
          // are passed as ANY.
          if (!TypeData.IsArray)
            return ParameterAccess.INPUT_VARIABLE_REF;
          break;
        case TypeClass.UNDEF:
          return ParameterAccess.NOT_ASSIGNED;
      }
      return ParameterAccess.INPUT_VARIABLE_ANY;
    }

    /// <summary>
    /// Backing store for Accessibility property.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Accessibility Accessibility
    {
      get { return m_Accessibility; }
      set { m_Accessibility = value; }
    }

    public bool SetAccessibility(Accessibility accessibility)
    {
      Accessibility oldAccessibility = m_Accessibility;
      if (oldAccessibility == accessibility)
        return false;

      // The change is wrapped in a transaction tagged with accessibility, so it is recorded and
      // published as one step.
      using (Declaration.Transaction(MemberProperty.MemberAccessibility, Section, null))
      {
        m_Accessibility = accessibility;
        SetDirty();
      }
      return true;
    }

    /// <summary>
    /// Returns the member's name
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override string Name
    {
      get { return m_Name; }
    }

    /// <summary>
    /// Methode is used to change the name of Member.
    /// If the given name is empty, a new name is generated.
    /// </summary>
    /// <param name="newName"></param>
    /// <param name="member"></param>
    /// <param name="memberCreationNumber"></param>
    /// <returns></returns>
    public bool SetName(string newName, Member member = null, int memberCreationNumber = 0)
    {
      IDeclaration decl = Declaration;
      bool isEmptyName = false;

      // newName can actually be null
      newName = newName != null ? newName.RemoveInvalidCharacters(true).Trim() : null;
      CompilerMessage error = null;
      if (newName.IsNotEmpty())
      {
        if (!IECPLUtilities.ValidateName(ref newName))
        {
          error = CompilerErrorFactory.CreateNameCharNotAllowedError();
        }
      }
      else
      {
        var section = Section;
        // An empty name is replaced by a unique generated one: "Element" for sectionless or
        // VAR_IN_OUT members, otherwise the section's name.
        if (section == DOLExternal.Section.None || section == DOLExternal.Section.Var_In_Out)
          newName = "Element";
        else
          newName = MemberUtilities.AsString(section);
        newName = ContainingPart.GenerateUniqueName(null, newName, 0, new MemberID());
        isEmptyName = true;
      }

      if (newName == m_Name)
        return false;

      using (decl.Transaction())
      {
        string oldName = m_Name;
        // The containing part may adjust the name further, for example for uniqueness, so the
        // stored value can differ from newName.
        m_Name = ContainingPart.ChangeName(this, newName, isEmptyName, memberCreationNumber);

        // On first naming (old name null), the rename side effects below are skipped but the name
        // is still validated.
        if (oldName != null)
        {
          // The part may map the request back to the current name; then nothing changes and false
          // is returned.
          if (oldName == m_Name)
            return false;

          SetDirty();

          if (IsExternalType())
          {
            if (TypeData.IsReference)
              ContainingPart.StorageManager.ExternalTypeReferenceManager.UpdateXRefLocation(this);
            else
              ContainingPart.StorageManager.ExternalTypeInstanceManager.UpdateXRefLocation(this);
          }

          decl.UpdateTimeStamps(DeclarationChanges.Name, Section, this, true);

          // Multi-instances and alarm members keep alarm data keyed to their name, so alarms are
          // resynchronised on rename.
          if (TypeData.IsMultiInstance || TypeData.IsAlarm())
          {
            IAlarmSynchronizer alarmsSynch = ContainingPart.StorageManager.GetAlarmSynchronizer();
            alarmsSynch.SynchronizeAlarmsOfFB(this, null, false);
          }
        }
        ValidateNameByExtension(member, ref error);
        decl.SetError(MemberID, MemberProperty.Name, error);
      }
      return true;
    }

    private void ValidateNameByExtension(Member member, ref CompilerMessage error)
    {
      // Members that are null, user read-only or hidden are never checked by name-validation
      // extensions.
      if (member == null || IsUserReadOnly || !IsUserVisible)  // only for pure user members, but not for macro-generated members
        return;

      var extensionManager = Declaration.GetExtensionManager();
      ClientInfo info = extensionManager.ExecuteNameValidationExtensions(member, Name);
      if (info != null)
      {
        error = new CompilerMessage(info);
      }
    }

    public void ValidateName(bool includeStructs, bool checkExtension = false)
    {
      ValidateName(MemberID);

      if (checkExtension)
        Declaration.GetExtensionManager().ValidateName(this);

      // Children of external types are owned by the type and are not revalidated here.
      if (includeStructs && MemberCount != 0 && !IsExternalType())
      {
        foreach (IXmlPartLine line in Lines)
          line.ValidateName(true, checkExtension);
      }
    }

    public void ValidateName(MemberID memberId)
    {
      string name = Name;
      ICompileMessage message;

      if (!IECPLUtilities.ValidateName(ref name))
      {
        message = CompilerErrorFactory.CreateNameCharNotAllowedError();
      }
      else
      {
        message = Declaration.GetError(memberId, MemberProperty.Name);
        // A syntax error recorded earlier is dropped once the current name validates. Any other
        // stored name error is kept.
        if (message != null && message.FeedbackMessageId == "MsgNameSyntax")
        {
          // was syntactically OK but got modified to be OK (i.e. removing whitespaces at the end)
          message = null;
        }
      }

      Declaration.SetError(memberId, MemberProperty.Name, message);
    }

    public override ILineContainer Parent
    {
      get
      {
        IXmlStructuralPartBase containingPart = ContainingPart;
        XmlStructurePart asStruct = containingPart as XmlStructurePart;
        // A struct's children report their parent line. The root part of a non-shadow storage
        // reports the declaration, and any other part reports null.
        if (asStruct != null)
          return asStruct.ParentLine;
        else if (!(containingPart.StorageManager is StorageManagerShadow) && 
          ReferenceEquals(containingPart, containingPart.StorageManager.Root))
          return Declaration;
        else // find another way
          return null;
      }
    }

    // part affiliation
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IXmlStructuralPartBase ContainingPart
    {
      [DebuggerStepThrough] get { return m_ContainingPart; }
      protected set { m_ContainingPart = value; }
    }

    /// <summary>
    /// for multiple instances - returns the root-part of the struct
    /// </summary>
    public override IXmlStructuralPartBase ChildrenPart
    {
      get
      {
        IXmlStructuralPartBase containingPart = ContainingPart;
        if (containingPart == null)
          return null;

        ITypeDataPrivate typeData = TypeData;

        // External reference types keep their children in the reference manager, addressed by
        // RefId.
        if (typeData.IsReference && typeData.IsExternalType)
          return containingPart.StorageRootPart.ExternalTypeReferenceManager.GetSubPart(RefId);

        IXmlStructuralPartBase result = containingPart.StorageRootPart.GetSubPart(this, true);
        // A block part without a stored sub part gets a section part created on demand, except for
        // the return value line.
        if (result == null && containingPart is XmlBlockPart && 
          Id != ReturnValueId) // the (main)block itself is the part root for a Section-line, not the SectionPart this "part"
        {
          result = new XmlSectionPart(this);
        }

        // Only section lines expose a section part as children.
        if (!IsSection && result is XmlSectionPart)
          return null;

        // A valid external type must map to a part root and an internal type must not; a mismatch
        // throws.
        if (result != null && typeData.IsValid && typeData.IsExternalType != result is XmlPartRoot)
          throw new BlockInterfaceException(string.Format(
            "[{0}] {1}: wrong sub part type found at {2}: {3}", Id, Name, RefId, result));

        return result;
      }
    }

    /// <summary>
    /// provides a mechanism to indicate changed data
    /// </summary>
    public void SetDirty()
    {
      // ChangeVersion is a byte and wraps from 255 to 0 in unchecked arithmetic.
      ++ChangeVersion;
      ContainingPart.SetDirty(true);
    }

    /// <summary>
    /// This is basically a part time stamp It is needed to determine if downward
    /// references are still valid, and it is used to protect against erroneous
    /// construction of clients on the outside.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte ChangeVersion { get; set; }

    /// <summary>
    /// Resets the modification version of the line
    /// resets to "1" to be different from line objects created anew
    /// </summary>
    public void ResetModificationVersion()
    {
      // Version 1 distinguishes a reset line from a new one, whose version starts at 0. Dispose
      // also sets it back to 0.
      ChangeVersion = 1;
    }

    /// <summary>
    /// Get the multiple instance layout for a given member
    /// </summary>
    /// <returns>the layout</returns>
    public IMultiFBLayout GetMultiInstanceLayout()
    {
      return MemoryLayoutFactory.Instance.CreateMultiInstanceLayout(this);
    }

    #endregion

    #region storing TypeData and parts

    /// <summary>
    /// The member's TypeData
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override ITypeDataPrivate TypeData
    {
      get { return m_TypeData; }
    }

    /// <summary>
    /// updates from member (clients encapsulate into Member.SetTypeData())
    /// used in CreationUtilities
    /// </summary>
    public void SetTypeData(ITypeDataPrivate td, ICoreObject relatedBlock = null)
    {
      m_TypeData = td;
      // The type data is bound back to this line and the optional related block right after it is
      // stored.
      td.SetLineContext(this, relatedBlock);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public MemberContext Context
    {
      get { return m_ContainingPart == null ? null : m_ContainingPart.MemberContext; }
    }

    /// <summary>
    /// This is called when m_constants changes. No form of access could prevent this from
    /// happening. This is also used as a way to create from scratch from the TypeName.
    /// The member needs to be transformed to the "new" type. Most notably the the signature
    /// of the block changes, and thus this models often needs to be recreated wholesale.
    /// </summary>
    /// <param name="newType"></param>
    /// <param name="member"></param>
    /// <param name="proposedLocalID">if > 0 then try to use this id instead of the next free LID</param>
    /// <param name="createConstUsages">true if constants usage has to be created</param>
    /// <param name="creationParameters"></param>
    /// <param name="cleanupUnusedTypes">false keeps the usages and sub parts of the old type (no CleanupOldType)</param>
    /// <remarks>XRef crossReferences: If called originally from Member.SetTypeName(), XRef is created/updated by
    /// <see cref="MemberExtension"/>.SetTypeName() via <see cref="StorageManagerShadow"/>.MergeCrossRef().
    /// Since MemberExtensions are not involved in factory operations like paste etc., these dependend changes
    /// invoked by an added member have to be covered here. Affected are methods
    /// <see cref="IStructuralConstantManager"/>.AddUsages(lid, newType, messageId, constants) and RemoveUsages()
    /// ==> calling <see cref="IXCrossReferenceHandler"/>.AddCrossReferences() and RemoveCrossReferences().
    /// Also handled here are updates of the UDT's LocalID on changed usage of synchronous structural constants
    /// (method <see cref="CreateLId"/>).</remarks>
    public void SetTypeName(string newType, IMemberPrivate member, uint proposedLocalID = 0, bool createConstUsages = true, CreationParameters creationParameters = null, bool cleanupUnusedTypes = true)
    {
      if (member == null)
        throw new ArgumentNullException("member");

      IStorageManager storageMgr = ContainingPart.StorageManager;
      IDeclaration decl = storageMgr.Declaration;

      // A null type becomes an empty string; non-null names are cleaned, trimmed and cut to 4096
      // characters.
      if (newType == null)
        newType = string.Empty;
      else
      {
        newType = newType.RemoveInvalidCharacters(true).Trim();
        if (newType.Length > MaxTypeNameLength)
          newType = newType.Remove(MaxTypeNameLength);
      }

      IXRefDataBaseSynchronization xRefDataBaseSynchronization =
        IecplXRefSupportUtil.LoadXRefDataBaseSynchronizationService(decl.WorkingContext);
      using (xRefDataBaseSynchronization.EnableXRefSynchronisationOnIdentAdaption())
      {
        using (decl.Transaction())
        {
          IDictionary<string, string> constants = creationParameters?.PasteData?.Constants;
          ITypeDataPrivate oldTypeData = TypeData;
          // Constant usages of the old type are removed first; the returned constants are then
          // used to build the new type. The shared invalid placeholder has no usages.
          if (createConstUsages && !ReferenceEquals(oldTypeData, TypeDataFactory.Instance.InvalidType))
          {
            var typeValidationError = oldTypeData.TypeError ?? decl.GetError(MemberID, MemberProperty.Type);
            constants = storageMgr.StructuralConstantManager.RemoveUsages(MemberID, newType, typeValidationError?.FeedbackMessageId, constants);
          }
          var newTypeData = TypeDataFactory.Instance.Create(Context, newType, null, this, createConstUsages, constants);

          // Same display name, validity and library reference counts as no change. An early return
          // here skips the rebuild, unless the new type uses constants.
          if (IsSameTypeData(oldTypeData, newTypeData) && !newTypeData.UsesConstants)
            return;

          bool wasSetPoint = false;
          DOLExternal.Section oldSection = Section;

          SetPointsManager setPointsManager = storageMgr.GetSetPoints(true);
          if (!ReferenceEquals(oldTypeData, TypeDataFactory.Instance.InvalidType))
          {
            wasSetPoint = IsSetPoint;
            // Local set points that do not fit the new type are deleted before the type is
            // swapped. The previous set-point state is restored after the rebuild.
            setPointsManager?.DeleteLocalSetPoints(this, newTypeData);

            // Offsets are rebuilt and collected events are fired before the type changes, while
            // the old layout still applies.
            if (decl.HasOffsets && ModelHelper.NeedFreeVersionElement(oldSection))
            {
              decl.UpdateTimeStamps(Timestamps.REBUILD_OFFSETS);
              decl.EventBroker.FireCollectedEvents();
            }

          }

          // Read before SetTypeData, because the old external type is needed to decide whether
          // cleanup is required.
          var oldExternalType = oldTypeData.GetExternalType();
          SetTypeData(newTypeData);

          // Structured old types leave sub parts behind. These are cleaned up only when the
          // external type actually changed, so a value type changing between the same UDT keeps
          // its parts.
          if (cleanupUnusedTypes && !oldTypeData.IsReference &&
            NeedsCleanupBeforeBuilding(oldTypeData.OperandType) &&
            !ReferenceEquals(oldExternalType, newTypeData.GetExternalType()))
          {
            ContainingPart.CleanupOldType(this, oldTypeData, false, false);
          }

          // An invalid type is only recorded as an error. The return value is never rebuilt or
          // renumbered here.
          if (!newTypeData.IsValid)
            SetTypeError(newTypeData.TypeError);
          else if (Id != ReturnValueId)
          {
            // resetError is false on first creation (old type is the invalid placeholder), so
            // errors posted during creation survive.
            BuildLine(member, !ReferenceEquals(oldTypeData, TypeDataFactory.Instance.InvalidType));
            member.ChangeMemberID(this);
          }

          var onlyRenumbering = ContainingPart.SetType(this, oldTypeData, false);
          if (!ReferenceEquals(oldTypeData, TypeDataFactory.Instance.InvalidType))
          {
            // check if struct must be optimized because of last fb member
            if (m_TypeData.IsPlainStruct() && member.ChildrenCount != 0)
            {
              var errors = decl.GetErrors(MemberProperty.Type);
              foreach (var error in errors)
              {
                if (error.FeedbackMessageId == "MsgTypeContainerEmpty")
                {
                  var errorMemberId = error.MemberID;
                  if (errorMemberId.Equals(member.MemberID.OnlyIdPath()))
                  {
                    if (m_TypeData.IsArray && member.MemberViewPrivate.IsDataView())
                    {
                      var firstChild = member.Children?[0];
                      if (firstChild == null || firstChild.ChildrenCount == 0)
                        break;
                    }
                    SetTypeError(null);
                    break;
                  }
                }
              }
            }

            // we have to update all "attached/follower" overlay members
            var memberId = member.MemberID;
            uint id = memberId.LastId;
            ILine overlayLine = Next;
            // Overlay followers sit directly after their base line and store the base's id, so the
            // walk stops at the first line that does not overlay this one. Each follower is
            // rebuilt because its validity depends on the base's new type.
            while (overlayLine != null && overlayLine.OverlayMemberID == id)
            {
              // we know the parentpath, so we don't have to call member.ParentPrivate
              BuildLine(new MemberNav(member.ParentPrivate, (IXmlPartLine) overlayLine), true, true);
              overlayLine = overlayLine.Next;
            }

            // When the part only renumbered the line, listeners are told through a delete/add pair
            // with the new internal id.
            if (onlyRenumbering)
            {
              ChangeInternalID(member);
            }

            OnTypeDataChanged(member, oldTypeData);
            setPointsManager.AdaptSetPointAfterTypeChange(this, wasSetPoint, oldTypeData);

          }
          // Runs for every type change, including the first, and decides whether a new LID is
          // needed.
          CreateLId(oldTypeData, proposedLocalID);

          UpdateAlarms(oldTypeData);

        }
      }
    }

    /// <summary>
    /// Returns whether it might be necessary to clean up the old type, e.g. removing UDT or proxy entries
    /// </summary>
    private bool NeedsCleanupBeforeBuilding(TypeClass oldTypeClass)
    {
      switch (oldTypeClass)
      {
        case TypeClass.ARRAY:
        case TypeClass.ALARM:
        case TypeClass.DERIVED:
        case TypeClass.STRUCT:
        case TypeClass.INSTANCE_DATA_BLOCK:
        case TypeClass.MULTIPLE_INSTANCE_VARIABLE:
          return true;
      }
      return false;
    }

    private static bool IsSameTypeData(ITypeDataPrivate oldTypeData, ITypeDataPrivate newTypeData)
    {
      return oldTypeData.DisplayName == newTypeData.DisplayName &&
        oldTypeData.IsValid == newTypeData.IsValid &&
        oldTypeData.LibBlockRef == newTypeData.LibBlockRef;
    }

    internal void OnTypeDataChanged(IMemberPrivate member, ITypeDataPrivate oldTypeData)
    {
      FixByteBoolsInCreateSysLib();

      IStorageManager storMgr = ContainingPart.StorageManager;
      IDeclaration decl = storMgr.Declaration;
      // Any change to or from a type that can have children, or from an array, changes the
      // structure checksum.
      if (oldTypeData.CanHaveChildren() || oldTypeData.IsArray || m_TypeData.CanHaveChildren())
        decl.UpdateStructureChangeVersion();

      // fire a "type" change property event  - want event before any actions on Member
      decl.UpdateTimeStamps(DeclarationChanges.Type, Section, this, false);

      // Fix info changes first
      if (IsFirstLevelMemberFB && 
        ParameterAccess != ParameterAccess.INPUT_OUTPUT && m_TypeData.IsValid)
      {
        StoredRemanence = ParameterArea.VOLATILE;
        member.RaiseChangedEvent(MemberProperty.Remanence, null, null);

        if (IsHmiAccessible)
        {
          member.RaiseChangedEvent(MemberProperty.IsHmiVisible, null, null);
          member.RaiseChangedEvent(MemberProperty.IsHmiReadOnly, null, null);
        }
      }

      (member.GetService<IUserAttributeService>() as MemberAttributeService)?.UpdateSupportedAttributes();

      if (storMgr.ValuePartManager.AdaptValues(member, oldTypeData))
      {
        member.RaiseChangedEvent(MemberProperty.Value, null, null);

        // Constant start values that changed release the ident manager reference.
        if (Section == DOLExternal.Section.Constant)
          storMgr.ReleaseIdentManagerReference();
      }

      member.InvalidateChildren();
      RaiseChangedEvent(MemberProperty.Type, oldTypeData.DisplayName, TypeName);

      // changes in "block comment" are relevant for FB/FC calls, but not for DB datatypes
      NotifyAboutBlockCommentChange(oldTypeData);

      // array has changed in dimensions (or datatype of array elements) - adapt comments of array elements
      storMgr.CommentPartManager.AdaptCommentsOfArrayElements(member, oldTypeData);

    }

    private void NotifyAboutBlockCommentChange(ITypeDataPrivate oldTypeData)
    {
      // Block comments only exist for external types; when neither side is external, there is
      // nothing to compare.
      if (!oldTypeData.IsExternalType && !m_TypeData.IsExternalType)
        return;

      CoreTextAttribute oldBlockComment = CommentPartManager.GetBlockComment(oldTypeData.GetExternalType());
      CoreTextAttribute newBlockComment = CommentPartManager.GetBlockComment(m_TypeData.GetExternalType());
      if (!ReferenceEquals(oldBlockComment, newBlockComment))
        RaiseChangedEvent(MemberProperty.Comment);
    }

    private void UpdateAlarms(ITypeDataPrivate oldTypeData)
    {
      // Alarms are synchronised for static members and for elementary inputs only.
      if (Section == DOLExternal.Section.Static ||
        Section == DOLExternal.Section.Input && m_TypeData.IsElementary()) // only elementary input can be alarm
      {
        IAlarmSynchronizer alarmSynchronizer = ContainingPart.StorageManager.GetAlarmSynchronizer();
        alarmSynchronizer.SynchronizeAlarmsOfFB(this, oldTypeData, false);
      }
    }

    private void FixByteBoolsInCreateSysLib()  // update TypeData from StoredRemanence in CreateSysLib context
    {
      // In system library creation, a RETAIN byte-bool is reduced to a 1-bit bool.
      if (BlockInterfaceContext.IsCreateSysLibActive && StoredRemanence == ParameterArea.RETAIN && m_TypeData.IsByteBool())
        m_TypeData = m_TypeData.UpdateByteBool(1);
    }

    public void OnStructuralConstantNameChange(IMemberPrivate member, bool globConstNameChanged)
    {
      var decl = Declaration;
      using (decl.Transaction())
      {
        bool oldTypeNameTooLong = m_TypeData.IsTypeNameTooLong();
        m_TypeData.OnStructuralConstantNameChange(member);

        // In case of VariableSize type (string/bitfield): if name becomes too long or short, MemberView must be adopted but not offsets
        if (oldTypeNameTooLong != m_TypeData.IsTypeNameTooLong())
        {
          OnStructuralConstantChange(member, false);
          return;
        }

        SetDirty();
        Timestamps timestamps = Timestamps.INTERFACE;
        // A renamed global constant also touches the global program timestamp, but not for temp
        // members.
        if (globConstNameChanged && member.Section != DOLExternal.Section.Temp)
          timestamps |= Timestamps.PLC_PROGRAM_GLOBAL;
        decl.UpdateTimeStamps(timestamps);
        RaiseChangedEvent(MemberProperty.Type, null, null);
      }
    }

    public void OnStructuralConstantChange(IMemberPrivate member, bool createConstUsages = false)
    {
      SetTypeName(TypeName, member, 0, createConstUsages);

      if (TypeData.StringLength != null)
      {
        // update ChecksumInterface seen in Context-Menu Properties
        Declaration.UpdateStructureChangeVersion();
      }

      // A locked member keeps its layout but is flagged with an extension-memory update error.
      if (member.IsLocked())
      {
        SetFlag(MemberFlags.HasExtensionMemoryUpdateInfo, true);
        SetTypeError(CompilerErrorFactory.CreateTypeError("MsgExtensionMemoryConstUpdatedWhileLocked"));
      }
    }

    public void OnStructuralConstantInvalid(IMemberPrivate member)
    {
      m_TypeData.OnStructuralConstantNameChange(member);
      OnStructuralConstantChange(member, true);
    }

    #endregion

    #region type blanker plugin

    public void UpdateByteBool()
    {
      m_TypeData = m_TypeData.UpdateByteBool(Context.BoolBitSize);
    }

    public void InvalidateType(CompilerMessage error, TypeErrorCategory errorCategory)
    {
      m_TypeData = m_TypeData.SetToInvalid(error, errorCategory);
    }

    /// <summary>
    /// called when constructing model from serialized storage.
    /// </summary>
    /// <returns></returns>
    public ReparseTypeResult TryReparseType()
    {
      // types may become valid after unzipping
      if (TypeData.IsValid)
      {
        // A valid type only needs its simplified array RId refreshed. If it was refreshed, the
        // caller must reassign it.
        if (!m_TypeData.UpdateSimplifiedArrayRId(null))
          return ReparseTypeResult.TypeIsValid;
        else
          return ReparseTypeResult.ReassignArrayRId;
      }

      bool wasValid = m_TypeData.RIdRaw.IsValid;
      bool isStructOrSection = m_TypeData.RIdRaw.IsStructOrSection;
      SetTypeData(m_TypeData.Revalidate(this));

      if (!wasValid)
        return ReparseTypeResult.TypeReparsed;

      // A line with a sub part must end up with a matching kind: a struct with a struct part, or
      // an external type with a part root. Any other combination throws.
      if (RefId != NoSubPartRef)
      {
        if (isStructOrSection && m_TypeData.IsPlainStruct() && ChildrenPart is XmlStructurePart)
          return ReparseTypeResult.TypeIsValid;
        if (m_TypeData.IsExternalType && ChildrenPart is XmlPartRoot)
          return ReparseTypeResult.TypeIsValid;
        throw new BlockInterfaceException(
          string.Format("{0}/{1}: childrenPart is not a XmlStructurePart / not a Struct-type", Declaration, this));
      }
      else // may happen when loading a 3.x project
      {
        if (wasValid)
          return ReparseTypeResult.RIdIsValid;
        else
          return ReparseTypeResult.TypeReparsed;
      }
    }

    /// <summary>
    /// Completes the reparsing - supplying more info from the ITypeDataPlugin
    /// and issueing member change events afterwards
    /// </summary>
    /// <param name="member"></param>
    /// <param name="reparseResult"></param>
    /// <param name="error"> Typevalidation error</param>
    /// <param name="validateOnly"> true if no changes should be saved in storage </param>
    public void StoreReparsedType(IMemberPrivate member, ReparseTypeResult reparseResult, CompilerMessage error, bool validateOnly)
    {
      // Nothing to store when no reparse happened, or when the RId was valid and no error came
      // back.
      if (reparseResult == ReparseTypeResult.NotSet ||
        reparseResult == ReparseTypeResult.RIdIsValid && error == null)
        return;

      if (error != null)
      {
        // for exception safety: don't throw a arbitrary .NET exception - and don't "hide" the wrong type
        if (validateOnly && m_TypeData.IsExternalType)  // if something else, use MsgTypeUnknown
        {
          // switch: keep more specific errors (here for DB, FB reference types and UDTs)
          switch (error.FeedbackMessageId)
          {
            case "MsgTypeRecursion":
            case "MsgTypeContainerEmpty":
            case "MsgSizeOfTypeTooLarge":
            case "MsgTypeDimensionUpperBoundLower":
            case "MsgTypeDimensionInvalidConstant":
            case "MsgTypeRefToMultiple":
            case "MsgTypeRefToNotSupported":
            case "MsgTypeRefToTypeNotAllowed":
            case "MsgTypeRefToTAllowedTypesInSection":
            case "MsgTypeDimensionConstNotFound":
            case "MsgTypeDimensionConstInvalidType":
            case "MsgTypeDimensionLowerBoundTooLow":
            case "MsgTypeDimensionUpperBoundTooHigh":
            case "MsgTypeDynamicDimensionNotAllowed":
            case "MsgTooManyArrayElements":
            case "MsgTypeArrayOfMultiInstanceNotAllowedOnTarget":
            case "MsgTypeArrayOfMultiInstanceNotAllowed":
              break;
            default:
              error = CompilerErrorFactory.CreateTypeError("MsgTypeUnknown", m_TypeData.DisplayName);
              SetTypeError(error);
              break;
          }
        }

        bool isReparsed = reparseResult == ReparseTypeResult.TypeReparsed;
        // An unresolved struct that came back empty frees its RId slot, since no structure can be
        // assigned to it.
        if (isReparsed && error.FeedbackMessageId == "MsgTypeContainerEmpty" && m_TypeData.RId.IsStructOrSection)
        {
          // free/release RId of unresolved type since the structure member cannot be assigned to
          ContainingPart.ReleaseRIdSlot(m_TypeData.RIdRaw, m_TypeData.ArrayOfDtStructIndex);
          SetTypeError(error);
        }
        // handling of invalid symbolic value (can't be compiled now, and can't unexpectedly become valid during compilation)
        else if (error.FeedbackMessageId != "MsgMustBeCompiled" &&
          error.FeedbackMessageId != "MsgUdtMustBeCompiled" &&
          error.FeedbackMessageId != "MsgUdtMissingOffsets" &&
          error.FeedbackMessageId != "MsgMissingOffsets")
        {
          TypeErrorCategory errorCategory =
            (isReparsed ? TypeErrorCategory.External : TypeErrorCategory.Critical);             
          m_TypeData = m_TypeData.SetToInvalid(error, errorCategory);
          return;
        }
      }

      using (Declaration.Transaction(MemberProperty.ProxyUpdateMode, Section, null))
      {
        // after reparse of a array type, RId always is not valid. If there is a RId
        // then no update is needed.
        bool proxyInterfaceChange = false;
        if (RefId != NoSubPartRef)
        {
          proxyInterfaceChange = m_TypeData.UpdateSimplifiedArrayRId(ContainingPart);
          // A refreshed array RId that produced a type error is treated as no change and falls
          // through to the full update.
          if (proxyInterfaceChange && m_TypeData.TypeError != null)
          {
            SetTypeError(m_TypeData.TypeError);
            proxyInterfaceChange = false;
          }
        }

        if (proxyInterfaceChange)
        {
          SetDirty();
          RaiseChangedEvent(MemberProperty.Type, TypeName, TypeName);
        }
        else
        {
          ITypeDataPrivate invalidTypeData =
            TypeDataFactory.Instance.InvalidType;
          ContainingPart.SetType(this, invalidTypeData, false);
          OnTypeDataChanged(member, invalidTypeData);

          // register new type in offset manager.
          SetPointsManager setPointsManager = Declaration.StorageManager.GetSetPoints(true);
          setPointsManager.AdaptSetPointAfterTypeChange(this, member.SetPoint, invalidTypeData);
          CreateLId(invalidTypeData);
          UpdateAlarms(invalidTypeData);
        }
      }
    }

    public bool RevalidateType(bool updateStorage, bool revalidate = false)
    {
      bool reparsed = m_TypeData.RIdRaw.IsValid;
      // For "CoreModel" programs re-evaluate type data if STRING with constant from the XRef Browser.
      // Risk: In some environments (CoreModel) the type data of the members can't be re-evaluated.
      if (!m_TypeData.IsValid)
      {
        SetTypeData(m_TypeData.Revalidate(this));

        // no side effects on non-MdbModel workflows that have reduced error messages about valid/unresolved types
        if (m_TypeData.IsValid && !(revalidate || updateStorage))  // unresolved type may become valid later on in compile
        {
          var catType = m_TypeData.RIdRaw.Kind != RIdKind.Local ? TypeErrorCategory.External : TypeErrorCategory.Normal;
          m_TypeData = m_TypeData.SetToInvalid(null, catType);
        }
      }
      else if (m_TypeData.UpdateSimplifiedArrayRId(null))
        reparsed = false;

      if (!updateStorage)
        return reparsed;

      using (Declaration.Transaction(MemberProperty.ProxyUpdateMode, Section, null))
      {
        // after reparse of a array type, RId always is not valid. If there is a RId
        // then no update is needed.
        bool proxyInterfaceChange = false;
        if (RefId != NoSubPartRef)
        {
          proxyInterfaceChange = m_TypeData.UpdateSimplifiedArrayRId(ContainingPart);
          if (proxyInterfaceChange && m_TypeData.TypeError != null)
          {
            SetTypeError(m_TypeData.TypeError);
            proxyInterfaceChange = false;
          }
        }

        if (proxyInterfaceChange)
        {
          SetDirty();
        }
        else
        {
          ContainingPart.SetType(this, TypeDataFactory.Instance.InvalidType, m_TypeData.IsReference);
          CreateLId(TypeDataFactory.Instance.InvalidType);
        }
      }
      // The type event is raised even when storage was not updated. The method always returns true
      // on this path.
      RaiseChangedEvent(MemberProperty.Type, TypeName, TypeName);
      return true;
    }

    /// <summary>
    /// Used to build (or rebuild) the line automatically when the type changes.
    /// </summary>
    /// <param name="member"></param>
    /// <param name="resetError"> true, if the is no external type validation required and existing type validation error should not be reseted </param>
    /// <param name="validateOnly"> true, if the type of this member is fully evaluate without changing. </param>
    private void BuildLine(IMemberPrivate member, bool resetError = true, bool validateOnly = false)
    {
      if (IsSection)  // should be out of the closure
        return;

      // Types that need no validation, with no external validators and no overlay, only clear
      // errors.
      if (!TypeData.RequiresValidation && !ContainingPart.StorageManager.TypeValidator.HasExternalValidators && !Utilities.IsOverlay(this))
      {
        if (resetError)
          SetTypeError(null);

        return;
      }
      // reparsing may have destroyed our member!
      if (member.MemberView is IMemberDataView)
      {
        IMemberStructuralView structView = Declaration.CreateStructuralView(ViewElements.All & ~(ViewElements.Comments | ViewElements.Properties));
        member = (IMemberPrivate)structView.Find(MemberID);
      }

      // SHALLOW type validation is done for remote structs by calling member.Validate
      // if we are shallow validating a local struct (e.g. over a library instance => TypeDataFactory.Create)
      // we need to ensure to send no write requests.
      if (validateOnly || !TypeData.IsExternalType)
      {
        // External types that are written to storage are checked inside a required transaction.
        member.CheckType(!validateOnly);
      }
      else 
      {
        using (BlockInterfaceContext.RequireTransaction())
        {
          member.CheckType(true);
        }
      }
    }

    public void SetTypeError(ICompileMessage error)
    {
      Declaration.SetError(MemberID, MemberProperty.Type, error);
    }

    public void ChangeInternalID(IMemberPrivate m)
    {
      // The old id path is kept so the added event can tell listeners which member was replaced.
      MemberID oldMemberId = m.MemberID;
      // Renumbering is published as delete plus add with cause Update. The deleted event must go
      // out before the id changes, and the added event after.
      RaiseDeletedEvent(m, EventCause.Update, m.Name);

      UpdateOverlayMembers();

      IStorageManager sm = ContainingPart.StorageManager;
      AddOnDataSupport.OnMemberTypeStructuralExchanged(sm, m, m_MemberID);

      IDeclaration decl = sm.Declaration;
      // Errors are stored per id path, so they are moved to the new last id before the member
      // object itself is renumbered.
      if (decl.HasErrorStore)
        decl.ErrorStore.OnMemberIdChange(m.MemberID.OnlyIdPath(), m_Id);
      decl.UpdateStructureChangeVersion();

      m.ChangeMemberID(this);
      sm.SetDeletedCounter();

      RaiseAddedEvent(m, EventCause.Update, -1, null, oldMemberId);
    }

    public void SetInternalID(uint id)
    {
      m_Id = id;
      // The cached id path is updated in place instead of being rebuilt. If it was never built, it
      // stays empty and is built lazily.
      m_MemberID = m_MemberID.ReplaceLastID(m_Id);
    }

    private void UpdateOverlayMembers()
    {
      // Only a base line has followers; an overlay line itself is skipped.
      if (!Utilities.IsOverlay(this))
      {
        XmlPartLine next = (XmlPartLine) Next;
        // Followers are recognised by any non-zero overlay id. They are re-pointed to the new
        // internal id so they keep referring to this base after renumbering.
        while (next != null && next.StoredOverlayMemberID != 0)
        {
          next.StoredOverlayMemberID = m_Id;
          next = (XmlPartLine) next.Next;
        }
      }
    }

    #endregion

    #region UpdateReferences

    /// <summary>
    /// Change TypeName of a UDT or LibUDT.
    /// </summary>
    /// <param name="oldTypeName"> only used in LibMigrate scenario only</param>
    /// <param name="typeName"> new TypeName </param>
    /// <param name="block"> the typedef part block (maybe proxy-udt) </param>
    /// <returns>true if type has been changed, false otherwise</returns>
    public bool ChangeTypeName(string oldTypeName, string typeName, ICoreObject block = null)
    {
      // The version is bumped before the rename, even when the rename has no effect.
      SetDirty();
      string typeNameBefore = TypeName;
      bool renamed = TypeData.OnBlockRenamed(oldTypeName, typeName, block);
      RaiseChangedEvent(MemberProperty.Type, typeNameBefore, TypeName);

      // Arrays of renamed datatypes change the external checksum, so the structure version is
      // updated.
      if (TypeData.IsArray)  // <ExternalChecksum /> may be affected by renamed datatypes
        Declaration.UpdateStructureChangeVersion();

      return renamed;
    }

    public void MergeExternalType(int subPartIndex, ICoreObject externalType)
    {
      TypeData.MergeBlock(externalType);
      RefId = (short) subPartIndex;

      // during ParseBlock we have typeData.ElementName set to typeName from source proj
      IIECPLObject iecplObjectNew = IecplUtilities.GetIECPLObject(externalType);
      string newTypeName = iecplObjectNew.PlcLibraryInfo?.DisplayName ?? iecplObjectNew.Name;
      // The type data still holds the source project's name from parsing. It is passed as the old
      // name so the rename can match it.
      string oldTypeName = TypeData.ElementName.RemoveDoubleQuotes();
      ChangeTypeName(oldTypeName, newTypeName);
    }

    public bool IsStructOrSection()
    {
        return RIdRaw.IsStructOrSection;
    }

    private bool IsExternalType()
    {
      // UDT?
      return ChildrenPart is XmlPartRoot;
    }

    // "simple type" means (for the member-count) partially also RightMemberCount on every structure level
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int MemberCount
    {
      get
      {
        IXmlStructuralPartBase children = ChildrenPart;
        return children == null ? 0 : children.TotalMemberCount;
      }
    }

    /// <summary>
    /// This serves to identify the subpart of a line. Initally it was supposed to be a
    /// direct reference via pointer. Unfortunatly for PLC types (Array or Struct) a DB-absolute address of
    /// the type id-var is required. Hence, to construct this line another 32 bit reference is required.
    /// This is highly required when time-sharing an object graph.
    /// </summary>
    public short RefId { get; set; }
    /// <summary>
    /// This serves to identify the implementation part of a special debug data type.
    /// </summary>
    public short ImplementationRefId { get; set; }

    internal XmlPartRoot GetReferenceSdt()
    {
      // An absent implementation part is stored as -1 and returns null.
      return ImplementationRefId == NoSubPartRef ? null : (XmlPartRoot) ContainingPart.StorageRootPart.GetSubPart((int) ImplementationRefId);
    }

    /// <summary>
    /// The identifier needed to identify a sibling uniquely. It is also needed to
    /// identify potential variables in datablocks that might exists on a physical device.
    /// Note well LID is used to identify data indirectly in physical devices: via uniquely
    /// identifying actual memory.
    /// </summary>
    public uint LocalId { get; set; }

    /// <summary>
    /// This method encapsulates much of the most wicked aspects found in the ContextMenu.
    /// It is crucial in preserving offline/online compare semantics. It is also crucial
    /// that this code is preserving and conforms 100% to the compile semantics.
    /// </summary>
    /// <param name="oldTypeData"></param>
    /// <param name="proposedLID">if > 0 then try to use this id instead of the next free LID</param>
    public void CreateLId(ITypeDataPrivate oldTypeData, uint proposedLID = 0)
    {
      ITypeDataPrivate newTypeData = TypeData;

      if (!newTypeData.IsValid)
      {
        // An invalid type never holds a LID; 0 marks it as unassigned, so the next valid type gets
        // renumbered.
        LocalId = 0;
        return;
      }

      // The return value always gets offset 0 and the fixed LID 8, whatever its type.
      if (Id == ReturnValueId)
      {
        StandardOffset = 0;
        LocalId = ReturnValueLocalId;
        return;
      }

      // A LID of 0 means none was assigned yet. An invalid old type also forces a fresh number,
      // since there is nothing to keep.
      bool renumber = LocalId == 0 || !oldTypeData.IsValid || RequiresNewLid(oldTypeData, newTypeData);

      if (renumber)
      {
        // proposedLID is only a wish; the containing part decides the final value, which may be
        // the next free LID.
        LocalId = ContainingPart.GetNextLocalId(proposedLID);

        // IDB -> not DB-Var (only SHDB)
        if (Declaration.BlockTypeFamily == BlockTypeFamily.INSTANCE_DATA_BLOCK)
          return;

        if (Section == DOLExternal.Section.Temp ||
            Section == DOLExternal.Section.Constant)
          return;

        if (Declaration.IsClassicPLC)
          return;

        Declaration.UpdateTimeStamps(Timestamps.OPTIMIZED_NUMBER_ASSIGNED_VALUE);
      }
    }

    /// <summary>
    /// determines if the change requires to create a new LID
    /// </summary>
    /// <param name="oldTypeData"></param>
    /// <param name="newTypeData"></param>
    /// <returns></returns>

    private bool RequiresNewLid(ITypeDataPrivate oldTypeData, ITypeDataPrivate newTypeData)
    {
      // During system library creation and on a frozen interface, existing LIDs are never
      // renumbered by a type change.
      if (BlockInterfaceContext.IsCreateSysLibActive || Declaration.IsFreezedInterface)
        return false;
      
      // A new LID is needed unless both the old and the new type are arrays with a compatible
      // shape. Switching between array and non-array always renumbers.
      return !oldTypeData.IsArray || !newTypeData.IsArray || HasArrayTypeChanged(oldTypeData, newTypeData);
    }

    private static bool HasArrayTypeChanged(ITypeDataPrivate oldTypeData, ITypeDataPrivate newTypeData)
    {
      if (oldTypeData.OperandType != newTypeData.OperandType)
        return true;

      IDimension[] oldValues = oldTypeData.ArrayDimensions;
      IDimension[] newValues = newTypeData.ArrayDimensions;

      // A different number of dimensions always needs a new LID.
      if (oldValues.Length != newValues.Length)
        return true;

      for (int i = 0; i < newValues.Length; ++i) // dimensions
      {
        // Any change of a lower bound, in any dimension, counts as a changed array.
        if (oldValues[i].LowerBound != newValues[i].LowerBound)
          return true;
        // The upper bound of the first dimension is left out on purpose, so only resizing the
        // outermost dimension keeps the LID. For example, Array[0..9] to Array[0..19] keeps it;
        // Array[1..9] or a change of the second dimension's upper bound gets a new one.
        if (i != 0 && oldValues[i].UpperBound != newValues[i].UpperBound)
          return true;
      }

      return false;
    }

    /// <summary>
    /// the overlayID is equal to the __id__ or Id of the overlay base
    /// </summary>
    public uint StoredOverlayMemberID { get; set; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public uint OverlayMemberID
    {
      get { return StoredOverlayMemberID; }
      set
      {
        // AtMemberCount in the containing part counts overlay lines. It is changed only on a real
        // 0/non-0 transition, so repeated sets cannot skew it.
        if (value == 0)
        {
          if (StoredOverlayMemberID != 0)
          {
            StoredOverlayMemberID = 0;
            --ContainingPart.AtMemberCount;
            SetDirty();
          }
        }
        else
        {
          // Re-pointing an existing overlay to another base does not change the count.
          if (StoredOverlayMemberID == 0)
            ++ContainingPart.AtMemberCount;					
          StoredOverlayMemberID = value;
          // An overlay member is forced private and loses its local set points. Clearing the
          // overlay later does not restore either.
          m_Accessibility = Accessibility.Private;
          var setPoints = ContainingPart.StorageManager.GetSetPoints(true);
          if (setPoints != null)
            setPoints.DeleteLocalSetPoints(this, null);
          SetDirty();
        }
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ILine OverlayLine
    {
      get
      {
        if (!Utilities.IsOverlay(this))
          return null;
        ILine result = ContainingPart.FindMemberById(OverlayMemberID);
        return result;
      }
    }

    /// <summary>
    /// references the real or at least declared type.
    /// Since this is only relevant when the type passes validation we return
    /// the raw type id. This is potentially a typeid within a inner data block (DUT)
    /// </summary>
    /// <returns></returns>
    public RId2 RIdRaw
    {
      get { return TypeData.RIdRaw; }
    }

    #region Member Flags

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override MemberFlags MemberFlags
    {
      get { return m_MemberFlags; }
      set
      {
        m_MemberFlags = value;

        // Every flag write goes through here, so in lib-writer mode a BOOL's bit size always
        // tracks IsByteBool: 8 when set, 1 otherwise.
        AdoptLibByteBool();
      }
    }

    public override bool SetFlag(MemberFlags flags, bool value = true)
    {
      return SetFlag(value, flags);
    }

    /// <summary>
    /// the access restrictions from the compiler perspective are encoded in
    /// a single member flag. The convenience property cuts the flag out and
    /// puts it in a boolean for the user to consume
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsHmiVisible
    {
      get
      {
        // Both HMI flags must be set, and any explicit accessibility other than NOT_SPECIFIED
        // hides the member from HMI.
        return Has(MemberFlags.IsHmiAccessible | MemberFlags.IsHmiVisible) && m_Accessibility == Accessibility.NOT_SPECIFIED;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsHmiAccessible
    {
      get
      {
        return Has(MemberFlags.IsHmiAccessible) && m_Accessibility == Accessibility.NOT_SPECIFIED;
      }
    }


    /// <summary>
    /// The result of this property depends on the usedidentmanager set in declaration.
    /// </summary>
    /// <returns></returns>
    public bool IsSetPoint
    {
      get
      {
        // Only static, VAR_IN_OUT and sectionless members can be set points. Any other section
        // yields false regardless of flags.
        if (Section != DOLExternal.Section.Static && Section != DOLExternal.Section.Var_In_Out && Section != DOLExternal.Section.None)
          return false;
        bool isExternalTypeExceptOfDtl = TypeData.IsExternalTypeExceptOfDtl();
        bool isSetPointFlagSet = Has(MemberFlags.IsSetPoint);
        // The flag inverts the default. External types (DTL excepted) are set points when the flag
        // is clear. All other types are set points only when the flag is set.
        return isSetPointFlagSet ^ isExternalTypeExceptOfDtl;
      }
    }

    /// <summary>
    /// the access restrictions from the compiler perspective are encoded in
    /// a single member flag. The convenience property cuts the flag out and
    /// puts it in a boolean for the user to consume
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsHmiReadOnly
    {
      // Read-only only counts for an HMI-accessible member. Unlike the two properties above,
      // accessibility is not checked here.
      get { return Has(MemberFlags.IsHmiReadOnly | MemberFlags.IsHmiAccessible); }
    }

    /// <summary>
    /// the access restrictions from the block creator perspective are encoded in
    /// a single member flag. The convenience property cuts the flag out and
    /// puts it in a boolean for the user to consume
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsUserVisible
    {
      get { return Has(MemberFlags.IsUserVisible); }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsUserDeletable
    {
      get { return Has(MemberFlags.IsUserDeletable); }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsUserReadOnly
    {
      get { return Has(MemberFlags.IsUserReadOnly); }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsCommentUserReadOnly
    {
      get { return Has(MemberFlags.IsCommentUserReadOnly); }
    }

    public bool Has(MemberFlags flag)
    {
      // True only when every bit in flag is set, not just any of them.
      return (MemberFlags & flag) == flag;
    }

    /// <summary>
    /// changes the flag effectively modifying the memberflag
    /// </summary>
    /// <param name="value"></param>
    /// <param name="flag"></param>
    public bool SetFlag(bool value, MemberFlags flag)
    {
      // Clears the given bits and sets them again only when value is true. Several bits may be
      // passed at once.
      MemberFlags newFlags = (MemberFlags & ~flag) |
        (value ? flag : 0);
      // Returning false without SetDirty keeps the change version stable when nothing changes.
      if (MemberFlags == newFlags)
        return false;

      if (Utilities.Has(flag, MemberFlags.IsUserVisible))
      {
        if (value ^ Has(MemberFlags.IsUserVisible))
        {
          // Becoming visible lowers the part's hidden counter and hiding raises it. The counter
          // only moves when the visibility really flips, which the XOR ensures.
          int delta = value ? -1 : 1;
          ContainingPart.UserHiddenCount += delta;
          // A negative counter means visibility changes were counted twice or missed. The flags
          // were not yet written, so the throw leaves this line unchanged.
          if (ContainingPart.UserHiddenCount < 0)
            throw new BlockInterfaceException("UserHiddenCount negative on member: " + Name);
        }
      }
      else if (Utilities.Has(flag, MemberFlags.IsByteBool))
      {
        // Setting or clearing IsByteBool always forces an 8-bit bool width here. The MemberFlags
        // setter below may recompute it again from the new flags in lib-writer mode.
        m_TypeData = m_TypeData.UpdateByteBool(8);
      }

      MemberFlags = newFlags;
      SetDirty();
      return true;
    }

    private void AdoptLibByteBool()
    {
      if (BlockInterfaceContext.SupportLibWriter && m_TypeData.IsType(TypeClass.BOOL))
      {
        uint byteBoolValue = (uint)(Has(MemberFlags.IsByteBool) ? 8 : 1);
        m_TypeData = m_TypeData.UpdateByteBool(byteBoolValue);
      }
    }

    #endregion

    #endregion

    #region event raise

    public void RaiseAddedEvent(IMember member, EventCause cause, int position = -1, object tagObject = null, MemberID oldMemberID = default(MemberID))
    {
      Declaration.EventBroker.RaiseAddedEvent(GetParentID(), member, cause, position, tagObject, oldMemberID);
    }

    public void RaiseAddedEventInsideUndo()
    {
      MemberStructuralView structuralView = new MemberStructuralView(Declaration);
      Member member = structuralView.FindPrivate(MemberID);

      if (member != null)
        RaiseAddedEvent(member, EventCause.Undo);
    }

    public void RaiseChangedEvent(MemberProperty changedProperty, object oldValue = null, object newValue = null)
    {
      IDeclaration decl = Declaration;
      var args = new ChangedEventArgsEx(decl, MemberID, changedProperty, EventCause.Extension, oldValue, newValue);
      decl.EventBroker.RaiseChangedEvent(args);
    }

    /// <summary>
    /// Raises member deleted event.
    /// </summary>
    /// <param name="member"> the memberinstance in case of a explicit delete - null in case of extension/update </param>
    /// <param name="cause"></param>
    /// <param name="name"></param>
    public void RaiseDeletedEvent(IMember member, EventCause cause, string name = null)
    {
      // A line without a parent was already removed; no event is raised for it.
      if (Parent == null)
        return; // we're raising a deleted event of a deleted member. Don't do that.

      IDeclaration decl = Declaration;

      // this may happen for members of deleted blocks
      MemberID memberID = member == null ? MemberID : member.MemberID;
      var args = new DeletedEventArgsEx(decl, GetParentID(), memberID, name ?? Name, member, cause);
      decl.EventBroker.RaiseDeletedEvent(args);
    }

    /// <summary>
    /// Raises the deleted event of a line an update of its part removed (no member instance).
    /// </summary>
    public void RaiseDeletedEvent()
    {
      RaiseDeletedEvent(null, EventCause.Update);
    }

    private MemberID GetParentID()
    {
      // DB members report the static section as parent, and section members report the mapped
      // section id.
      if (ContainingPart is XmlDBPart)
        return MemberID.StaticSection;
      else if (ContainingPart is XmlSectionPart)
        return MemberID.Build(MemberID.Root, ModelHelper.MapSectionID(StoredSection));
      else
        return Parent.MemberID;
    }

    #endregion

    #region Structural Methods

    /// <summary>
    /// Deletes this instance from the underlying storage. Usually followed by a sweep later on.
    /// </summary>
    /// <exception cref="NotSupportedException">
    /// Thrown when the underlying line was already disposed.
    /// </exception>
    public void DeleteFromStorage(IMember member)
    {
      if (member == null)
        throw new ArgumentNullException("member");
      // A disposed line has id 0 and cannot be deleted twice.
      if (m_Id == InvalidId)
      {
        throw new NotSupportedException("Cannot delete invalid line: " + m_Name);
      }

      using (Declaration.Transaction(MemberProperty.ProxyUpdateMode, Section, this))
      {
        // Storage removal runs inside a transaction. The deleted event follows outside it, and
        // Dispose comes last because the event still needs the name and id.
        DeleteFromStorage();
      }
      RaiseDeletedEvent(member, EventCause.Extension);
      Dispose();
    }

    private void DeleteFromStorage()
    {
      IStorageManager storMgr = ContainingPart.StorageManager;
      SetPointsManager setPointsManager = storMgr.GetSetPoints(true);
      if (setPointsManager != null)
        setPointsManager.DeleteLocalSetPoints(this, null);

      // The part reports whether removing this line left its parent struct empty.
      bool fCleanEmptyParent = ContainingPart.RemoveMember(this);

      IAlarmSynchronizer alarmSynchronizer = storMgr.GetAlarmSynchronizer();
      alarmSynchronizer.SynchronizeAlarmsOfFB(this, null, true);

      if (fCleanEmptyParent)
      {
        XmlPartLine parentLine = (XmlPartLine) Parent;
        // here we check if an error already exists, we don't want to overwrite indirect errors that have been posted by subsequent members.
        if (Declaration.GetError(parentLine.MemberID, MemberProperty.Type) == null)
          parentLine.SetTypeError(CompilerErrorFactory.CreateEmptyStructError(false));
      }
    }

    #endregion

    #region Token handling

    /// <summary>
    /// gets a user defined token from the storage.
    /// </summary>
    public T GetToken<T>(string tokenName, bool createToken = false, bool setDirty = false) where T : class, new()
    {
      T result = ContainingPart.StorageRootPart.GetPayload<T>(this, tokenName, createToken);
      // setDirty marks the line changed even when the token was only read.
      if (setDirty)
        SetDirty();
      return result;
    }

    /// <summary>
    /// sets a user defined token in the storage
    /// </summary>
    public void SetToken(string tokenName, object tokenValue)
    {
      ContainingPart.StorageRootPart.SetPayload(this, tokenName, tokenValue);
    }
    #endregion

    #region Debug Support

    public override string ToString()
    {
      var lineInfo = new StringBuilder("Name = ");
      lineInfo.Append(m_Name);

      #region Append Id
      lineInfo.Append(" {");
      if (m_MemberID.IsEmpty())
        lineInfo.Append(m_Id);
      else
        lineInfo.Append(m_MemberID.ToString());
      lineInfo.Append("}");
      #endregion

      if (!BlockInterfaceContext.IsUndoActive)
      {
        IXmlStructuralPartBase allMembers = ChildrenPart;
        if (allMembers != null && allMembers.TotalMemberCount != 0)
        {
          lineInfo.Append("; Lines=");
          lineInfo.Append(allMembers.TotalMemberCount);
        }
      }
      string typeName = m_TypeData.DisplayName;
      if (typeName.IsNotEmpty())
      {
          lineInfo.Append("; Type = ");
          lineInfo.Append(typeName);
      }
      RId2 rId = m_TypeData.RIdRaw;
      if (rId.IsValid)
      {
        lineInfo.Append("; RID = ");
        lineInfo.Append(rId.ToString());
      }
      return lineInfo.ToString();
    }

    #endregion
    public static readonly XmlPartLine Invalid = new XmlPartLine();
  }
}
