/*
 * Creates data blocks and code blocks below a parent object, each inside an SPL transaction opened
 * from the working context's transaction manager. A data block either gets a plain kind (global,
 * array or undefined) or takes its type from a referenced block. In that case the referenced block
 * fixes the target, the number, the language and the interface, and is linked to the new block
 * afterwards. Code blocks are built through a BlockBuilder, or copied from a library for
 * organisation blocks. Instance supervisions are created only after the transaction has closed,
 * and the settings, engineering state and feature toggle decide the compiler flags and whether
 * supervision creation runs at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.BlockHandling.DAC;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

internal partial class BlockFactory : 
  IBlockLookupLegacy,
  IBlockEventsLegacy,
  IObjectChangedHook,
  ICoreHook,
  IDeletingHook,
  IDeleteHook,
  ICommandTarget,
  IBusinessLogicObjectFactory,
  IDlc,
  IBlockServiceInternal,
  IBlockService,
  IBlockFactoryLegacy,
  ICopyHook,
  ICanCopyHook,
  IMoveHook,
  ICanMoveHook,
  ICheckRepairHook,
  IIecplObjectReleaseState
{
  /// <summary>
  /// Static table from a ushort type code to its BlockClass, shared by every factory instance.
  /// </summary>
  private static readonly PEDictionary<ushort, BlockClass> s_RidTypeToBlockType;
  private INameService m_NameService;
  private IBlockDeclarationRelevantCoreObjectChanges m_BlockDeclarationRelevantChangeBroker;
  private ICoreObject m_InvalidateGlobalFingerprintOfTarget;
  private const string s_CommonDeleteCommandId = "Common.Delete";
  private const string s_CommonCreateCommandId = "Common.Create";
  private const string s_FailsafeBlockTypePostfix = "Safety";
  private const string s_FailsafeBlockTypePostfixWithDot = ".Safety";
  private const string blNameVolatileSize = "PlcLanguages.BlockLogic.Block.VolatileSize";
  private const string blNameRetainSize = "PlcLanguages.BlockLogic.Block.RetainSize";
  private ILanguageConvertForMigration m_LanguageConvertForMigration;
  private IEngineeringState m_EngineeringState;
  private IImportState m_ImportState;
  private ICommandTarget m_CoreFrameTarget;
  private const string s_InvalidBlockNameUnderNamesapce = "INVALID_BLOCKNAME_UNDER_NAMESPACE";
  private IObjectTypeInfo m_DataBlockTypeInfo;
  private IObjectTypeInfo m_CodeBlockTypeInfo;
  private IObjectTypeInfo m_OnlineTechnologicalDataBlockData;
  private IObjectTypeInfo m_TechnologicalDataBlockData;
  private IObjectTypeInfo m_OnlineDataBlockTypeInfo;
  private IObjectTypeInfo m_OnlineCodeBlockTypeInfo;
  private IObjectTypeInfo m_ControllerTargetTypeInfo;
  private IObjectTypeInfo m_OnlineControllerTargetTypeInfo;
  private IObjectTypeInfo m_SwObjectTypeInfo;
  private IObjectTypeInfo m_UserDataTypeInfo;
  private IObjectTypeInfo m_SystemDataTypeInfo;
  private IObjectTypeInfo m_OnlineUserDataTypeInfo;
  private IObjectTypeInfo m_FunctionBlockTemplateDataTypeInfo;
  private IObjectTypeInfo m_ClassBlockTypeInfo;
  private IObjectTypeInfo m_MethodBlockTypeInfo;
  private IAttributeInfo m_NumberAttributeInfo;
  private IAttributeInfo m_TypeAttributeInfo;
  private IAttributeInfo m_CoreNameAttributeInfo;
  private IWorkingContext m_WorkingContext;
  private ILegacyBlockUniquenessService m_UniquenessService;
  private bool m_RunningMergeSysLib;
  private readonly IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;
  private ISplBlockHandlingEventSource m_SplBlockHandlingTelemetry;
  private AdaptBlockAndTypeNamespaceHandler m_AdaptBlockAndTypeNamespaceHandler;
  private ICoreObject m_CopySourceObject;
  private Func<ICoreObject, ICoreObject, bool> m_CopyAction;
  private bool m_ContextIsWritable;

  /// <summary>
  /// Gives a suspension factory for the target. Callers call Suspend() and then SendNotifications()
  /// once the block is fully set up, so listeners only see the finished block.
  /// </summary>
  private static NotificationSuspensionFactory BlockCreationWorkaround(
    ICoreObject targetObject)
  {
    return new NotificationSuspensionFactory(targetObject);
  }

  /// <summary>
  /// Two paths. With no ofBlock, the kind comes from the "DatablockType" initial value and the call
  /// goes to the structure overload. With ofBlock, the referenced block decides the type structure,
  /// target, language and interface, the new block is linked back to it, and instance supervisions
  /// are created after the transaction.
  /// </summary>
  public IDataBlock CreateDatablock(
    ICoreObject parent,
    string name,
    int number,
    ICoreObject ofBlock,
    ProgrammingLanguage language,
    NameObjectCollection initialValues)
  {
    DatablockTypeStructure datablockTypeStructure = new DatablockTypeStructure()
    {
      Type = DatablockType.Global
    };
    if (ofBlock == null)
    {
      // Example: {"DatablockType":"ArrayDB"} gives ArrayDb, "Undef" gives Undef, and a missing key
      // or any other string leaves Global.
      string requestedType = initialValues?["DatablockType"] as string;
      if (requestedType == "ArrayDB")
        datablockTypeStructure.Type = DatablockType.ArrayDb;
      else if (requestedType == "Undef")
        datablockTypeStructure.Type = DatablockType.Undef;
      using (ISplTransaction transaction = WorkingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager).OpenTransaction())
        return this.CreateDatablock(parent, name, number, datablockTypeStructure, language, initialValues);
    }
    else
    {
      ICoreObject targetObject;
      IDataBlock dataBlock;
      IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(ofBlock);
      if (iecplObject == null)
      {
        // A reference with no business object aborts unless IgnoreMissingReferencedObject is set.
        // Otherwise a placeholder type is used: FunctionBlock for code block data and UserDataType
        // for anything else, with number 0, an empty name and the parent's target.
        if (!BlockFactory.IgnoreMissingReferencedObject)
          throw new BlockLogicException("The type " + ofBlock.GetCoreSubtype() + " is not a valid data block type");
        BlockClass relevantBlocktype = ofBlock.IsCodeBlockData() ? BlockClass.FunctionBlock : BlockClass.UserDataType;
        datablockTypeStructure.Type = DatablockTypeStructure.ToDatablockType(relevantBlocktype);
        datablockTypeStructure.OfType = new BlockId(relevantBlocktype, 0, string.Empty);
        targetObject = parent.GetTarget();
      }
      else
      {
        datablockTypeStructure = new DatablockTypeStructure(iecplObject);
        // The referenced block's own controller target is preferred, and the parent's target is
        // only a fallback.
        targetObject = (iecplObject as ITargetInfoProvider).ControllerTarget ?? parent.GetTarget();
      }
      // When the caller passed a collection, this is the same object, so the keys added below
      // (such as "TypePostfix") also land in the caller's collection.
      NameObjectCollection localInitialValues = initialValues ?? new NameObjectCollection();
      // A null or non-code referenced block makes the check return false. On true, the check has
      // also written "TypePostfix" into the local values.
      if (language != ProgrammingLanguage.Failsafe && this.UseF_DBProgrammingLanguage(iecplObject as ICodeBlock, localInitialValues))
        language = ProgrammingLanguage.Failsafe;
      bool autonumbered = false;
      // A negative number asks for automatic numbering, so the search for a free data block number
      // starts from 1.
      if (number < 0)
      {
        number = this.GetNextFreeBlockNumber(targetObject, BlockClass.Datablock, 1);
        autonumbered = true;
      }
      // In an Openness create action with "Autonumber" true, the requested number is passed in
      // place of 1. Both branches set autonumbered, which is handed on to the creation call.
      if (this.IsOpnsCreateActionMode() && initialValues.GetValueOrDefault<bool>("Autonumber", false))
      {
        number = this.GetNextFreeBlockNumber(targetObject, BlockClass.Datablock, number);
        autonumbered = true;
      }
      // Runs before either creation path reads localInitialValues, so both paths see what it adds.
      InheritBlockAttributes(ofBlock, localInitialValues);
      using (ISplTransaction transaction = WorkingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager).OpenTransaction())
      {
        using (NotificationSuspension suspension = BlockFactory.BlockCreationWorkaround(targetObject).Suspend())
        {
          // A non-null result means ofBlock derives from a library type or instruction, and the
          // data block is then created from that library element.
          ICoreObject afBlock = BlockFactory.RetrieveLibraryInstruction(ofBlock);
          ICoreObject canonicalTypeObject;
          if (afBlock != null)
          {
            ICoreAttributes coreAttributes = ofBlock.GetCoreAttributes();
            // When the requested name matches ofBlock's own name ignoring case, ofBlock is renamed
            // first so the new block can take the name. Example: ofBlock "Motor" and name "motor"
            // gives ofBlock a unique name of its block class, unless GetUniqueName returns null or
            // empty.
            if (coreAttributes.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
              string uniqueName = this.GetUniqueName(targetObject, coreAttributes.Name, (ExtendedBlockType) datablockTypeStructure.OfType.BlockClass);
              if (!string.IsNullOrEmpty(uniqueName))
                coreAttributes.Name = uniqueName;
            }
            canonicalTypeObject = this.CreateDatablockFromLibraryType(parent, name, number, autonumbered, datablockTypeStructure, language, localInitialValues, ofBlock, afBlock);
          }
          else
          {
            // "InternalData" is taken from the caller's values unless the local collection
            // already holds it, as it does when it is the caller's own collection.
            if (initialValues != null && ((IEnumerable<string>) initialValues.AllKeys).Contains<string>("InternalData") && !((IEnumerable<string>) localInitialValues.AllKeys).Contains<string>("InternalData"))
              localInitialValues.Add("InternalData", initialValues["InternalData"]);
            canonicalTypeObject = this.CreateDatablockImplementation(parent, name, number, autonumbered, datablockTypeStructure, language, localInitialValues, ofBlock);
          }
          dataBlock = IecplUtilities.GetBlockBL(canonicalTypeObject) as IDataBlock;
          if (dataBlock == null)
            throw new BlockLogicException("Couldn't load data block business logic object");
          // InstanceDI, WizardInstanceDB and ProDiagInstanceDb blocks are linked through
          // FunctionalObjectData.GeneratedByThis, and every other kind through
          // DataTypeData.GeneratedByThis. The link runs from ofBlock to the new block.
          RelationId relationId = datablockTypeStructure.Type == DatablockType.InstanceDI || datablockTypeStructure.Type == DatablockType.WizardInstanceDB || datablockTypeStructure.Type == DatablockType.ProDiagInstanceDb ? FunctionalObjectData.GeneratedByThis : DataTypeData.GeneratedByThis;
          ofBlock.AddLink(relationId, canonicalTypeObject);
          IBLBlockInterfaceInternal blockInterface = (IBLBlockInterfaceInternal) (dataBlock as IIECPLObject).BlockInterface;
          // A placeholder type gives an interface with no valid source. A real type sets
          // NonRetainDb from IsSystem, copies know-how protection and builds the interface from
          // ofBlock, with an optional "CfcAlarmContainer" taken from the values.
          if (iecplObject == null)
          {
            blockInterface.InitializeIDBWithoutValidSource();
          }
          else
          {
            (dataBlock as IBlockBase).SetBlockAttribute(BlockAttribute.NonRetainDb, iecplObject.IsSystem);
            InstanceDBUtil.CopyKnowHowProtection(dataBlock, ofBlock, datablockTypeStructure.Type);
            ICoreObject cfcAlarmContainer = localInitialValues.GetValueOrDefault<ICoreObject>("CfcAlarmContainer", (ICoreObject) null);
            blockInterface.Initialize(ofBlock, cfcAlarmContainer);
            // For a system data type with only symbolic access, NotAccessibleFromOp is cleared
            // when the type's RId is of kind Type and its operand type is an IEC counter.
            if (iecplObject is ISystemDataType && (dataBlock as IIECPLObject).OnlySymbolicAccess)
            {
              RId2 rid = RIdCreationHelper.CreateRidFromBlock(iecplObject, (byte) 0, false, RefToKind.None);
              if (rid.Kind == RIdKind.Type && OperandTypeUtilites.IsIECCounter(rid.OperandType))
                (dataBlock as IBlockBase).SetBlockAttribute(BlockAttribute.NotAccessibleFromOp, false);
            }
            (dataBlock as IIECPLObject).TimeStamps.Set(TimestampType.Header, new DateTime());
          }
          // Signature usage is activated, then the create hook runs, and only then are the held
          // notifications sent.
          BlockBuilder.ActivateSignatureUsage(canonicalTypeObject, localInitialValues);
          InternalUtilities.ExecuteCreateHook((IBlockBase) dataBlock, HookingContext.Default);
          suspension.SendNotifications();
        }
      }
      // Runs after the transaction is disposed. It is skipped only when import mode and instance
      // supervision recreation are both on, the same condition HandleDataBlockCreationInProDiag
      // checks.
      if (!this.EngineeringState.ImportMode || !FeatureProDiag.IsInstSupervisionRecreationEnabled())
        dataBlock.PLC.Services.Get<IBlockCompileSupport>().CreateInstanceSupervisionsIfNecessary(dataBlock);
      return dataBlock;
    }
  }

  /// <summary>
  /// Follows ofBlock's IsDerivedFrom link and returns null when there is none. A proxy needs a
  /// second hop that ends in an instruction type, and any other target must be an IECPL library
  /// type. The element must also live inside the library environment, and every other case throws.
  /// </summary>
  private static ICoreObject RetrieveLibraryInstruction(ICoreObject ofBlock)
  {
    ICoreObject linkedObject = ofBlock.GetLinkedObject(SWObjectData.IsDerivedFrom);
    if (linkedObject == null)
      return (ICoreObject) null;
    if (linkedObject.IsTypeOf(IECPLInstructionProxyData.FullName))
    {
      linkedObject = linkedObject.GetLinkedObject(SWObjectData.IsDerivedFrom);
      if (linkedObject == null)
        throw new BlockLogicException("Internal error: instruction place holder instance lost library connection");
      if (!linkedObject.IsTypeOf(IECPLInstructionData.FullName))
        throw new BlockLogicException("Internal error: library element should be a instruction type");
    }
    else if (!linkedObject.IsTypeOf(IECPLLibraryTypeData.FullName))
      throw new BlockLogicException("Internal error: library element should be an IECPL library type");
    if (!IecplUtilities.IsInsideLibaryEnvironment(linkedObject))
      throw new BlockLogicException("Internal error: library element doesn't live in the project library");
    return linkedObject;
  }

  /// <summary>
  /// Strips the block type name from the front of the subtype. An empty remainder, a missing or
  /// non-failsafe IFailSafe set, or no Failsafe language resource for the target all give false.
  /// Otherwise the remainder minus its first character is stored as "TypePostfix". Example: block
  /// type text "FB" with subtype "FB.Safety" leaves ".Safety" and stores "Safety".
  /// </summary>
  private bool UseF_DBProgrammingLanguage(
    ICodeBlock sourceBlock,
    NameObjectCollection localInitialValues)
  {
    if (sourceBlock == null)
      return false;
    string subtype = sourceBlock.Subtype;
    string blocktypeName = InternalUtilities.AsString(sourceBlock.Blocktype);
    if (subtype.StartsWith(blocktypeName))
      subtype = subtype.Substring(blocktypeName.Length);
    if (string.IsNullOrEmpty(subtype))
      return false;
    IFailSafe attributeSet = sourceBlock.CoreObject.GetAttributeSet<IFailSafe>(false);
    if (attributeSet == null || !attributeSet.IsFailSafe || ((IWorkingContextDlcFacade) WorkingContextExtensionFacade.Instance).LoadDlc<IProgrammingLanguageService>(this.m_WorkingContext, "PlcLanguages.BlockLogic.CompilerDescriptionService").GetProgrammingLanguageString(sourceBlock.ControllerTarget, ProgrammingLanguage.Failsafe, "Failsafe").ResourceId == null)
      return false;
    string postfix = subtype.Substring(1);
    localInitialValues["TypePostfix"] = postfix;
    return true;
  }

  /// <summary>
  /// Builds a Global data block with SharedUdb technology through the full overload, with null as
  /// the last argument.
  /// </summary>
  public IDataBlock CreateSharedTechnologicalDatablock(
    ICoreObject parent,
    string name,
    int number,
    ProgrammingLanguage language,
    NameObjectCollection initialValues)
  {
    return this.CreateDatablock(parent, name, number, new DatablockTypeStructure()
    {
      Type = DatablockType.Global
    }, language, initialValues, DataBlockTechnology.SharedUdb, null);
  }

  /// <summary>
  /// Forwards with Undef technology and null as the last argument.
  /// </summary>
  public IDataBlock CreateDatablock(
    ICoreObject parent,
    string name,
    int number,
    DatablockTypeStructure datablockType,
    ProgrammingLanguage language,
    NameObjectCollection initialValues)
  {
    return this.CreateDatablock(parent, name, number, datablockType, language, initialValues, DataBlockTechnology.Undef, null);
  }

  /// <summary>
  /// Does nothing in import mode when supervision recreation is enabled, and for any technology
  /// other than Undef. Otherwise supervision creation is registered to run when the surrounding
  /// transaction finishes, so it works on the completed block.
  /// </summary>
  private void HandleDataBlockCreationInProDiag(
    DataBlockTechnology technology,
    IDataBlock createdDataBlock)
  {
    if (this.EngineeringState.ImportMode && FeatureProDiag.IsInstSupervisionRecreationEnabled())
      return;
    if (technology == DataBlockTechnology.Undef)
    {
      IBlockCompileSupport blockCompileSupport = createdDataBlock.PLC.Services.Get<IBlockCompileSupport>();
      this.WorkingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager).NotifyAtEndOfTransaction(new OnTransactionFinished(_ => blockCompileSupport.CreateInstanceSupervisionsIfNecessary(createdDataBlock)), null);
    }
  }

  /// <summary>
  /// Three results: a no-op initializer for Undef, null (no initializer) for every kind except
  /// ArrayDb, and for ArrayDb an initializer that needs initialValues. That initializer reads
  /// "ArrayDBType" and "ArrayDBUpperBound" only when it runs, so they must then hold a string and
  /// an int. "SetHMIWritable" defaults to the accessible flag, so SetHMIAccessible=true alone makes
  /// the array both accessible and writable.
  /// </summary>
  private static Action<IBLBlockInterfaceInternal> SetupBlockInterfaceInitializer(
    DatablockType dbType,
    NameObjectCollection initialValues)
  {
    if (dbType == DatablockType.Undef)
      return (Action<IBLBlockInterfaceInternal>) (bi => { });
    if (dbType != DatablockType.ArrayDb)
      return (Action<IBLBlockInterfaceInternal>) null;
    if (initialValues == null)
      throw new ArgumentNullException(nameof (initialValues));
    bool hmiAccessible = initialValues.GetValueOrDefault<bool>("SetHMIAccessible", false);
    bool hmiWritable = initialValues.GetValueOrDefault<bool>("SetHMIWritable", hmiAccessible);
    return (Action<IBLBlockInterfaceInternal>) (bi => bi.InitializeArrayDB((string) initialValues["ArrayDBType"], (int) initialValues["ArrayDBUpperBound"], hmiAccessible, hmiAccessible, hmiWritable));
  }

  /// <summary>
  /// Only acts when "VersionId" is present. Both "VersionId" and "TypeObjectId" (which may be null)
  /// are then passed as ICoreTypeObjectAttributes initial values.
  /// </summary>
  private static void SetupLibraryAttributes(
    NameObjectCollection initialValues,
    BlockBuilder<IDataBlockInternal> builder)
  {
    object versionId = initialValues?["VersionId"];
    if (versionId == null)
      return;
    object typeObjectId = initialValues["TypeObjectId"];
    PEDictionary<string, object> attributeValues = new PEDictionary<string, object>()
    {
      {
        "VersionId",
        versionId
      },
      {
        "TypeObjectId",
        typeObjectId
      }
    };
    builder.AddInitializer<ICoreTypeObjectAttributes>(attributeValues);
  }

  /// <summary>
  /// Returns "S71200" for an S71200 card reader and the controller target's own AddressScope when
  /// there is no reader. Every other reader type gives "S7300400".
  /// </summary>
  internal static string GetTargetsAddressScope(VELVOTROInfo plc)
  {
    if (plc == null)
      throw new ArgumentNullException(nameof (plc));
    CardReaderType cardReaderType = plc.GetCardReaderType();
    if (cardReaderType == CardReaderType.S71200)
      return "S71200";
    return cardReaderType == CardReaderType.None ? plc.ControllerTarget.GetAttributeSet<IControllerTarget>().AddressScope : "S7300400";
  }

  /// <summary>
  /// Needs a parent with a controller target. An organisation block is copied from a library unless
  /// "CopyOBfromLibrary" is false, using the plus-PLC copy or the generic utility. Any other case
  /// builds the block, and only OB, FB, FC and FB template types are allowed; structured text
  /// becomes StructuredTextNewGen on plus PLCs.
  /// </summary>
  public ICodeBlock CreateCodeblock(
    ICoreObject parent,
    string name,
    BlockClass type,
    int number,
    ProgrammingLanguage language,
    NameObjectCollection initialValues)
  {
    ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(parent);
    if (targetInfo.ControllerTarget == null)
      throw new BlockLogicException("Parent not related to a controller target !!!");
    bool cpuIsPlus = targetInfo.IsPlusPLC;
    if (type == BlockClass.OrganisationBlock && initialValues.GetValueOrDefault<bool>("CopyOBfromLibrary", true))
    {
      using (IecplObjectBase.AllowWriteToObject())
        return !cpuIsPlus ? OrganisationBlockCreationUtil.CopyOrganisationblock(parent, name, number, language, initialValues) : this.CopyPlusOBFromLibrary(parent, name, number, language, initialValues ?? new NameObjectCollection());
    }
    else
    {
      if (type != BlockClass.OrganisationBlock && type != BlockClass.FunctionBlock && type != BlockClass.Function && type != BlockClass.FunctionBlockTemplate)
        throw new ArgumentOutOfRangeException(nameof (type), (object) type, (string) null);
      if (language == ProgrammingLanguage.StructuredText && cpuIsPlus)
        language = ProgrammingLanguage.StructuredTextNewGen;
      using (ISplTransaction transaction = this.WorkingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager).OpenTransaction())
      {
        using (BlockBuilder<ICodeBlockInternal> builder = new BlockBuilder<ICodeBlockInternal>(targetInfo, name, type, number, initialValues, language.ToModelLanguage()))
        {
          // Sets the configured compiler flags from the IEC check setting.
          builder.AddInitializer<ICodeBlockData>(this.CreateCodeBlockDataValues());
          object interfaceView;
          // The textual interface view flag is passed on only when the caller supplied a non-null
          // value.
          if (initialValues == null)
            interfaceView = (object) null;
          else
            interfaceView = initialValues["IsCurrentInterfaceViewTextual"];
          object newvalue = interfaceView;
          if (newvalue != null)
            builder.InitValue<IExpandoInformationData>("IsCurrentInterfaceViewTextual", newvalue);
          ICodeBlockInternal codeBlock = builder.CreateInstance(CodeBlockData.TypeId, parent);
          // Timestamps are locked while post-creation runs. A false result from it returns null
          // instead of a block, and the create hook runs only for a standard creation.
          using (((IIECPLObject) codeBlock).TimeStamps.LockoutChanges())
          {
            if (!this.PostCreationCodeBlock(codeBlock, language, initialValues, builder.StandardCreation))
              return (ICodeBlock) null;
            if (builder.StandardCreation)
              InternalUtilities.ExecuteCreateHook((IBlockBase) codeBlock, HookingContext.Default);
          }
          // Telemetry is logged before CreationDone hands back the finished block.
          this.SplBlockHandlingTelemetry.LogBlockCreated((ICodeBlock) codeBlock);
          return builder.CreationDone();
        }
      }
    }
  }

  /// <summary>
  /// Reads the IEC check default unless this is an external application import outside migration.
  /// Example: external app plus import plus no migration gives CompilerFlags.None whatever the
  /// setting says.
  /// </summary>
  private PEDictionary<string, object> CreateCodeBlockDataValues()
  {
    bool iecCheck = false;
    if (!this.EngineeringState.ExternalApplicationMode || !this.EngineeringState.ImportMode || this.EngineeringState.MigrationMode)
      iecCheck = this.SettingsService.GetValue<bool>("Simatic/Lang/Frame/NewBlockDefaults/IecCheck");
    CompilerFlags compilerFlags = iecCheck ? CompilerFlags.IecCheck : CompilerFlags.None;
    return new PEDictionary<string, object>() { { "ConfiguredFlags", (object) compilerFlags } };
  }
}
