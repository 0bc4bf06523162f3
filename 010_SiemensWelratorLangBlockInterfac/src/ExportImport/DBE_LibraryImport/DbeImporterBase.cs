/*
 * Builds a declaration's members from imported block information. Import takes one of two paths
 * depending on the block type family. For family 2 it fills the structural view's root from the
 * first section and then sets type sizes. For other families it imports CONSTANT first, then looks
 * up each section by name and adds its variables, and finally sets block sizes. Each variable goes
 * through ImportMember, which selects a library version, creates the child, checks its name, sets
 * offsets or slot numbers and parses the initial value. Body initializers are applied last. Every
 * problem goes through LogError, which sets the shared m_ErrorLogged flag that subclasses return.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.DBE_LibraryImport
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using Automation.Basics;
  using Automation.Basics.Collections.Generic;
  using Automation.CommonServices;
  using Blocks.Importer.DOLInternal;
  using Common;
  using Core;
  using Core.Memberdata;
  using Core.Storage;
  using DOLInternal.Block;
  using DOLInternal.DbeImport;
  using Model.Structures;
  using PlcLanguages.Public.BlockInterface;
  using PlcLanguages.Toolbox.ApplicationInterface;
  using PlcLanguages.Toolbox.Icplc.InfrastructureInterface;
  using PlcLanguages.BlockLogic;
  using PlcLanguages.PLInterface;
  using PlcLanguages.Utilities.Toolbox;
  using ResourceHandling.DOLInternal;
  using ResourceHandling.Messages;
  using PlcLibrary.DOLExternal;
  using PlcLibrary.Messages;
  using Siemens.Welrator.Lang.Common.BlockInterface;
  using Types.DOLExternal.MemberService.Startvalue;
  using Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;

  [ExcludeFromCodeCoverage]
  internal class DbeImporterBase : DlcBase
  {
    /// <summary>
    /// Becomes true when a logged message reports errors or no message cell is returned. LogError
    /// only ORs into it, so callers must reset it before each import.
    /// </summary>
    protected bool m_ErrorLogged;
    /// <summary>
    /// Records the major.minor version last applied to each library instruction group, so later
    /// variables of the same group with the same version skip setting it again.
    /// </summary>
    private readonly PEDictionary<PlcLibraryId, string> m_LibVersion;

    public DbeImporterBase() => this.m_LibVersion = new PEDictionary<PlcLibraryId, string>();

    /// <summary>
    /// Adds one child per variable, in the order Variables enumerates, by calling ImportMember on
    /// the given container.
    /// </summary>
    public void ImportSection(
      IMemberContainer section,
      IInterfaceSectionInformation sectionInfo)
    {
      foreach (IVariableInformation variable in sectionInfo.Variables)
        this.ImportMember(section, variable);
    }

    protected void ReportErrors(IDeclaration decl)
    {
      // A CompilerMessage keeps its own service ID. Any other message is passed an empty ID, which
      // LogError replaces with the default feedback resource.
      foreach (ICompileMessage error in (IEnumerable<ICompileMessage>) decl.ErrorStore.GetErrors(MemberProperty.AllProperties))
      {
        CompilerMessage compilerMessage = error as CompilerMessage;
        string otherServiceID = compilerMessage == null ? "" : compilerMessage.ServiceId;
        this.LogError(error.FeedbackMessageId, otherServiceID, error.Parameters);
      }
    }

    protected void LogError(string messageId, string otherServiceID, params string[] args)
    {
      // Logs through the working context's feedback service and uses "FeedbackResource" when no
      // service ID is given.
      IMessageCell msg = this.WorkingContext.DlcResolver.Get<IFeedbackService>().DefaultContext.Log(string.IsNullOrEmpty(otherServiceID) ? "FeedbackResource" : otherServiceID, messageId, (DisplayStrategy) 0, new MessageCellParameters((ILocationNavigator) null, args));
      // A missing message cell counts as an error. Once the flag is true, later calls keep it
      // true.
      this.m_ErrorLogged = msg == null || msg.ErrorCount > 0 || this.m_ErrorLogged;
    }

    protected void SetSpecialOffsetFlagForFbStaticSection(IDeclaration decl)
    {
      // Only block type family 1 is changed. For that family a context bit is ORed into the root's
      // version data, and the offset storage refreshes its context afterwards.
      if (decl.BlockTypeFamily != (BlockTypeFamily) 1)
        return;
      IXmlPartRoot root = decl.StorageManager.GetRoot(true);
      root.VersionData.Context |= (InterfaceContext) 262144;
      root.OffsetStorage.RefreshContext();
    }

    protected virtual void Import(
      IDeclaration decl,
      IBlockInformation blockInformation,
      IDocumentMessageCollector messageCollector = null)
    {
      IMemberStructuralView structuralView = decl.ServiceProvider.CreateStructuralView(decl, (ViewElements) 1023);
      if (decl.BlockTypeFamily == (BlockTypeFamily) 2)
      {
        // Family 2 reads only the first section, so it needs at least one section to be present.
        IInterfaceSectionInformation section = blockInformation.Sections[0];
        this.ImportSection((IMemberContainer) structuralView, section);
        this.ImportTypeSizes(decl, blockInformation);
      }
      else
      {
        IMember member = ((IMemberRoot) structuralView).Children["CONSTANT"];
        if (member != null)
        {
          // SingleOrDefault throws if more than one section is named CONSTANT; if none is, the
          // step is skipped.
          IInterfaceSectionInformation sectionInfo = blockInformation.Sections.SingleOrDefault<IInterfaceSectionInformation>((Func<IInterfaceSectionInformation, bool>) (x => x.Name == "CONSTANT"));
          if (sectionInfo != null)
            this.ImportSection(member, sectionInfo);
        }
        foreach (IInterfaceSectionInformation section in blockInformation.Sections)
        {
          IMember parent = ((IMemberRoot) structuralView).Children[section.Name];
          // A section name with no matching root child stops the import with a user exception,
          // even if earlier sections were already added.
          if (parent == null)
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_SectionNotSupported", new MultilingualText[1]
            {
              (MultilingualText) section.Name
            });
          // Members whose Section is 9 are not filled here. Section 6 goes to ImportReturnSection,
          // which retypes the existing child instead of adding one.
          if (parent.Section != (DOLExternal.Section) 9)
          {
            if (parent.Section == (DOLExternal.Section) 6)
              this.ImportReturnSection(parent, section);
            else
              this.ImportSection(parent, section);
          }
        }
        this.ImportBlockSizes(decl, blockInformation);
      }
      // Runs after all members and sizes exist, so initializer access paths can resolve against
      // the finished interface.
      this.SetMemberInitializerData(decl, blockInformation, messageCollector);
    }

    protected virtual void ImportMember(
      IMemberContainer parent,
      IVariableInformation variableInformation)
    {
      // Throws instead of adding when the parent does not allow its children to change.
      if (!parent.IsChangeable(MemberProperty.Children))
        throw new ExportImportException("Children must be changeable!! " + parent.Name);
      this.SelectLibraryElementVersion(parent, variableInformation);
      // Every imported member is created as not user-deletable. HMI relevance and HMI visibility
      // both come from IsHmiVisible.
      CreationParameters cps = new CreationParameters(variableInformation.Name, variableInformation.Type)
      {
        Remanence = variableInformation.ParameterArea,
        IsUserVisible = variableInformation.IsUserVisible,
        IsUserDeletable = false,
        IsHMIReadOnly = variableInformation.IsHmiReadOnly,
        IsHMIRelevant = variableInformation.IsHmiVisible,
        IsHMIVisible = variableInformation.IsHmiVisible,
        CommentText = variableInformation.MemberComment
      };
      IMember child = MemberUtilities.AddChild(parent, cps);
      // AddChild may return a member whose name differs from the one requested; that mismatch is
      // logged but not thrown.
      this.VerifyMemberName(cps, child);
      this.ImportOffsets(child, variableInformation);
      this.ProcessMemberValue(child, variableInformation.InitValue);
      child.IsUserReadOnly = variableInformation.IsCodeReadOnly;
      IMemberLibraryAdapter service = DlcExtensions.GetService<IMemberLibraryAdapter>((object) child);
      // Code-read-only members also get the "S7_ReadOnlyChildren" payload set to "true".
      if (variableInformation.IsCodeReadOnly)
        service.SetPayload("S7_ReadOnlyChildren", "true");
      service.ResetModificationVersion();
    }

    /// <summary>
    /// An empty init value leaves the member unchanged. Otherwise the PLC's parser utilities parse
    /// the value against the member's operand type, and only a successful parse is stored. A failed
    /// parse logs nothing.
    /// </summary>
    protected virtual void ProcessMemberValue(IMember member, string initValue)
    {
      if (StringExtensions.IsEmpty(initValue))
        return;
      if (((ITargetInfoProvider) member.MemberView.BlockBL).PLC.Services.Get<IParserUtilities>().InitValue(initValue, member.TypeData.OperandType, out IInitInfo initInfo))
        member.SetValue((object) initInfo, true);
    }

    protected void VerifyMemberName(CreationParameters cps, IMember member)
    {
      // If the requested name minus surrounding spaces matches the created name, for example "
      // Speed " becoming "Speed", the log reports removed white space. Any other difference is
      // logged as a redefinition. The English text itself is passed as the message ID.
      if (!(member.Name != cps.Name))
        return;
      if (member.Name == cps.Name.Trim())
        this.LogError("remove white spaces in member name '{0}'", "", cps.Name);
      else
        this.LogError("member {0} redefined to {1} (already existing?)", "", cps.Name, member.Name);
    }

    protected virtual void ImportReturnSection(
      IMemberContainer retSection,
      IInterfaceSectionInformation sectionInfo)
    {
      // Only the first variable and the section's first existing child are used: the child's type
      // is replaced and its offsets are set. Any further variables are ignored.
      IVariableInformation variableInformation = sectionInfo.Variables[0];
      IMember child = retSection.Children[0];
      child.TypeName = variableInformation.Type;
      this.ImportOffsets(child, variableInformation);
    }

    protected virtual void ImportBlockSizes(IDeclaration decl, IBlockInformation blockInformation)
    {
      // Sizes are left unset when BlockSize is zero or negative.
      if (blockInformation.BlockSize <= 0)
        return;
      int optimized = 0;
      int standard = 0;
      int workMem = blockInformation.BlockSize;
      int direct = -1;
      int lstack = Math.Max(0, blockInformation.LStackSize);
      // The whole BlockSize goes to work memory, optimized and standard sizes are 0, direct is -1,
      // and a negative LStackSize is clamped, so -5 becomes 0.
      new LibImportHelper(decl).SetDatablockSizes(optimized, workMem, standard, direct, lstack);
    }

    protected virtual void ImportOffsets(IMember member, IVariableInformation variableInformation)
    {
      // Location selects bit offsets and SlotNumber selects slot numbers. Any other access kind
      // throws, naming the member.
      switch (variableInformation.ParameterAccess)
      {
        case Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.Location:
          this.SetMemberOffset(member, variableInformation);
          break;
        case Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.SlotNumber:
          this.SetMemberSlotNumber(member, variableInformation);
          break;
        default:
          throw new ExportImportException("Unexpected ParameterAccess information: " + member.Name);
      }
    }

    protected virtual void ImportTypeSizes(IDeclaration decl, IBlockInformation blockInformation)
    {
      if (blockInformation.BlockSize <= 0)
        return;
      int bitSize = blockInformation.BlockSize;
      int standardWorkMemSize = blockInformation.StandardBlockSize;
      // BlockSize is passed as the bit size and StandardBlockSize as the standard work-memory
      // size, with -1 as the first argument.
      new LibImportHelper(decl).SetStructureSizes(-1, standardWorkMemSize, bitSize);
    }

    protected virtual void SelectLibraryElementVersion(
      IMemberContainer parent,
      IVariableInformation variableInformation)
    {
      // No version is selected for empty, "0.0" or "0.0.0" requirements. The same applies when the
      // type is not found as an instancable library part or its instruction group is invalid.
      if (string.IsNullOrEmpty(variableInformation.RequiredLibraryVersion) || variableInformation.RequiredLibraryVersion == "0.0" || variableInformation.RequiredLibraryVersion == "0.0.0")
        return;
      VelvoTroLibTargetAccess plcLibrary = ((ITargetInfoProvider) parent.MemberView.BlockBL).PLC.PlcLibrary;
      VelvoTroLibElement element = plcLibrary.LookupInLibrary((LookupCriteria) variableInformation.Type, (LookupContext) LookupOption.OnlyInstancablePart);
      if (element == null)
        return;
      PlcLibraryId instructionGroupId = element.InstructionGroupId;
      if (!instructionGroupId.IsValid)
        return;
      // Only the first two parts are kept, so "2.1.3" becomes "2.1". The version string must
      // contain at least one dot, otherwise strArray[1] does not exist.
      string[] strArray = variableInformation.RequiredLibraryVersion.Split('.');
      string str1 = strArray[0] + "." + strArray[1];
      string str2;
      // The library's current version is set only when this group has no recorded version or a
      // different one.
      if (this.m_LibVersion.TryGetValue(instructionGroupId, out str2) && !(str1 != str2))
        return;
      this.m_LibVersion[instructionGroupId] = str1;
      plcLibrary.CurrentVersion.Set(instructionGroupId, LibElementVersion.Parse(str1));
    }

    private void SetMemberOffset(IMember member, IVariableInformation variableInformation)
    {
      IMemberLibraryAdapter service = DlcExtensions.GetService<IMemberLibraryAdapter>((object) member);
      // For block class 1, datatype member offsets are set, and a negative standard offset falls
      // back to the optimized one. For example, optimized 32 with standard -1 sets 32 for both.
      if (member.MemberView.BlockBL.Blocktype == (BlockClass) 1)
      {
        uint optimized = (uint) variableInformation.OptimizedBitOffset;
        uint standard = (uint) (variableInformation.StandardBitOffset < 0 ? (int) optimized : variableInformation.StandardBitOffset);
        service.SetDatatypeMemberOffsets(optimized, standard);
      }
      else if (member.TypeData.IsMultiInstance)
      {
        // Multi-instances take only the optimized relative offset from the input; both standard
        // values are 0 and direct is uint.MaxValue.
        uint optimizedRelative = (uint) variableInformation.OptimizedBitOffset;
        uint standard1 = 0;
        uint standardRelative = 0;
        uint direct = uint.MaxValue;
        service.SetMultiinstanceRelativeBitOffsets(standardRelative, optimizedRelative, standard1, direct);
      }
      else
      {
        uint optimizedRelative = (uint) variableInformation.OptimizedBitOffset;
        // Other members use the optimized offset for both layouts.
        uint standardRelative = optimizedRelative;
        service.SetRelativeBitOffset(optimizedRelative, standardRelative);
      }
      if (!member.TypeData.IsPlainStruct())
        return;
      // Plain structs also get Size as their padded bit size for both layouts.
      uint padded = (uint) variableInformation.Size;
      service.SetStructPaddedBitsize(padded, padded);
    }

    private void SetMemberSlotNumber(IMember member, IVariableInformation variableInformation)
    {
      // Negative slot numbers are rejected before any member service is touched.
      if (variableInformation.SlotNumber < 0)
        throw new ArgumentOutOfRangeException(nameof (variableInformation), "Property SlotNumber must not be negative");
      IMemberLibraryAdapter service = DlcExtensions.GetService<IMemberLibraryAdapter>((object) member);
      if (member.TypeData.IsMultiInstance)
      {
        // Multi-instance slots derive their values from one number. For example, slot 5 gives
        // standard offset 5, standard address 4, direct 3 and optimized address -1.
        uint slotNumber = (uint) variableInformation.SlotNumber;
        uint standardOffset = slotNumber;
        uint standardAddress = slotNumber - 1U;
        uint direct = slotNumber - 2U;
        long optimizedAddress = -1;
        service.SetSlotNumbers(direct, standardOffset, standardAddress, (int) optimizedAddress);
      }
      else
        service.SetSlotNumber((uint) variableInformation.SlotNumber, -1);
    }

    private void SetMemberInitializerData(
      IDeclaration decl,
      IBlockInformation blockInformation,
      IDocumentMessageCollector messageCollector)
    {
      IMemberDataView memberView = decl.ServiceProvider.CreateMemberDataView(decl, (ViewElements) 1023);
      if (blockInformation.BodyInitializers == null)
        return;
      foreach (BodyInitializer bodyInitializer in blockInformation.BodyInitializers)
      {
        // Each initializer's access path is resolved in a member data view of the finished
        // declaration.
        AccessResult accessResult = memberView.Lookup(bodyInitializer.AccessPath.ToArray<AccessPathPart>());
        IMember member = accessResult.Member;
        if (member != null)
        {
          // An empty value keeps the member's current value, while a null comment keeps the
          // current comment.
          if (!string.IsNullOrEmpty(bodyInitializer.Value))
            member.SetValue((object) bodyInitializer.Value, true);
          if (bodyInitializer.Comment != null)
          {
            IWorkingContext workingContext = decl.WorkingContext;
            IMlcEnvironmentFactory service = decl.WorkingContext.DlcResolver.Get<IMlcEnvironmentFactory>();
            IMlcMapper mlcMapper = service.GetMlcMapper(decl.WorkingContext, decl.CoreObject);
            member.SetComment(bodyInitializer.Comment);
            // The MLC mapping is keyed by the member's ID string and links it to the initializer's
            // MlcId.
            mlcMapper.Update(member.MemberID.ToString(), bodyInitializer.MlcId, (MlcContextType) 0);
          }
          // HMI flags are copied only for array DBs, and only when at least one of the three HMI
          // properties can still be changed.
          if (decl.DatablockType.IsArrayDB() && (((IMemberBase) member).IsChangeable(MemberProperty.HmiAccessible) || ((IMemberBase) member).IsChangeable(MemberProperty.HmiVisible) || ((IMemberBase) member).IsChangeable(MemberProperty.HmiReadonly)))
            MemberUtilities.SetHmiFlags(member, new bool?(bodyInitializer.HmiAccessible), new bool?(bodyInitializer.HmiVisible), new bool?(bodyInitializer.HmiReadonly));
        }
        // An unresolved path is reported as a member mismatch when not found, or as an array index
        // error when out of range. Other lookup states are skipped. Without a collector, the
        // messages are dropped.
        if (member == null && accessResult.State == AccessLookupResult.NotFound)
        {
          DocumentMessage documentMessage = new DocumentMessage(new List<string>()
          {
            bodyInitializer.AccessPath.ToString()
          });
          documentMessage.MessageId = "MemberMisMatchInIDBAndSourceOfIDBMessage";
          DocumentMessage errorMessage = documentMessage;
          messageCollector?.AddMemberRelatedErrorMessage(errorMessage);
        }
        else if (member == null && accessResult.State == AccessLookupResult.OutOfRange)
        {
          DocumentMessage documentMessage = new DocumentMessage(new List<string>()
          {
            bodyInitializer.AccessPath.ToString()
          });
          documentMessage.MessageId = "ArrayIndexOutOfRangeErrorMessage";
          DocumentMessage errorMessage = documentMessage;
          messageCollector?.AddMemberRelatedErrorMessage(errorMessage);
        }
      }
    }
  }
}
