/*
 * Builds a new code block inside a program blocks folder from a name-to-value source collection,
 * as used by scripted and Openness creation and import. Scripting_CreateCodeBlock reads the
 * "Initializer" dictionary and normalizes it through CheckAndFixInitDataForOpenness. It then
 * resolves language, number, name and namespace, and validates them against the engineering state
 * and the target PLC. Next it creates a raw block and copies the remaining entries onto the
 * block's property adapters. The smaller helpers supply folder checks, namespace lookup, Openness
 * validation of optimization and interface XML, memory reserve limits, OB interface lookup, and
 * replacement of a clashing organization block on import. Most branches depend on the shared
 * EngineeringState flags for migration, external application and import mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Folder.Interface;
using Siemens.Automation.DomainServices.Hwcn.Interface.Itf;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.ObjectBase;
using Siemens.Automation.DomainServices.ObjectBase.Interface;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.DomainServices.ProgUnitUI;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.ObjectFrame.Query;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Blocks.DOL.Model;
using Siemens.Welrator.Lang.BlockHandling.Core;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Tools;
using Siemens.Welrator.Lang.BlockHandling.Tools.Interface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Tools;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Global;
using Siemens.Welrator.Lang.BlockInterface.Tools;
using Siemens.Welrator.Lang.BlockLogic.Tools;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.PostBuildActions.Common;
using Siemens.Welrator.Lang.Common.Direct;
using Siemens.Welrator.Lang.Cr.Tools;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.ESelection.DOLExternal.ExternalTools;
using Siemens.Welrator.Lang.FailSafe.DOLInternal.Tools;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration.Interface;
using Siemens.Welrator.Lang.ForEign.DOLInternal.Interface;
using Siemens.Welrator.Lang.Ft.DOLInternal.Activation;
using Siemens.Welrator.Lang.Ft.DOLInternal.Interfaces;
using Siemens.Welrator.Lang.IO.DOLInternal.Serializer;
using Siemens.Welrator.Lang.Load.DOL.Internal.Tools;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Hardware;
using Siemens.Welrator.Lang.Model.Target;
using Siemens.Welrator.Lang.Model.Toolbox;
using Siemens.Welrator.Lang.ModelInterface.FailSafe;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Tools;
using Siemens.Welrator.Lang.OptimizerCompiler.DOLInternal.Interface;
using Siemens.Welrator.Lang.OptimizerCompiler.DOLInternal.RegisterPassingModel;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOL.Bli;
using Siemens.Welrator.Lang.Blocks.DOL.Bli.Runtime;
using Siemens.Welrator.Lang.Blocks.DOL.Data;
using Siemens.Welrator.Lang.Blocks.DOL.Data.Runtime;
using Siemens.Welrator.Lang.Blocks.DOL.Internal;
using Siemens.Welrator.Lang.Blocks.DOL.Openness;
using Siemens.Welrator.Lang.Blocks.DOL.Runtime;
using Siemens.Welrator.Lang.PLInternal.DeviceLogic.ProgInfos;
using Siemens.Welrator.Lang.ResourceHandling.Internal;
using Siemens.Welrator.Lang.Brivobex;
using Siemens.Welrator.Lang.SeqChecker;
using Siemens.Welrator.Lang.SwTarget.Interfaces.Address;
using Siemens.Welrator.Lang.SwTarget.Interfaces.Proxy;
using Siemens.Welrator.Lang.Tf.SelfPropel;
using Siemens.Welrator.Lang.TfsIO.DOLInternal.Linker;
using Siemens.Welrator.Lang.TfsStlEditor.Data;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Custom;
using Siemens.Welrator.PlcLanguages.BlockLogic.ScriptingOpenness;
using Siemens.Welrator.PlcLanguages.Interface.Namespace;
using Siemens.Welrator.PlcLanguages.Interface.PLCDataType;
using Siemens.Welrator.PlcLanguages.Interface.Service;
using Siemens.Welrator.PlcLanguages.Interface.Service.SpecialOptions;
using Siemens.Welrator.PlcLanguages.ModelInterface.Primitive;
using Siemens.Welrator.PlcLanguages.Openness;
using Siemens.Welrator.PlcLanguages.Openness.Validation.OpnsCtrLabel;
using Siemens.Welrator.PlcLanguages.Plc.BlockLogic;
using Siemens.Welrator.PlcLanguages.Plc.Interface.Service.SpecialOptions;
using Siemens.Welrator.PlcLanguages.PlcData.Model;
using Siemens.Welrator.PlcLanguages.User;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Openness.Enum;
using Siemens.Welrator.PlcLanguages.Openness.OpenAccess;
using Siemens.Welrator.PlcLanguages.Plc.Interface.DofFactory;
using Siemens.Welrator.PlcLanguages.Security;
using Siemens.Welrator.PlcLanguages.StructuredTextObjects.Plc;
using Siemens.Welrator.PlcLanguages.Toolbox.PlatformCapabilities;
using Siemens.Welrator.PlcLanguages.Utilities.Exceptions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
  {
    /// <summary>
    /// Returns the created block's core object, or null when the parent is not a program blocks
    /// folder, no "Initializer" dictionary is present, or the block class, name or language is
    /// unusable. For a library element it returns the result of IsLibraryElement unchanged.
    /// Validation failures surface as UserException rather than null.
    /// </summary>
    private ICoreObject Scripting_CreateCodeBlock(
      ICoreObject programblocksFolder,
      NameObjectCollection sourceData)
    {
      if (!IsProgramBlocksFolder(programblocksFolder))
        return (ICoreObject) null;
      // This instance field is cleared at the start of every call, so a value left from an earlier
      // creation does not carry into this one.
      this.m_LanguageConvertForMigration = null;
      ICodeBlock codeBlock1 = (ICodeBlock) null;
      ProgrammingLanguage progLang = ProgrammingLanguage.STL;
      // When the "Initializer" entry is missing or is not a string-to-object dictionary, the `as`
      // cast yields null. Everything is then skipped and the method returns null at the end.
      Dictionary<string, object> initData = sourceData["Initializer"] as Dictionary<string, object>;
      if (initData != null)
      {
        ICoreObject result;
        if (IsLibraryElement(initData, programblocksFolder, out result))
          return result;
        VELVOTROInfo plcInfo = GetSwTarget(programblocksFolder);
        int blockNumber = -1;
        // The initializer must contain the Name key, because the dictionary indexer throws
        // KeyNotFoundException when the key is absent.
        string blockName = (string) initData[typeof (ICoreAttributes).FullName + ".Name"];
        string newNamespace = this.GetNamespace(initData);
        BlockClass blockType = GetBlockType(sourceData);
        ProgrammingLanguage progLangFromInitData = progLang;
        // This runs before the language and number are read because it may add a default
        // AutoNumber entry and may reject the data outright.
        this.CheckAndFixInitDataForOpenness(initData, CodeBlockData.FullName, blockType);
        object initValue;
        // The language stays STL when no LanguageType entry exists, since progLangFromInitData
        // starts from progLang.
        if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.LanguageType", out initValue))
        {
          if (initValue is string)
          {
            // Enum.IsDefined with a string checks enum member names, so "LAD" parses by name. A
            // numeric string such as "5" fails this test and is handled by the else branch.
            if (Enum.IsDefined(typeof (ProgrammingLanguage), initValue))
            {
              progLangFromInitData = (ProgrammingLanguage) Enum.Parse(typeof (ProgrammingLanguage), (string) initValue);
            }
            else
            {
              int languageNumber;
              // Enum.Parse accepts a numeric string and yields that underlying value even when no
              // member is defined for it. So "5" becomes (ProgrammingLanguage)5, while a
              // non-numeric unknown name leaves the default language untouched.
              if (int.TryParse((string) initValue, out languageNumber))
                progLangFromInitData = (ProgrammingLanguage) Enum.Parse(typeof (ProgrammingLanguage), (string) initValue);
            }
          }
          else
          {
            progLangFromInitData = (ProgrammingLanguage) initValue;
            // A non-string value is cast directly. For an external application outside migration,
            // LAD on a PLC whose info reports IsPlusPLC is promoted to LADCFC.
            if (!this.EngineeringState.MigrationMode && this.EngineeringState.ExternalApplicationMode && progLangFromInitData == ProgrammingLanguage.LAD && plcInfo.IsPlusPLC)
              progLangFromInitData = ProgrammingLanguage.LADCFC;
          }
        }
        // Language checks apply only to external application calls outside migration. In import
        // mode the language must be importable for this block class and PLC, and a fail-safe
        // language without the safety option installed gets its own message. In create mode the
        // language must be creatable and supported by the controller target.
        if (this.EngineeringState.ExternalApplicationMode && !this.EngineeringState.MigrationMode)
        {
          if (this.EngineeringState.ImportMode)
          {
            if (!OpnsUtilities.IsSupportedImportLanguage(progLangFromInitData.ToBlockHandlingLanguage(), blockType, plcInfo))
            {
              if (OpnsUtilities.IsFailSafeLanguage(progLangFromInitData.ToBlockHandlingLanguage()) && !OpnsUtilities.IsFailSafeInstalled(plcInfo))
                throw new UserException("FeedbackOpenness", "Openness_Fbk_SafetyNotInstalled");
              throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedProgrammingLanguage", new MultilingualText[1]
              {
                (MultilingualText) OpnsStaticHelper.GetOpnsLanguageName(progLangFromInitData.ToBlockHandlingLanguage())
              });
            }
          }
          else if (!OpnsUtilities.IsSupportedCreateLanguage(progLangFromInitData.ToBlockHandlingLanguage(), blockType))
            throw new UserException("FeedbackOpenness", "Opns_Fbk_CreateActionNotSupportedLanguage", new MultilingualText[1]
            {
              (MultilingualText) OpnsStaticHelper.GetOpnsLanguageName(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.PLCDataType)
            });
          else if (!OpnsUtilities.IsSupportedControllerTargetLanguage(progLangFromInitData.ToBlockHandlingLanguage(), plcInfo))
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongLanguage", new MultilingualText[1]
            {
              (MultilingualText) OpnsStaticHelper.GetOpnsLanguageName(progLangFromInitData.ToBlockHandlingLanguage())
            });
        }
        // A missing Number entry turns on auto numbering with blockNumber left at -1. For example,
        // "12" gives 12, "abc" gives -1, and a boxed int is taken as is.
        bool autoNumber = false;
        if (initData.TryGetValue(typeof (IGeneralBlockSourceData).FullName + ".Number", out initValue))
        {
          if (initValue is string)
          {
            if (!int.TryParse((string) initValue, out blockNumber))
              blockNumber = -1;
          }
          else
            blockNumber = (int) initValue;
        }
        else
          autoNumber = true;
        if (IsOpnsCreateActionMode())
        {
          object autoNumberValue;
          // In create-action mode, explicitly disabling auto numbering is refused when the PLC's
          // edit attributes do not support the given block class and number. Without auto
          // numbering the block would have no valid number.
          if (!plcInfo.MDD.EditAttributes.IsSupported(blockType, blockNumber) && initData.TryGetValue("PlcLanguages.BlockLogic.Block.AutoNumber", out autoNumberValue) && autoNumberValue is bool && !(bool) autoNumberValue)
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_AutoNumberingDisabledNoBlockNumber", (MultilingualText[]) null);
          // Outside migration, CheckAndFixInitDataForOpenness has already ensured this key exists.
          // Any non-bool value is rejected here instead of being ignored.
          if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.AutoNumber", out initValue))
          {
            if (initValue is bool)
              autoNumber = (bool) initValue;
            else
              throw new BlockLogicException("Autonumber argument must be bool.");
          }
        }
        // Creation needs a nonzero block class, a non-empty name and a defined language. Otherwise
        // codeBlock1 stays null and the method returns null.
        if (blockType != 0 && blockName.Length > 0 && progLangFromInitData != ProgrammingLanguage.UNDEFINED)
        {
          // This collection carries creation options such as retain, import and fail-safe settings
          // to CreateRawCodeblock.
          NameObjectCollection nameObjectCollection = new NameObjectCollection(1);
          bool retainEnabled = false;
          // IsRetainMemResEnabled is forwarded whenever the key is present, and falls back to
          // false if its value is not a bool.
          if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.RetainEnabled", out initValue))
          {
            if (initValue is bool)
              retainEnabled = (bool) initValue;
            nameObjectCollection.Add("IsRetainMemResEnabled", (object) retainEnabled);
          }
          // During import the raw block is created without an empty unit, and any InternalData
          // from the source collection is passed through unchanged.
          if (this.IsImportActive)
          {
            nameObjectCollection.Add("AddEmptyUnit", (object) false);
            if (((IEnumerable<string>) sourceData.AllKeys).Contains<string>("InternalData"))
              nameObjectCollection.Add("InternalData", sourceData["InternalData"]);
          }
          bool isFailSafe = false;
          bool isOutOfDate = false;
          string newName = blockName;
          // Uniqueness is checked on the namespace-qualified name, and only the entity part is
          // kept afterwards. For example, namespace "A" and name "M" are checked as "A.M", and a
          // returned "A.X" leaves uniqueName as "X".
          if (newNamespace.IsNotEmpty())
            newName = newNamespace + "." + blockName;
          string uniqueName = GetUniqueName(programblocksFolder, newName, (ExtendedBlockType) blockType);
          if (newNamespace.IsNotEmpty())
            uniqueName = this.GetEntityNameAndNamespace(uniqueName).name;
          // Fail-safe languages coming from an external application outside migration get the
          // fail-safe type postfix and are flagged for the fail-safe create hook further down.
          if (OpnsUtilities.IsFailSafeLanguage(progLangFromInitData.ToBlockHandlingLanguage()) && !this.EngineeringState.MigrationMode && this.EngineeringState.ExternalApplicationMode)
          {
            nameObjectCollection.Add("TypePostfix", (object) s_FailsafeBlockTypePostfix);
            isFailSafe = true;
          }
          codeBlock1 = CreateRawCodeblock(programblocksFolder, uniqueName, blockType, blockNumber, autoNumber, progLangFromInitData, nameObjectCollection);
          // For a PLCDataType created through an Openness create action, make responsibility for
          // PDiag blocks is assigned right after creation.
          if (OpnsStaticHelper.IsOpennessModeActive(this.WorkingContext) && IsOpnsCreateActionMode() && progLangFromInitData == ProgrammingLanguage.PLCDataType)
            MakeUtilities.SetMakeResponsibleOfPDiagBlocks(codeBlock1, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.PLCDataType);
          if (codeBlock1 != null)
          {
            // A block that lies inside a unit cannot use STL or BRIVOBEX. This is checked after
            // creation because the unit membership is only known from the created core object.
            if (((IBusinessLogicObject) codeBlock1).CoreObject.IsInsideUnit() && (progLangFromInitData == ProgrammingLanguage.STL || progLangFromInitData == ProgrammingLanguage.BRIVOBEX))
              throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedProgrammingLanguageSTL", new MultilingualText[1]
              {
                (MultilingualText) OpnsStaticHelper.GetOpnsLanguageName(progLangFromInitData.ToBlockHandlingLanguage())
              });
            // When the requested name was taken and a different one was chosen, the block is
            // excluded from make. A warning is logged with the unique name, the absolute block
            // name and the requested name.
            if (blockName != uniqueName)
            {
              ((IIECPLObject) codeBlock1).BuildInfo.SetMakeBlock(false);
              this.FeedbackService.DefaultContext.Log("FeedbackBlocklogic", "AmbiguousBlockNames", DisplayStrategy.Default, new MessageCellParameters((ILocationNavigator) null, new object[3]
              {
                uniqueName,
                IecplUtilities.GetAbsoluteName((IIECPLObject) codeBlock1),
                blockName
              }));
            }
            // All property writes below happen while the block's time stamps are locked against
            // changes. The lock is released when the using block ends.
            using (((IIECPLObject) codeBlock1).TimeStamps.LockoutChanges())
            {
              // Migrated blocks have the IEC check attribute turned off.
              if (this.IsMigrationActive)
                ((IBlockBase) codeBlock1).SetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.IecCheck, false);
              // This holds the CodeReferences text, which is applied only after every property has
              // been set.
              string value = (string) null;
              IPropertyContainer service = ((IBusinessLogicObject) codeBlock1).GetService<IPropertyContainer>();
              if (service != null)
              {
                // The namespace is written only when non-empty. The default-init check runs first,
                // so the exception is raised before any namespace is stored.
                if (newNamespace.IsNotEmpty())
                {
                  ThrowNotSupportedExceptionIfCoreObjectIsUnderDefaultInit(((IBusinessLogicObject) codeBlock1).CoreObject);
                  ValidateAndSetNamespace(service, "PlcLanguages.BlockLogic.Block.SplNamespace", newNamespace);
                }
                // Optimization is applied before the generic loop, and its key is not in the skip
                // list, so the loop may handle it again through its property adapter.
                SetOptimization(initData, service);
                foreach (string index in initData.Keys)
                {
                  // These keys were already consumed to create the block: block type, language,
                  // name, number and namespace. They are skipped so they are not written a second
                  // time.
                  if (!(index == "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType") && !(index == "PlcLanguages.BlockLogic.Block.LanguageType") && !(index == typeof (ICoreAttributes).FullName + ".Name") && !(index == typeof (IGeneralBlockSourceData).FullName + ".Number") && !(index == "PlcLanguages.BlockLogic.Block.SplNamespace"))
                  {
                    // The presence of TargetContext always sets the standard target group,
                    // whatever value was supplied.
                    if (index == "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockData.TargetContext")
                    {
                      ((IBlockBase) codeBlock1).TargetContext = TargetContextUtilities.TargetGroupToTargetContext(TargetGroup.STANDARD);
                    }
                    else if (index == "FailSafeLanguage")
                    {
                      // The language is set only when the value names a defined member. The block
                      // is marked fail-safe whenever the FailSafeLanguage key is present.
                      if (Enum.IsDefined(typeof (ProgrammingLanguage), initData[index]))
                        ((IBlockBase) codeBlock1).Language = (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage) Enum.Parse(typeof (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage), (string) initData[index]);
                      isFailSafe = true;
                    }
                    else if (index == "LoadableBinary")
                      Scripting_CreateLoadableBinary(codeBlock1, (string) initData[index]);
                    else if (index.Equals("CodeReferences", StringComparison.InvariantCulture))
                      value = initData[index] as string;
                    else if (index == "CompileStatus")
                    {
                      // Only the case-insensitive text "OutOfDate" marks the block as needing a
                      // make after creation.
                      isOutOfDate = ((string) initData[index]).Equals("OutOfDate", StringComparison.InvariantCultureIgnoreCase);
                    }
                    else
                    {
                      // Any other key is treated as a property name on the block's property
                      // container.
                      IPropertyAdapter propertyAdapter = service[index];
                      // For external applications outside migration, the header version is written
                      // through its "AsVersion" adapter instead of the plain one.
                      if (this.EngineeringState.ExternalApplicationMode && !this.EngineeringState.MigrationMode && index == "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion")
                        propertyAdapter = service[index + "AsVersion"];
                      // Keys without a matching adapter are skipped silently. The one exception is
                      // MultiinstanceCapability, which is retried under its fully qualified
                      // expando property name.
                      if (propertyAdapter == null)
                      {
                        if (index != "MultiinstanceCapability")
                          continue;
                        propertyAdapter = service["PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability"];
                        if (propertyAdapter == null)
                          continue;
                      }
                      // Null values are never written, so they leave the property at its default.
                      object propertyValue = initData[index];
                      if (propertyValue != null)
                      {
                        // String values for non-string properties are converted with the adapter's
                        // TypeConverter when it can convert from string. Otherwise the raw string
                        // is passed on as is.
                        if (propertyValue is string && propertyAdapter.PropertyType != typeof (string))
                        {
                          TypeConverter typeConverter = propertyAdapter.TypeConverter;
                          if (typeConverter != null && typeConverter.CanConvertFrom(propertyValue.GetType()))
                            propertyValue = typeConverter.ConvertFromString((string) propertyValue);
                        }
                        // This second null test covers a converter that returns null for the given
                        // text.
                        if (propertyValue != null)
                        {
                          // CreationTime goes straight to the core attributes. That skips the
                          // read-only check applied to every other property and requires the value
                          // to be a DateTime.
                          if (index == typeof (ICoreAttributes).FullName + ".CreationTime")
                          {
                            ((IBusinessLogicObject) codeBlock1).CoreObject.GetCoreAttributes().CreationTime = (DateTime) propertyValue;
                          }
                          else
                          {
                            // Assigning through the adapter runs only after the Openness read-only
                            // check has passed for that property.
                            CheckReadOnlyAttributeOpns(propertyAdapter);
                            propertyAdapter.PropertyValue = propertyValue;
                          }
                        }
                      }
                    }
                  }
                }
              }
              // Code references are generated after the property loop, so they see the block's
              // final settings.
              if (!string.IsNullOrEmpty(value))
                GenerateCodeReferences(codeBlock1, value);
              // The fail-safe hook runs when either the fail-safe language path or a
              // FailSafeLanguage key flagged the block.
              if (isFailSafe)
                InternalUtilities.ExecuteCreateHook((IBlockBase) codeBlock1, HookingContext.FailSafe);
              // When the engineering mode is active, GRAPH blocks and PLC data types each get
              // their own Openness create hook. Other languages get no hook here.
              if (this.m_EngineeringState.ModeActive)
              {
                if (OpnsStaticHelper2.IsGraph(((IBlockBase) codeBlock1).Language))
                  InternalUtilities.ExecuteCreateHook((IBlockBase) codeBlock1, HookingContext.OpennessFileLcRelevantAction);
                else if (((IBlockBase) codeBlock1).Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.PLCDataType)
                  InternalUtilities.ExecuteCreateHook((IBlockBase) codeBlock1, HookingContext.OpennessCreateActivity);
              }
              // This status is applied last, inside the time stamp lock, so none of the earlier
              // property writes reset it.
              if (isOutOfDate)
                ((IIECPLObject) codeBlock1).CurrentChangeState = ChangeState.MakeNeeded;
            }
          }
        }
      }
      // An BRIVOBEX block imported by an external application opens with a non-textual interface view.
      if (codeBlock1 != null && this.EngineeringState.ExternalApplicationMode && !this.EngineeringState.MigrationMode && ((IBlockBase) codeBlock1).Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX && this.EngineeringState.ImportMode)
        ((IExpandoAttributeAccess) codeBlock1).SetExpandoBlockAttribute("IsCurrentInterfaceViewTextual", (object) false);
      // The business logic block is unwrapped to its core object for the caller.
      return codeBlock1 == null ? (ICoreObject) null : ((IBusinessLogicObject) codeBlock1).CoreObject;
    }

    /// <summary>
    /// The parent must be exactly the folder type, not a derived type. Its subtype must begin with
    /// "ProgramBlocksFolder" under ordinal comparison, or equal "ProgramResourcesFolder" outside
    /// migration. Because &amp;&amp; binds tighter than ||, the migration test applies only to the
    /// resources folder.
    /// </summary>
    private bool IsProgramBlocksFolder(ICoreObject parent)
    {
      if (!parent.IsExactTypeOf(FolderData.TypeId))
        return false;
      string coreSubtype = parent.GetCoreSubtype();
      return coreSubtype.StartsWith("ProgramBlocksFolder", StringComparison.Ordinal) || coreSubtype == "ProgramResourcesFolder" && !this.EngineeringState.MigrationMode;
    }

    /// <summary>
    /// This wraps the out-parameter helper into a tuple. The caller uses only the name part, to
    /// strip the namespace from a qualified name.
    /// </summary>
    private (string name, string nameSpace) GetEntityNameAndNamespace(
      string fullyQualifiedName)
    {
      string name;
      string nameSpace;
      NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(fullyQualifiedName, out name, out nameSpace);
      return (name, nameSpace);
    }

    /// <summary>
    /// The block namespace key wins over the PLC data type key. Values are trimmed, a null value
    /// becomes an empty string through Convert.ToString, and an empty result means no namespace.
    /// </summary>
    private string GetNamespace(Dictionary<string, object> dictionary)
    {
      object namespaceValue;
      if (dictionary.TryGetValue("PlcLanguages.BlockLogic.Block.SplNamespace", out namespaceValue))
        return Convert.ToString(namespaceValue).Trim();
      if (dictionary.TryGetValue("PlcLanguages.BlockLogic.PLCDatatype.SplNamespace", out namespaceValue))
        return Convert.ToString(namespaceValue).Trim();
      return string.Empty;
    }

    /// <summary>
    /// This validates memory reserve settings and throws a UserException naming the block and the
    /// offending attribute.
    /// </summary>
    private static void ThrowOnInvalidExtensionMemory(
      IIECPLObject block,
      bool retainEnabled,
      uint retainMemorySize,
      uint volatileMemorySize)
    {
      // A nonzero retain reserve is refused when retain memory is disabled. A zero reserve is
      // accepted either way.
      if (!retainEnabled && retainMemorySize > 0U)
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MemoryReserveDisabled", new MultilingualText[3]
        {
          (MultilingualText) block.Name,
          (MultilingualText) "RetainMemoryReserve",
          (MultilingualText) "IsRetainMemResEnabled"
        });
      // Both reserves must lie between 0 and 2097152 inclusive. For example, 2097152 passes and
      // 2097153 throws, with the bounds included in the message.
      if (retainMemorySize > 2097152U)
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_ValueOutOfRangeInXml", new MultilingualText[5]
        {
          (MultilingualText) block.Name,
          (MultilingualText) "RetainMemoryReserve",
          (MultilingualText) retainMemorySize.ToString(),
          (MultilingualText) 0.ToString(),
          (MultilingualText) 2097152.ToString()
        });
      if (volatileMemorySize > 2097152U)
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_ValueOutOfRangeInXml", new MultilingualText[5]
        {
          (MultilingualText) block.Name,
          (MultilingualText) "MemoryReserve",
          (MultilingualText) volatileMemorySize.ToString(),
          (MultilingualText) 0.ToString(),
          (MultilingualText) 2097152.ToString()
        });
    }

    /// <summary>
    /// Returns the first OB interface type whose typename equals the given internal name using
    /// ordinal string equality, or null when none matches.
    /// </summary>
    private static OBInterfaceType? FindOBInterfaceType(
      IOBType obType,
      string obifTypeInternalName)
    {
      OBInterfaceType? obInterfaceType = new OBInterfaceType?();
      foreach (OBInterfaceType obInterfaceType1 in (IEnumerable<OBInterfaceType>) obType.OBInterfaceTypes)
      {
        if (obInterfaceType1.typename == obifTypeInternalName)
        {
          obInterfaceType = new OBInterfaceType?(obInterfaceType1);
          break;
        }
      }
      return obInterfaceType;
    }

    /// <summary>
    /// Normalizes and validates the initializer for Openness and does nothing in migration mode. It
    /// may add entries to initData, which the caller then reads.
    /// </summary>
    private void CheckAndFixInitDataForOpenness(
      Dictionary<string, object> initData,
      string blockTypeName,
      BlockClass blockType)
    {
      if (this.EngineeringState.MigrationMode)
        return;
      object initValue;
      // A create action may supply AutoNumber under the source data key, and it is copied to the
      // block logic key. Dictionary.Add throws if that key is already present.
      if (IsOpnsCreateActionMode() && initData.TryGetValue(typeof (IGeneralBlockSourceData).FullName + ".AutoNumber", out initValue))
        initData.Add("PlcLanguages.BlockLogic.Block.AutoNumber", initValue);
      // Without any AutoNumber entry, auto numbering defaults to true. So the caller's later bool
      // check normally finds a value.
      if (!initData.TryGetValue("PlcLanguages.BlockLogic.Block.AutoNumber", out initValue))
        initData.Add("PlcLanguages.BlockLogic.Block.AutoNumber", (object) true);
      string result;
      // A secondary type is allowed only on user-class code blocks. For any other class, only an
      // empty value or "---" is accepted.
      if (blockTypeName == CodeBlockData.FullName && blockType != BlockClass.USER && initData.TryGetValue("PlcLanguages.BlockLogic.Block.SecondaryType", out initValue))
      {
        string str = initValue.ToString();
        if (!string.IsNullOrEmpty(str) && !initValue.ToString().Equals("---"))
          throw new UserException("FeedbackOpenness", "Openness_Feedback_InvalidSecondaryType_Using", new List<MultilingualText>()
          {
            (MultilingualText) str
          }.ToArray());
      }
      // The block name is captured only for error messages, and stays empty when the Name key is
      // missing.
      result = string.Empty;
      if (initData.TryGetValue(typeof (ICoreAttributes).FullName + ".Name", out initValue))
        result = initValue.ToString();
      // The checks below run only when implicit register passing is requested. The value must
      // parse as a bool; "True" and "false" are fine, but "1" throws.
      if (!initData.TryGetValue("PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing", out initValue))
        return;
      bool result1;
      if (!bool.TryParse(initValue.ToString(), out result1))
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportOfObjectFailed", new MultilingualText[1]
        {
          (MultilingualText) result
        });
      if (!result1)
        return;
      // Implicit register passing requires an optimized block and empty Input, Output and InOut
      // interface sections. Each check runs only when its key is present.
      if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.Optimization", out initValue))
        this.CheckBlockIsOptimized(initValue, result);
      if (!initData.TryGetValue("PlcLanguages.BlockLogic.Block.EomXmlInterface", out initValue))
        return;
      this.CheckInterfaceXmlAreEmpty(initValue, result);
    }

    /// <summary>
    /// An unparseable optimization value throws the wrong-optimization message with the raw text. A
    /// parsed Unoptimized value throws the import failure. Any other parsed value passes.
    /// </summary>
    private void CheckBlockIsOptimized(object initValue, string blockName)
    {
      Optimization result;
      if (Enum.TryParse<Optimization>(initValue.ToString(), out result))
      {
        if (result != Optimization.Unoptimized)
          return;
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportOfObjectFailed", new MultilingualText[1]
        {
          (MultilingualText) blockName
        });
      }
      throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongOptimization", new MultilingualText[1]
      {
        (MultilingualText) initValue.ToString()
      });
    }

    /// <summary>
    /// The text is parsed as an XML document, and malformed XML throws from XDocument.Parse. Any
    /// child element under a Section named Input, Output or InOut in the Openness interface
    /// namespace counts as non-empty.
    /// </summary>
    private void CheckInterfaceXmlAreEmpty(object initValue, string blockName)
    {
      string s = initValue.ToString();
      IList<string> namesOfRelevantSections = (IList<string>) new List<string>()
      {
        "Input",
        "Output",
        "InOut"
      };
      // Sections without a Name attribute are treated as irrelevant and are never inspected.
      Func<XElement, bool> relevantSectionPredicate = (Func<XElement, bool>) (xElement =>
      {
        bool isRelevantSection = false;
        XAttribute xattribute = xElement.Attribute((XName) "Name");
        if (xattribute != null && namesOfRelevantSections.Contains<string>(xattribute.Value))
          isRelevantSection = true;
        return isRelevantSection;
      });
      XNamespace xnamespace = (XNamespace) "http://www.siemens.com/automation/Openness/SW/Interface/v1";
      // Sections in other namespaces or with other names, such as Static, may hold members without
      // failing this check.
      if (XDocument.Parse(s).Descendants(xnamespace + "Section").Where<XElement>((Func<XElement, bool>) (sectionXElement => relevantSectionPredicate(sectionXElement))).Elements<XElement>().Any<XElement>())
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportOfObjectFailed", new MultilingualText[1]
        {
          (MultilingualText) blockName
        });
    }

    /// <summary>
    /// When an imported organization block name clashes, this either refuses the import or deletes
    /// the existing block, depending on the import options. It does nothing in migration or when
    /// the name is unique under strict type checking.
    /// </summary>
    private void HandleOpennessImportOptions(string newName, VELVOTROInfo plc)
    {
      if (this.EngineeringState.MigrationMode || IsNameUnique(plc.ControllerTarget, newName, (ExtendedBlockType) BlockClass.ORG_BLOCK, TRefBehaviour.CheckTypesStrictly))
        return;
      // Without an override option, a clash always throws, and the message embeds the localized
      // "already exists" text.
      if (IsImportOptionsDoesnotHaveOverride(this.ImportState))
      {
        string feedbackString = BlockLogicResource.GetFeedbackString("BL_OBJECT_ALREADY_EXIST");
        throw new UserException("FeedbackOpenness", "Openness_Feedback_InvalidNameWithInnerMessage", new MultilingualText[2]
        {
          (MultilingualText) newName,
          (MultilingualText) feedbackString
        });
      }
      // The lookup passes no unit, and a block that cannot be found leaves nothing to remove.
      IIECPLObject blockByName = plc.Lookup.FindBlockByName((ISwUnit) null, newName, BlockClass.ORG_BLOCK);
      if (blockByName == null)
        return;
      // A block in a non-default unit is left in place. Only a block with no unit or in the
      // default unit is deleted.
      ISwUnit unit = blockByName.UnitCodeElement?.Unit;
      if (unit != null && !((IUnit) unit).IsDefaultUnit)
        return;
      // Deletion goes through the command processor's common delete command in the current working
      // context. Any return code other than OK turns into an import failure for the new name.
      ICommand command = this.CommandProcessor.CreateCommand(s_CommonDeleteCommandId);
      command.CommandObjects = (IList) new ICoreObject[1]
      {
        ((IBusinessLogicObject) blockByName).CoreObject
      };
      command.WorkingContext = this.WorkingContext;
      if (this.CommandProcessor.Execute(command).CommandResult.ReturnCode != CommandReturnCodes.OK)
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportOfObjectFailed", new MultilingualText[1]
        {
          (MultilingualText) newName
        });
    }
  }
}
