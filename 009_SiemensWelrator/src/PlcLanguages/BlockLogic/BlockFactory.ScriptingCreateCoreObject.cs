/*
 * Holds the scripting-side creation and validation logic of a partial block factory that also acts
 * as a command target. ScriptingCreateCoreObject takes a parent object and a named argument
 * collection and makes sure a program information object exists. It then validates the requested
 * name, creates the object through the creator that matches the "Type" argument, and runs the
 * migration post steps, name checks and invalidation in that order. ValidateAndSetAttribute and
 * ValidateAndSetNamespace turn validation failures into user-facing feedback exceptions. The
 * ICommandTarget members decide which create and delete commands this factory handles and enables.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Openness.ObjectModel;

using Siemens.Welrator.Lang.Blocks.DOL.Openness;
using Siemens.Welrator.Lang.Blocks.Internal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.UiSupportIF;

using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Properties;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interrupts;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExtendedTime;
using Siemens.Welrator.PlcLanguages.BlockLogic.Project;
using Siemens.Welrator.PlcLanguages.BlockLogic.SystemBlocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.EomImportExport;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExosImportExport;
using Siemens.Welrator.PlcLanguages.BlockLogic.ProgDrvTransfer;

using Siemens.Welrator.PlcLanguages.Diagnostics;
using Siemens.Welrator.PlcLanguages.PDiag.BlocksEquivalence;

using Siemens.Welrator.PlcLanguages.Block.Compiler.TIA;
using Siemens.Welrator.PlcLanguages.Build.TIA.Templates;
using Siemens.Welrator.PlcLanguages.PLCProgram;
using Siemens.Welrator.PlcLanguages.PLCProgram.General;
using Siemens.Welrator.PlcLanguages.PLCObject.Platform;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.XmlExtensions;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Siemens.Welrator.PlcLanguages.Toolbox.Settings;
using Siemens.Welrator.PlcLanguages.UMAC;
using Siemens.Welrator.PlcLanguages.SaxProp;
using Siemens.Welrator.PlcLanguages.DSV.SaxProp;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.PDiag;
using Siemens.Welrator.Gamma;
using Siemens.Welrator.Gamma.Services;
using Siemens.Welrator.Gamma.DataTransfer;
using Siemens.Welrator.Gamma.VersionControl;
using Siemens.Welrator.Lang.PLCObject.Interfaces;
using Siemens.Welrator.Lang.Tools.IO.PLCObject;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Common factory for all blocks that wraps code interface and behavior to a central place (CompileUnitService provides more flexibility)
    /// </summary>
    internal partial class BlockFactory :
        IDlc,
        IObjectChangedHook,
        ICoreHook,
        IDeletingHook,
        IDeleteHook,
        ICommandTarget,
        IBusinessLogicObjectFactory,
        IBlockServiceInternal,
        IBlockService,
        IBlockFactoryLegacy,
        ICopyHook,
        ICanCopyHook,
        ICanMoveHook,
        IMoveHook,
        ICheckRepairHook,
        IBlockLookupLegacy,
        IBlockEventsLegacy,
        IIecplObjectReleaseState
    {
        /// <summary>
        /// Central attribute setter for all logic blocks.
        /// 
        /// The main purpose is to show appropriate error messages which are different to those in case of 
        /// background validation via UMAC. Additionally there are cases the validation message is not
        /// specific and the correct message can be retrieved from our block logic implementation here.
        /// 
        /// We have to throw exceptions in case of errors to have a similar behavior as in the comfort API.
        /// </summary>
        private static CommandResult ValidateAndSetAttribute(string attributeName, object value, IPropertyContainerExtender propertyContainer)
        {
            // Starts with the default return code, so an attribute that does not implement
            // IPropertyValidateValue is left unchanged and the caller gets this default result
            // rather than Success or Error.
            CommandResult result = new CommandResult(default(CommandReturnCodes));
            
            try
            {
                // The indexer is the only lookup, and any RecoverableException it raises ends up
                // in the returned result through the catch below.
                var attribute = propertyContainer[attributeName];
                var validateAdapter = attribute as IPropertyValidateValue;

                if (validateAdapter != null)
                {
                    MultilingualText[] messageparameter;
                    //get IEPCL object and SwTarget                    
                    var coreObject = attribute.PropertyOwner as Automation.ObjectFrame.ICoreObject;

                    // The target is resolved up front because both the cyclic conversions and the
                    // optimization rule below branch on its PLC scope.
                    var swTarget = GetSwTarget(coreObject);

                    var localErrorInfo = new LocalErrorInfo();

                    // A value that fails validation is not thrown. It comes back as an Error
                    // result carrying a detailed UserException built from the property name, the
                    // rejected value and the validator's own error description.
                    if(!validateAdapter.ValidateValue(value, null, null, localErrorInfo))
                    {
                        string parameter = string.Empty;

                        var commandResult = new CommandResult(CommandReturnCodes.Error);

                        // Both namespace attributes are reported as "Namespace" in the message.
                        // Every other attribute is reported by its IAttribute name.
                        if (attributeName == "PlcLanguages.BlockLogic.Block.SplNamespace" || attributeName == "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace")
                        {
                            parameter = "Namespace";
                        }
                        else
                        {
                            parameter = (attribute as IAttribute).Name;
                        }

                        messageparameter = new List<MultilingualText>
                        {
                            parameter,
                            value.ToString(),
                            localErrorInfo.ErrorDescription
                        }.ToArray();

                        commandResult.Exception = new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value_Detailed_Exception", messageparameter);
                        return commandResult;
                    }

                    // The cyclic interrupt adapter is used only by the two cyclic cases below,
                    // where it converts the raw value into the value that is actually stored.
                    var adapter = attribute as PropertyAdapterCyclicInterrupt;
                    switch (attributeName)
                    {
                        case "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns":
                            decimal cvalue;
                            // The value must parse as a non-negative decimal. For example, "-1" or
                            // "abc" is rejected with CyclicTime as the parameter name, while "100"
                            // goes on to the conversion.
                            if (decimal.TryParse(value.ToString(), out cvalue) && cvalue >= 0)
                            {
                                try
                                {
                                    // A Plus-scope target gets the parsed decimal, and any other
                                    // scope gets the original value object. Any exception from
                                    // either conversion is reported as an invalid CyclicTime
                                    // value.
                                    value = swTarget.PlcScope == PlcScope.Plus ? adapter.GetCyclicTimeSetValue(cvalue) : adapter.GetCyclicTimeSetValue(value);
                                }
                                catch
                                {
                                    messageparameter = new List<MultilingualText>
                                {
                                    "CyclicTime",
                                    value.ToString()
                                }.ToArray();
                                    throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", messageparameter);
                                }
                            }
                            else
                            {
                                messageparameter = new List<MultilingualText>
                             {
                                 "CyclicTime",
                                 value.ToString()
                             }.ToArray();
                                throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", messageparameter);
                            }
                            break;
                        case "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns":
                            decimal phvalue;
                            // This follows the same non-negative decimal rule as the cyclic time,
                            // but the phase offset conversion is used and errors name PhaseOffset.
                            if (decimal.TryParse(value.ToString(), out phvalue) && phvalue >= 0)
                            {
                                try
                                {
                                    // Again the decimal form goes only to Plus-scope targets. A
                                    // conversion failure of any kind becomes an invalid
                                    // PhaseOffset feedback exception.
                                    value = swTarget.PlcScope == PlcScope.Plus ? adapter.GetPhaseOffsetSetValue(phvalue) : adapter.GetPhaseOffsetSetValue(value);
                                }
                                catch
                                {
                                    messageparameter = new List<MultilingualText>
                                    {
                                        "PhaseOffset",
                                        value.ToString()
                                    }.ToArray();
                                    throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", messageparameter);
                                }
                            }
                            else
                            {
                                messageparameter = new List<MultilingualText>
                                    {
                                        "PhaseOffset",
                                        value.ToString()
                                    }.ToArray();
                                throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", messageparameter);
                            }
                            break;
                        case "PlcLanguages.BlockLogic.Block.Optimization":
                            // Because && binds tighter than ||, this reads as (Plus PLC and OB and
                            // (Plus or Ultra scope or only symbolic access declared)) or
                            // technological data block. An OB on a Plus PLC whose scope is neither
                            // Plus nor Ultra stays writable unless only symbolic access is
                            // declared, and every technological data block is read-only regardless
                            // of target.
                            if (swTarget.IsPlusPLC && coreObject.GetBlockType() == BlockClass.OB && (swTarget.PlcScope == PlcScope.Plus || swTarget.PlcScope == PlcScope.Ultra || IsOnlySymbolicAccessDeclared(coreObject)) || coreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
                            {
                                throw new UserException("FeedbackOpenness", "Opns_Fbk_ReadOnlyAttribute", new MultilingualText[] { attribute.PropertyName });
                            }
                            break;
                        default:
                            break;
                    }

                    // The value is written without creating an undoable command, after the cyclic
                    // or phase conversions may have replaced it.
                    attribute.SetValueWithoutCommand(value);

                    result = new CommandResult(CommandReturnCodes.Success);
                }
            }
            catch (RecoverableException ex)
            {
                result = new CommandResult(CommandReturnCodes.Error);
                result.Exception = ex;
            }

            return result;
        }

        /// <summary>
        /// Moves one entry from the plain property map into the ordered dependent map, so later
        /// code sees dependents in the order they were moved. An absent key does nothing, and
        /// OrderedDictionary.Add throws if the key was already moved.
        /// </summary>
        private static void AddToDependentPropertiesAndRemoveFromProperties(OrderedDictionary dependentProperties, IDictionary<string, object> properties, string propertyName)
        {
            object value;
            if (properties.TryGetValue(propertyName, out value))
            {
                properties.Remove(propertyName);
                dependentProperties.Add(propertyName, value);
            }
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // The same provider text is used for the simple description, the detailed description
            // and the tooltip.
            simpleDescription = detailedDescription = tooltipText = m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Only the common create command on a folder, code block or data block can be
            // deferred. Every other command, including delete, is reported as not undoable.
            if (command.CommandID == s_CommonCreateCommandId &&
                IsFolderOrBlockType(GetCommandObject(command)))
            {
                return TargetUndoBehavior.Deferable;
            }
            else
            {
                return TargetUndoBehavior.NotUndoable;
            }
        }

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Uses the same condition as GetUndoBehavior, so this target claims exactly the create
            // commands it can also defer.
            if (command.CommandID == s_CommonCreateCommandId &&
                IsFolderOrBlockType(GetCommandObject(command)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            ICoreObject selectedCoreObject;
            switch (command.CommandID)
            {
                // Create is enabled for folders, code blocks and data blocks.
                case s_CommonCreateCommandId:
                    {
                        selectedCoreObject = GetCommandObject(command);

                        updateUI.Enabled = IsFolderOrBlockType(selectedCoreObject);

                        return true;
                    }
                // Delete uses a different set from create: PLC data types, code blocks and data
                // blocks are enabled, but folders are not.
                case s_CommonDeleteCommandId:
                    {
                        selectedCoreObject = GetCommandObject(command);

                        var objectTypeInfo = selectedCoreObject.GetObjectType();
                        updateUI.Enabled = objectTypeInfo.IsTypeOf(UserTypeData.FullName) ||
                                   objectTypeInfo.IsTypeOf(CodeBlockData.FullName) ||
                                   objectTypeInfo.IsTypeOf(DataBlockData.FullName);
                        return true;
                    }
                // Any other command is disabled, and false tells the caller this target did not
                // handle it.
                default:
                    updateUI.Enabled = false;
                    return false;
            }
        }

        /// <summary>
        /// Folders, code blocks and data blocks are accepted, checked through IsTypeOf on the
        /// object's type info.
        /// </summary>
        private static bool IsFolderOrBlockType(ICoreObject selectedCoreObject)
        {
            var objectTypeInfo = selectedCoreObject.GetObjectType();
            return objectTypeInfo.IsTypeOf(FolderData.FullName)
                    || objectTypeInfo.IsTypeOf(CodeBlockData.FullName)
                    || objectTypeInfo.IsTypeOf(DataBlockData.FullName);
        }

        /// <summary>
        /// Creates a real instance under the parent and marks it with the "DoDeleteObject" expando
        /// attribute set to true, which separates it from a normally created object.
        /// </summary>
        private static ICoreObject CreateErroneousObject(ICoreObject parent, IObjectTypeInfo typeInfo)
        {
            var result = parent.Context.CreateInstance(typeInfo, parent, null);
            result.SetExpandoAttribute("DoDeleteObject", true);

            return result;
        }

        /// <summary>
        /// Works out the block class from the "Initializer" dictionary. An explicit block type
        /// entry is used first. The presence of a secondary type means OB. Otherwise the "Subtype"
        /// argument is tried. Without an initializer the result stays Unknown.
        /// </summary>
        private static BlockClass GetBlockType(NameObjectCollection arguments)
        {
            BlockClass result = BlockClass.Unknown;

            var initData = arguments["Initializer"] as Dictionary<string, object>;
            if (initData != null)
            {
                object blockType;
                if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType", out blockType))
                {
                    // String block types are accepted either as an enum name or as a numeric
                    // string. For example, "OB" parses by name, while "5" passes int.TryParse and
                    // Enum.Parse yields the value 5 even if no member has that value. Any other
                    // unknown text leaves Unknown.
                    if (blockType is string)
                    {
                        if (Enum.IsDefined(typeof(BlockClass), blockType))
                        {
                            result = (BlockClass)Enum.Parse(typeof(BlockClass), (string)blockType);
                        }
                        else
                        {
                            int val;
                            if (int.TryParse((string)blockType, out val))
                            {
                                result = (BlockClass)Enum.Parse(typeof(BlockClass), (string)blockType);
                            }
                        }

                    }
                    else
                    {
                        // A non-string value is unboxed straight to BlockClass, so it must be
                        // boxed as that enum or its underlying type.
                        result = (BlockClass)blockType;
                    }
                }
                else if (initData.ContainsKey("PlcLanguages.BlockLogic.Block.SecondaryType"))
                {
                    // A secondary type entry only exists for organization blocks here, so its
                    // presence alone selects OB.
                    result = BlockClass.OB;
                }
                else
                {
                    if (Enum.IsDefined(typeof(BlockClass), (string)arguments["Subtype"]))
                    {
                        result = (BlockClass)Enum.Parse(typeof(BlockClass), (string)arguments["Subtype"]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns its own result but also mirrors the return code and value into the passed
        /// commandResult on the normal paths. The catch blocks update only the returned result.
        /// </summary>
        private CommandResult ScriptingCreateCoreObject(ICoreObject selectedCoreObject, NameObjectCollection arguments, CommandResult commandResult)
        {
            CommandResult result;

            // For objects under a target, the code block folder must hold a program information
            // object. One is created if the folder has none. This runs outside the try, so a
            // failure here is not turned into an Error result.
            if ((selectedCoreObject.GetTarget() != null))
            {
                ICoreObject programInformationFolder = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFolderService>(WorkingContext).GetAppropriateFolder(selectedCoreObject.GetTarget(), CodeBlockData.FullName, false, true);
                using (var programInformationObjects = programInformationFolder.GetLinkedObjects(ProgramInformationSourceData.InRelations.FolderData2ProgramInformationSourceData,
                     Automation.ObjectFrame.GetLinkedObjectsFlags.DisableIndirectLinkEvaluation))
                {
                    if ((programInformationObjects == null) || programInformationObjects.Count == 0)
                    {
                        if (ProgramInformationSourceData.CreateInstance(programInformationFolder.Context, programInformationFolder) == null)
                        {
                            throw new BlockLogicException("Couldn't create program information object");
                        }
                    }
                }
            }

            result = new CommandResult(CommandReturnCodes.Success);

            try
            {
                // Offline checking applies only when an external application drives the
                // engineering state and no migration is running.
                if ((EngineeringState.MigrationMode == false) && (EngineeringState.ExternalApplicationMode == true))
                {
                    OpnsStaticHelper.CheckOfflineAndThrowException(selectedCoreObject);
                }

                string namePropertyValue = null;

                if (EngineeringState.MigrationMode == false)
                {
                    if (IsCoreObjectTypeRelevantForNameValidating((string)arguments["Type"]))
                    {
                        var initData = arguments["Initializer"] as Dictionary<string, object>;

                        if (initData != null)
                        {
                            // The name is read with the dictionary indexer, so an initializer
                            // without the name key throws KeyNotFoundException rather than
                            // reaching the null check below.
                            namePropertyValue = (string)initData[typeof(ICoreAttributes).FullName + ".Name"];

                            GetNamespace(initData);

                            if (namePropertyValue == null)
                            {
                                throw new UserException("FeedbackOpenness",
                                                        "Openness_Feedback_BlockCannotBeNull",
                                                        new MultilingualText[] { "null" });
                            }

                            // name must not be empty or too long
                            if (namePropertyValue.IsEmpty() || namePropertyValue.Length > 125)
                            {
                                throw new UserException("FeedbackOpenness",
                                                        "Openness_Feedback_InvalidName",
                                                        namePropertyValue);
                            }
                        }
                    }

                    // Callers may not pass InternalData themselves. It is only added below, built
                    // from the interface XML, when the system export/import executable is running.
                    if (arguments.AllKeys.Contains("InternalData"))
                    {
                        throw new BlockLogicException("InternalData is not a valid argument.");
                    }

                    if (OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext))
                    {
                        arguments.Add("InternalData", GetInternalDataFromInterface(arguments["Initializer"] as Dictionary<string, object>));
                    }
                }

                bool isCreatingBlockLikeObject = false;

                // Each type branch below reports a null from its creator as Error in both results.
                // A "Type" that matches no branch leaves Success with no return value.
                if ((string)arguments["Type"] == CodeBlockData.FullName)
                {
                    if (EngineeringState.MigrationMode == false)
                    {
                        OpnsStaticHelper.CheckStep7License(selectedCoreObject);
                    }
                    isCreatingBlockLikeObject = true;

                    // OBs get their own creator only outside migration. During migration an OB is
                    // created through the generic code block path.
                    if (GetBlockType(arguments) == BlockClass.OB &&
                        EngineeringState.MigrationMode == false)
                    {
                        Automation.Basics.Browsing.IBrowsable browsable = Scripting_CreateOrganizationBlock(selectedCoreObject, arguments);
                        if (browsable == null)
                        {
                            commandResult.ReturnCode = result.ReturnCode = CommandReturnCodes.Error;
                        }
                        else
                        {
                            commandResult.ReturnValue = result.ReturnValue = browsable;
                        }
                    }
                    else
                    {
                        ICoreObject coreObject = this.Scripting_CreateCodeBlock(selectedCoreObject, arguments);
                        if (coreObject == null)
                        {
                            commandResult.ReturnCode = result.ReturnCode = CommandReturnCodes.Error;
                        }
                        else
                        {
                            // Registration with the ident manager happens only for external
                            // application use outside migration, the same gate used for the other
                            // block-like types.
                            if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode == true)
                            {
                                var iecObject = coreObject.GetIECPLObject();
                                IdentManagerRegister(iecObject);
                            }

                            ////When we create the blocks using the command, the command will handle the post and final steps of blockmigration.
                            //// But in this case, when we create the code block from directly from core object with the inputs the PostStep are done as part of block creation.
                            BlockMigrationPostStepAndFinalizer(coreObject, arguments);

                            commandResult.ReturnValue = result.ReturnValue = coreObject;
                        }
                    }
                }
                else if ((string)arguments["Type"] == DataBlockData.FullName)
                {
                    if (EngineeringState.MigrationMode == false)
                    {
                        OpnsStaticHelper.CheckStep7License(selectedCoreObject);
                    }

                    isCreatingBlockLikeObject = true;

                    ICoreObject coreObject = this.Scripting_CreateDataBlock(selectedCoreObject, arguments);
                    if (coreObject == null)
                    {
                        commandResult.ReturnCode = result.ReturnCode = CommandReturnCodes.Error;
                    }
                    else
                    {
                        // The data block is cast to IBlock once, because both registration and the
                        // migration steps below need it.
                        var iecObject = (IBlock)coreObject.GetIECPLObject();
                        if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode == true)
                        {
                            IdentManagerRegister(iecObject);
                        }

                        // Data blocks run the post step and collect their finalize handler as two
                        // separate calls. Code blocks have both done by
                        // BlockMigrationPostStepAndFinalizer.
                        CallBlockMigrationPostStep(arguments, iecObject);
                        CollectMigrationFinalizeHandler(arguments, iecObject);

                        commandResult.ReturnValue = result.ReturnValue = coreObject;
                    }
                }
                else if ((string)arguments["Type"] == typeof(CompileUnitData).FullName)
                {
                    ICompileUnit compileUnit = this.Scripting_CreateCompileUnit(selectedCoreObject, arguments);
                    if (compileUnit == null)
                    {
                        commandResult.ReturnCode = result.ReturnCode = CommandReturnCodes.Error;
                    }
                    else
                    {
                        CallCompileUnitMigrationPostStep(arguments, compileUnit);

                        commandResult.ReturnValue = result.ReturnValue = compileUnit;
                    }
                }
                else if ((string)arguments["Type"] == typeof(UserTypeData).FullName)
                {
                    // PLC data types count as block-like for the expando update at the end, but
                    // unlike code and data blocks they need no Step7 license check and no
                    // migration post step.
                    isCreatingBlockLikeObject = true;

                    ICoreObject coreObject = this.Scripting_CreatePLCDatatype(selectedCoreObject, arguments);
                    if (coreObject == null)
                    {
                        commandResult.ReturnCode = result.ReturnCode = CommandReturnCodes.Error;
                    }
                    else
                    {
                        if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode == true)
                        {
                            var iecObject = coreObject.GetIECPLObject();
                            IdentManagerRegister(iecObject);
                        }

                        commandResult.ReturnValue = result.ReturnValue = coreObject;
                    }
                }
                else if ((string)arguments["Type"] == ExternalSourceData.FullName)
                {
                    // External sources are neither block-like nor name-validated here, and get no
                    // post step.
                    Automation.Basics.Browsing.IBrowsable browsable = Scripting_CreateExternalSource(selectedCoreObject, arguments);
                    if (browsable == null)
                    {
                        commandResult.ReturnCode = result.ReturnCode = CommandReturnCodes.Error;
                    }
                    else
                    {
                        commandResult.ReturnValue = result.ReturnValue = browsable;
                    }
                }
                else if ((string)arguments["Type"] == TechnologicalDataBlockData.FullName)
                {
                    // Technological data blocks are not marked block-like and skip license and
                    // name checks, but they run the same migration steps as data blocks.
                    ICoreObject coreObject = this.Scripting_CreateTechnologicalDatablockData(selectedCoreObject, arguments);
                    if (coreObject == null)
                    {
                        commandResult.ReturnCode = result.ReturnCode = CommandReturnCodes.Error;
                    }
                    else
                    {
                        IBlock iec = (IBlock)coreObject.GetIECPLObject();
                        CallBlockMigrationPostStep(arguments, iec);
                        CollectMigrationFinalizeHandler(arguments, iec);

                        commandResult.ReturnValue = result.ReturnValue = coreObject;
                    }
                }

                // The name is checked a second time after creation, because the created object's
                // own name adapter can apply rules that depend on the object. Its failure throws a
                // UserException.
                if (EngineeringState.MigrationMode == false && result.ReturnValue != null && IsCoreObjectTypeRelevantForNameValidating((string)arguments["Type"]))
                {
                    // check name
                    this.CheckName(namePropertyValue);

                    var container = ((IServiceProvider)result.ReturnValue).GetService(typeof(IPropertyContainer)) as IPropertyContainer;

                    if (container != null)
                    {
                        // get adapter for name and validate
                        IPropertyValidateValue nameAdapter = container[typeof(ICoreAttributes).FullName + ".Name"] as IPropertyValidateValue;
                        this.ValidateAdapter(namePropertyValue, nameAdapter);
                    }
                }

                // The created object's state is invalidated so that cached state is rebuilt. The
                // null-conditional call skips this when no IEC object exists.
                var ieplObject = (result.ReturnValue as Automation.ObjectFrame.ICoreObject).GetIECPLObject();
                ieplObject?.ObjectState.Invalidate();

                // Only code blocks, data blocks and PLC data types created for an external
                // application outside migration get the expando attribute update.
                if (isCreatingBlockLikeObject && result.ReturnValue != null && EngineeringState.ExternalApplicationMode == true && EngineeringState.MigrationMode == false)
                {
                    var updater = new OpnsBlockUpdater((Automation.ObjectFrame.ICoreObject)result.ReturnValue);
                    updater.SetOpnsExpandoAttribute(null);
                }
            }
            catch (XPathNotFoundException xPathEx)
            {
                // XPath lookup failures are wrapped as recoverable and returned in a fresh Error
                // result, which drops any return value already set.
                RecoverableException recoverableEx = new RecoverableException(xPathEx.Message, xPathEx);
                result = new CommandResult(CommandReturnCodes.Error, null, recoverableEx);
            }
            catch (RecoverableException ex)
            {
                // Other recoverable errors keep the existing result, including a return value that
                // may already be set, and only switch its code to Error.
                result.ReturnCode = CommandReturnCodes.Error;
                result.Exception = ex;
            }

            return result;
        }

        private void ThrowNotSupportedExceptionIfCoreObjectIsUnderDefaultInit(ICoreObject coreObject)
        {
            // A null object passes. A non-null object outside a unit causes a
            // not-supported-namespace feedback exception.
            if (coreObject != null && !coreObject.IsInsideUnit())
            {
                throw new UserException("FeedbackOpenness",
                                 "Openness_Feedback_NotSupportedNamespace");
            }
        }

        /// <summary>
        /// Validation failures throw via ValidateAdapter before anything is written. A valid value
        /// is written only if the adapter also allows writing, and a read-only namespace is left
        /// unchanged without an error.
        /// </summary>
        private void ValidateAndSetNamespace(IPropertyContainer propertyContainer, string namespacePropertyName, string namespaceValue)
        {
            IPropertyValidateValue validateAdapter = propertyContainer[namespacePropertyName] as IPropertyValidateValue;
            ValidateAdapter(namespaceValue, validateAdapter);
            IPropertyAdapter propertyAccess = validateAdapter as IPropertyAdapter;
            if (propertyAccess != null && propertyAccess.ReadOnly == false)
            {
                propertyAccess.PropertyValue = namespaceValue;
            }
        }

        private void ValidateAdapter(string newName, IPropertyValidateValue validateAdapter)
        {
            // With no validate adapter the value is accepted unchecked.
            if (validateAdapter != null)
            {
                LocalErrorInfo errorInfo = new LocalErrorInfo();
                // On failure the feedback message carries both the rejected value and the
                // validator's description.
                if (!validateAdapter.ValidateValue(newName, null, null, errorInfo))
                {
                    throw new UserException("FeedbackOpenness",
                                            "Openness_Feedback_InvalidNameWithInnerMessage",
                                            newName, errorInfo.ErrorDescription);
                }
            }
        }

        private void IdentManagerRegister(IIECPLObject iecObject)
        {
            // Passes this factory's engineering state along with the IEC object to the shared
            // registration helper.
            OpnsUtilities.IdentManagerRegister(EngineeringState, iecObject);
        }

        /// <summary>
        /// Builds InternalData from the Timestamps element of the interface XML in the initializer.
        /// It returns null when the initializer is null, when neither interface key is present, or
        /// when no Timestamps element exists.
        /// </summary>
        private static InternalData GetInternalDataFromInterface(Dictionary<string, object> initData)
        {
            if (initData == null)
            {
                return null;
            }

            object interf;
            // The block interface key is tried first and the PLC data type key only if that is
            // missing.
            if (!initData.TryGetValue("PlcLanguages.BlockLogic.Block.EomXmlInterface", out interf) && !initData.TryGetValue("PlcLanguages.BlockLogic.PLCDatatype.EomXmlInterface", out interf))
            {
                return null;
            }

            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(interf.ToString()));
            // Secure reader settings with fragment conformance allow interface text that has more
            // than one root element. Ignoring whitespace keeps indentation out of the node
            // sequence.
            XmlReaderSettings readerSettings = SecureXmlExtensions.CreateSecureXmlReaderSettings();
            readerSettings.IgnoreWhitespace = true;
            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            readerSettings.CloseInput = false;
            XmlReader xmlReader = XmlReader.Create(ms, readerSettings);

            if (!xmlReader.ReadToFollowing("Timestamps"))
            {
                return null;
            }

            InternalData internalData = new InternalData();
            Dictionary<string, DateTime> timestamps = new Dictionary<string, DateTime>();
            // Steps past the opening Timestamps element. The loop then stops at the closing
            // Timestamps node or at the end of input.
            xmlReader.Read();
            while (xmlReader.Name != "Timestamps" && xmlReader.EOF != true)
            {
                // Text and other non-element nodes are skipped one read at a time, which also
                // steps over each value after a matched element.
                if (xmlReader.NodeType != XmlNodeType.Element)
                {
                    xmlReader.Read();
                    continue;
                }

                string name = xmlReader.Name;
                // After this read the reader sits on the element's text, so Value holds the
                // timestamp string.
                xmlReader.Read();
                switch (name)
                {
                    case "InternalModified":
                        // Each "Internal" element is stored without that prefix, for example
                        // InternalCodeModified becomes "CodeModified", and its value is parsed as
                        // UTC. A repeated element makes Dictionary.Add throw ArgumentException,
                        // and unknown element names are ignored.
                        timestamps.Add("Modified", XmlConvert.ToDateTime(xmlReader.Value, XmlDateTimeSerializationMode.Utc));
                        break;
                    case "InternalInterfaceModified":
                        timestamps.Add("InterfaceModified", XmlConvert.ToDateTime(xmlReader.Value, XmlDateTimeSerializationMode.Utc));
                        break;
                    case "InternalParameterModified":
                        timestamps.Add("ParameterModified", XmlConvert.ToDateTime(xmlReader.Value, XmlDateTimeSerializationMode.Utc));
                        break;
                    case "InternalStructureModified":
                        timestamps.Add("StructureModified", XmlConvert.ToDateTime(xmlReader.Value, XmlDateTimeSerializationMode.Utc));
                        break;
                    case "InternalCodeModified":
                        timestamps.Add("CodeModified", XmlConvert.ToDateTime(xmlReader.Value, XmlDateTimeSerializationMode.Utc));
                        break;
                }
            }

            // Timestamps that do not appear in the XML are simply absent from the dictionary.
            internalData.Timestamps = timestamps;
            return internalData;
        }
    }
}
