/*
 * Builds organization blocks and external source objects from a scripting "Initializer"
 * dictionary, and applies a Base64 loadable binary to a block. Scripting_CreateOrganizationBlock
 * returns null unless the parent is a program blocks folder. Otherwise it validates the name,
 * subtype, language and number, copies a template OB found through the library service into the
 * folder, and passes the copy to SetOrganizationBlockAttributes, which writes the remaining
 * initializer keys onto property adapters. In external-application mode outside migration mode,
 * most failed checks throw feedback UserExceptions; in other modes they throw
 * BlockLogicExceptions. Scripting_CreateExternalSource follows the same pattern for external
 * source folders, and a "LoadableBinary" key sends SetOrganizationBlockAttributes into
 * Scripting_CreateLoadableBinary.
 */
using Siemens.Automation;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Commandspace;
using Siemens.Automation.FrameApplication.Services;
using Siemens.Automation.Umac.BL;
using Siemens.Automation.Umac.BL.Contract.Requests;
using Siemens.Automation.Umac.BL.ReleasePolicy;
using Siemens.Automation.Umac.BL.ReleasePolicy.Management.PublicState;
using Siemens.Automation.Umac.BL.ReleasePolicy.Management.Implementation;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.OAExtension.VersionControlFeedbackCommunicator;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CodeAttributes;
using Siemens.Automation.CommonServices.CompositeCommandExecution;
using Siemens.Automation.CommonServices.Diagnostics;
using Siemens.Automation.CommonServices.ReferenceResolution;
using Siemens.Automation.CommonServices.Serialization;
using Siemens.Automation.DomainServices.Interfaces.OnlineStates;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Online.Interface.Services;
using Siemens.Automation.Openness;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.Services;
using Siemens.Automation.Openness.State;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.DOL.Openness;
using Siemens.Welrator.Lang.Blocks.DOL.Support;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Loader.OnlineSupport;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.PLCContent;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlatformSupport.Demands;
using Siemens.Welrator.Lang.PlatformSupport.Workbench;
using Siemens.Welrator.Lang.ProDiagSv;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.Tags.Access.Interfaces;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities.Undo;
using Siemens.Welrator.Lang.OnlineSupport;
using Siemens.Welrator.Lang.PlantPlanning.Infrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic.UMp.CommandHandlers;
using Siemens.Welrator.PlcLanguages.PlantPlanning.AddInFactory;
using Siemens.Welrator.PlcLanguages.ProDiag.Support;
using Siemens.Welrator.PlcLanguages.SetupProject;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Symbols.API.LibraryService;
using Siemens.Welrator.Symbols.DOL;
using Siemens.Welrator.Symbols.Services;
using Siemens.Welrator.Tags.DOL;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.PLInternal;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
    {
        #region assignment

        /// <summary>
        /// Is called before the attributes and properties in this data contracts are set.
        /// </summary>
        /// <param name="programblocksFolder">The parent object of the to be created object.</param>
        /// <param name="sourceData">The source date which contains the initial values for some properties of the new business logic object.</param>
        /// <returns>The to be created/configured instance or null</returns>
        private IBrowsable Scripting_CreateOrganizationBlock(ICoreObject programblocksFolder, NameObjectCollection sourceData)
        {
            // Stays null on every path that creates nothing, so the final cast returns null in
            // those cases.
            ICoreObject icoreOrganisationBlockObj = null;
            // The parent must implement IBrowsable or the cast throws; Contains also accepts type
            // names that only include ".ProgramBlocksFolder", such as a subfolder type name ending
            // in ".ProgramBlocksFolder.Subfolder".
            string browserType = ((IBrowsable)programblocksFolder).GetBrowsableType().TypeName;
            if (!browserType.Contains(".ProgramBlocksFolder"))
            {
                return null; // iterate further
            }
            // Used as the language when the initializer has no LanguageType key, or has one whose
            // string is neither an enum name nor an integer.
            ProgrammingLanguage langObj = ProgrammingLanguage.STL;

            //Create attributes
            var initializer = sourceData["Initializer"] as Dictionary<string, object>;
            // A missing "Initializer" entry, or one that is not a Dictionary<string, object>,
            // skips every check and returns null.
            if (initializer != null)
            {
                string subtype = string.Empty;
                int number = -1;
                bool missingNumber = false;
                uint pip = 0xffff; // By default the OB can be started at any level

                // Unboxing needs a boxed uint exactly, so a boxed int or string under "PIP" throws
                // InvalidCastException.
                if (sourceData["PIP"] != null)
                    pip = (uint)sourceData["PIP"];

                // The dictionary indexer throws KeyNotFoundException when the Name key is absent,
                // so a name entry is mandatory even before CheckName runs.
                string OBName = (string)initializer[typeof(ICoreAttributes).FullName + ".Name"];

                // Runs before the target lookup, so a bad name is reported even when the folder
                // has no PLC target.
                this.CheckName(OBName);

                // Get SoftwareUnitBase
                VELVOTROInfo plcInfo = GetSwTarget(programblocksFolder);
                if (plcInfo == null)
                {
                    throw new BlockLogicException("Import not possible. Target instance is missing!");
                }
                // The MDD service supplies OBTypes, which is used both for mapping Plus secondary
                // types below and for the number ranges and interface types in the main branch.
                IMDDService mddService = plcInfo.MDD;

                object initValue;
                // An explicit Subtype key takes precedence, and SecondaryType is then ignored; a
                // non-string Subtype leaves subtype empty while initValue stays non-null.
                if (initializer.TryGetValue(typeof(ICoreAttributes).FullName + ".Subtype", out initValue))
                {
                    if (initValue is string)
                    {
                        subtype = (string)initValue;
                    }
                }
                // check e.g. BMU_100mS_startup for S7-300,400 plc
                else if (initializer.TryGetValue("PlcLanguages.BlockLogic.Block.SecondaryType", out initValue))
                {
                    string secondaryType = initValue as string;
                    // The check is on initValue, not on the cast result, so a non-string SecondaryType
                    // passes here with a null secondaryType.
                    if (initValue != null)
                    {
                        // For classic PLCs the secondary type is only validated against the number
                        // and subtype stays empty, so creation later takes the branch that finds
                        // the template by OB number.
                        if (plcInfo.IsClassicPLC)
                        {
                            // type secondaryType should be same with ssz number
                            if (initializer.TryGetValue($"{typeof(IGeneralBlockSourceData)}.Number", out object ssz))
                            {
                                // ToString makes both string and numeric Number values parse;
                                // anything non-numeric or outside 0..65535 reaches the
                                // out-of-range feedback, and an absent Number skips this check.
                                if (ushort.TryParse(ssz.ToString(), out ushort sszUshortObj))
                                {
                                    // The mapped secondary type for the parsed number must equal
                                    // the given one exactly (ordinal string comparison), otherwise
                                    // both values are reported.
                                    if (secondaryType != ClassicOBSecondaryTypeMapper.Map(sszUshortObj))
                                    {
                                        string module = "FeedbackOpenness";
                                        string catalogId = "Openness_FeedBack_SecondaryTypeError";
                                        List<MultilingualText> multilingualTexts = new List<MultilingualText>();
                                        multilingualTexts.Add(secondaryType);
                                        multilingualTexts.Add(ssz.ToString());
                                        throw new Siemens.Automation.CommonServices.UserException(module, catalogId, multilingualTexts.ToArray());

                                    }
                                    // type secondaryType match current ssz number
                                }
                                else
                                {
                                    string module = "FeedbackOpenness";
                                    string catalogId = "Openness_FeedBack_ValueOutOfRangeInXml";
                                    MultilingualText paramName_ShowInFeedback = "Number";
                                    MultilingualText value_ShowInFeedback = ssz.ToString();
                                    ushort ushortMinValue = 0;
                                    string minValue = ushortMinValue.ToString();
                                    ushort ushortMaxValue = ushort.MaxValue;
                                    string maxValue = ushortMaxValue.ToString();
                                    throw new Siemens.Automation.CommonServices.UserException(module, catalogId, string.Empty, paramName_ShowInFeedback, value_ShowInFeedback, minValue, maxValue);
                                }
                            }
                        }
                        else
                        {
                            // In the system export/import executable the secondary type is used as
                            // given, without mapping through the MDD OB types.
                            if (!OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext))
                            {
                                secondaryType = PlusOBSecondaryTypeMapper.ImportPlusOB(mddService.OBTypes, secondaryType);
                            }
                            // The "OB." prefix is three characters long, which is why Substring(3)
                            // and Remove(0, 3) later strip exactly three characters for feedback
                            // texts, e.g. "OB.X" becomes "X".
                            subtype = "OB." + secondaryType;
                        }
                    }
                }

                // A Plus PLC needs a non-empty subtype; other PLCs only need some value to have
                // been found, which initValue still holds from the last TryGetValue above.
                if ((plcInfo.IsPlusPLC && string.IsNullOrEmpty(subtype)) || (!plcInfo.IsPlusPLC && (initValue == null)))
                {
                    throw new BlockLogicException("Couldn't create OB type because the mandatory attribute 'SecondaryType' is missing.");
                }

                // The default set above applies unless the LanguageType entry overrides it.
                ProgrammingLanguage language = langObj;
                if (initializer.TryGetValue("PlcLanguages.BlockLogic.Block.LanguageType", out initValue))
                {
                    if (initValue is string)
                    {
                        // Enum.IsDefined with a string checks member names case-sensitively, so
                        // numeric text such as "2" is not a name and falls through to the
                        // int.TryParse branch.
                        if (Enum.IsDefined(typeof(ProgrammingLanguage), initValue))
                        {
                            language = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)initValue);
                        }
                        else
                        {
                            if (int.TryParse((string)initValue, out int langInt))
                            {
                                // Enum.Parse accepts numeric text and returns that numeric value
                                // without checking that it is a defined member.
                                language = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)initValue);
                            }
                        }
                    }
                    else
                    {
                        // A non-string value is unboxed directly and must be a boxed
                        // ProgrammingLanguage (or its underlying integer type), otherwise
                        // InvalidCastException is thrown.
                        language = (ProgrammingLanguage)initValue;
                    }
                }


                // These subtype and language checks run only for external applications outside
                // migration mode; in other modes the values go on unchecked.
                if (EngineeringState.ExternalApplicationMode && !EngineeringState.MigrationMode)
                {
                    if (!OBUtil.IsSupportedSubType(subtype))
                    {
                        string module = "FeedbackOpenness";
                        string catalogId = "Openness_FeedBack_NotSupportedSubType";
                        MultilingualText subtypeParam = subtype.Substring(3);
                        throw new Siemens.Automation.CommonServices.UserException(module, catalogId, subtypeParam);
                    }

                    if (!OBUtil.IsLanguagAllowedForOB(subtype, language))
                    {
                        string module = "FeedbackOpenness";
                        string catalogId = "Openness_FeedBack_WrongLanguage";
                        string langName = OpnsStaticHelper.GetOpnsLanguageName(language);
                        throw new Siemens.Automation.CommonServices.UserException(module, catalogId, langName);
                    }

                    // Subtypes ending in the failsafe postfix are rejected only when the PLC is
                    // both a Plus PLC and a safety PLC.
                    if (subtype.EndsWith(s_FailsafeBlockTypePostfixWithDot) && plcInfo.IsPlusPLC && plcInfo.IsSafetyPlc)
                    {
                        throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness", "Openness_Fbk_PlusFOBNotSupported");
                    }

                    if (!OpnsUtilities.IsSupportedImportLanguage(language, BlockClass.OB, plcInfo))
                    {
                        string module = "FeedbackOpenness";
                        string catalogId = "Openness_FeedBack_NotSupportedProgrammingLanguage";
                        string langName = OpnsStaticHelper.GetOpnsLanguageName(language);
                        throw new Siemens.Automation.CommonServices.UserException(module, catalogId, langName);
                    }
                }

                // A string that fails to parse becomes -1 but still counts as present, so it
                // reaches the OB number range check rather than the missing-attribute error.
                if (initializer.TryGetValue(typeof(IGeneralBlockSourceData).FullName + ".Number", out initValue))
                {
                    if (initValue is string)
                    {
                        if (!int.TryParse((string)initValue, out number))
                        {
                            number = -1;
                        }
                    }
                    else
                    {
                        number = (int)initValue;
                    }
                }
                else
                {
                    missingNumber = true;
                }

                // Outside this mode a missing number is not fatal here, but missingNumber then
                // keeps the main creation branch below from running.
                if (EngineeringState.ExternalApplicationMode && !EngineeringState.MigrationMode && missingNumber)
                {
                    string module = "FeedbackOpenness";
                    string catalogId = "Openness_FeedBack_MissingAttribute";
                    MultilingualText missingParameter = "Number";
                    MultilingualText objectName = subtype;
                    MultilingualText objectContext = string.Empty;
                    throw new Siemens.Automation.CommonServices.UserException(module, catalogId, missingParameter, objectName, objectContext);
                }

                // Built once before branching, so both creation paths copy the template with the
                // same name, number and optional HeaderVersion.
                var newObjInitializer = CreateInitializer(initializer, number, OBName);

                // Type of OB's that are supported should be taken from PLC's MDD
                if (!string.IsNullOrEmpty(OBName) && !string.IsNullOrEmpty(subtype) && !missingNumber && language != ProgrammingLanguage.Unknown)
                {
                    // aim find reference OB from universal library
                    VELVOTROLibraryService plcLibraryService = this.PLCLibraryService;
                    if (plcLibraryService == null)
                    {
                        throw new BlockLogicException("Couldn't load instance of library service!");
                    }
                    // Stays null unless a template copy succeeds; it is handed to
                    // SetOrganizationBlockAttributes together with the core object.
                    ICodeBlock codeblockOrganizationObj = null;

                    if (mddService.OBTypes == null)
                    {
                        throw new BlockLogicException("Couldn't load instance of MDD service!");
                    }

                    //to know unique OB type and unique number in a certain PLC
                    Optimization optimization = Optimization.ClassicPlusOb;
                    // Without an Optimization key, ClassicPlusOb is used; a value that is not a
                    // boxed Optimization, including its name as a string, is rejected in every
                    // mode.
                    if (initializer.TryGetValue("PlcLanguages.BlockLogic.Block.Optimization", out initValue))
                    {
                        if (initValue is Optimization)
                        {
                            optimization = (Optimization)initValue;
                        }
                        else
                        {
                            string module = "FeedbackOpenness";
                            string catalogId = "Openness_FeedBack_WrongOptimization";
                            MultilingualText optimizationValue = initValue.ToString();
                            throw new Siemens.Automation.CommonServices.UserException(module, catalogId, optimizationValue);
                        }
                    }

                    // Every exit from the matching body is a break, so only the first typename
                    // that subtype ends with is used; e.g. with typenames "A" then "XA", subtype
                    // "OB.XA" matches "A" first.
                    foreach (string obTypeName in mddService.OBTypes.Typenames)
                    {
                        if (subtype.EndsWith(obTypeName))
                        {
                            IOBType obType = mddService.OBTypes[obTypeName];
                            if (obType == null)
                            {
                                // Leaving without a result is turned into the creation error after
                                // the loop rather than reported here.
                                break;
                            }

                            // Is OB number correct?
                            bool foundOBNumber = false;
                            foreach (MinMax numberRange in obType.Numbers)
                            {
                                // Both bounds are inclusive, so a range of 1 to 10 accepts 1 and
                                // 10; a number of -1 from an unparseable string fails unless some
                                // range includes it.
                                if (number >= numberRange.minimum && number <= numberRange.maximum)
                                {
                                    foundOBNumber = true;
                                    break;
                                }
                            }

                            if (!foundOBNumber)
                            {
                                if (!EngineeringState.MigrationMode && EngineeringState.ExternalApplicationMode)
                                {
                                    string module = "FeedbackOpenness";
                                    string catalogId = "Openness_FeedBack_InvalidOBNumber";
                                    MultilingualText number_ShowInFeedback = number.ToString();
                                    throw new Siemens.Automation.CommonServices.UserException(module, catalogId, number_ShowInFeedback);
                                }
                                else
                                {
                                    throw new BlockLogicException(number.ToString() + " is not a valid OB number");
                                }
                            }

                            //new logic of get the OB interface type
                            OBInterfaceType? currentInterfaceType = null;
                            // ClassicOb only accepts a "Classic" interface type, ClassicPlusOb
                            // tries "Improved" and then "None", and any other optimization value
                            // leaves the result empty.
                            if (optimization == Optimization.ClassicOb)
                            {
                                currentInterfaceType = FindOBInterfaceType(obType, "Classic");
                            }
                            else if (optimization == Optimization.ClassicPlusOb)
                            {
                                currentInterfaceType = FindOBInterfaceType(obType, "Improved");
                                if (!currentInterfaceType.HasValue)
                                {
                                    currentInterfaceType = FindOBInterfaceType(obType, "None");
                                }
                            }

                            if (!currentInterfaceType.HasValue)
                            {
                                string module = "FeedbackOpenness";
                                string catalogId = "Openness_FeedBack_OBInterfaceTypeNotFound";
                                List<MultilingualText> obInterfaceTypeNotDefined = new List<MultilingualText>(new MultilingualText[] { optimization.ToString() });
                                throw new Siemens.Automation.CommonServices.UserException(module, catalogId, obInterfaceTypeNotDefined.ToArray());
                            }
                            OBInterfaceType obInterfaceTypeValue = currentInterfaceType.Value;

                            // The template is looked up by the library number of the chosen
                            // interface type, not by the requested OB number.
                            ICoreObject obReferenceObj = plcLibraryService.FindBlock(BlockClass.OB, obInterfaceTypeValue.librarynumber, plcInfo.ControllerTarget);
                            if (obReferenceObj == null)
                            {
                                break;
                            }

                            // The copy is placed in the target folder with the chosen language,
                            // PIP value and the name/number initializer.
                            codeblockOrganizationObj = OrganisationBlockCreationUtil.CopyOrganisationblock(programblocksFolder, obReferenceObj, language, pip, newObjInitializer);
                            if (codeblockOrganizationObj == null)
                            {
                                break;
                            }
                            icoreOrganisationBlockObj = codeblockOrganizationObj.CoreObject;

                            // Without InternalData the copy keeps the timestamps it was created
                            // with and the timestamp lockout below is not taken.
                            if (!sourceData.AllKeys.Contains("InternalData"))
                            {
                                break;
                            }
                            // The "as" cast yields null for a non-InternalData entry; each of the
                            // eight timestamps below is then set from the computed dictionary and
                            // cast to DateTime.
                            PEDictionary<string, object> newTimeStamps = BlockBuilder.SetupTimeStampData(DateTimeExtensions.EnhancedUtcNow, sourceData["InternalData"] as InternalData);
                            ITimestampData timestampData = icoreOrganisationBlockObj.GetAttributeSet<ITimestampData>();
                            timestampData.CodeModified = (DateTime)newTimeStamps[nameof(timestampData.CodeModified)];
                            timestampData.LoadRelevantModified = (DateTime)newTimeStamps[nameof(timestampData.LoadRelevantModified)];
                            timestampData.Modified = (DateTime)newTimeStamps[nameof(timestampData.Modified)];
                            timestampData.InterfaceModified = (DateTime)newTimeStamps[nameof(timestampData.InterfaceModified)];
                            timestampData.ParameterModified = (DateTime)newTimeStamps[nameof(timestampData.ParameterModified)];
                            timestampData.OMSpTypeModified = (DateTime)newTimeStamps[nameof(timestampData.OMSpTypeModified)];
                            timestampData.StructureModified = (DateTime)newTimeStamps[nameof(timestampData.StructureModified)];
                            timestampData.OffsetRelevantModified = (DateTime)newTimeStamps[nameof(timestampData.OffsetRelevantModified)];
                            // The lockout handle is stored in
                            // OpnsSystemExportImportHelper.TimestampLocker instead of being
                            // disposed here, so the lockout outlives this method.
                            OpnsSystemExportImportHelper.TimestampLocker = codeblockOrganizationObj.TimeStamps.LockoutChanges();
                            break;
                        }
                    }

                    // A null result here means no OB type matched, the type entry was null, the
                    // template was not found or the copy failed.
                    if (icoreOrganisationBlockObj == null)
                    {
                        //OBTypes lose or "plclibaryservice.FindBlock" break or cast fail
                        if (((Siemens.Automation.Openness.State.IEngineeringMode)EngineeringState).MigrationMode || !((Siemens.Automation.Openness.State.IEngineeringMode)EngineeringState).ExternalApplicationMode)
                        {
                            throw new BlockLogicException("Couldn't create OB type " + subtype);
                        }
                        else
                        {
                            subtype = subtype.Remove(0, 3);
                            string module = "FeedbackOpenness";
                            string catalogId = "Openness_FeedBack_ImportOB_OBCreationError";
                            throw new Siemens.Automation.CommonServices.UserException(module, catalogId, subtype);
                        }
                    }
                    // Runs only on the success path, after the copy and the optional timestamp
                    // setup.
                    SetOrganizationBlockAttributes(icoreOrganisationBlockObj, initializer, codeblockOrganizationObj, subtype);
                }
                else if (string.IsNullOrEmpty(subtype) && !((Siemens.Automation.Openness.State.IEngineeringMode)EngineeringState).MigrationMode)
                {
                    // Here the template is found by the OB number itself, using the folder's
                    // common library service and target instead of PLCLibraryService and plcInfo.
                    ICoreObject referenceOB = programblocksFolder.GetCommonService<VELVOTROLibraryService>().FindBlock(BlockClass.OB, number, programblocksFolder.GetTarget());
                    if (referenceOB == null)
                    {
                        string module = "FeedbackOpenness";
                        string catalogId = "Openness_FeedBack_ImportOB_OBCreationError";
                        throw new Siemens.Automation.CommonServices.UserException(module, catalogId, OBName);
                    }

                    ICodeBlock prop_codeblockOrganizationObj;
                    // A failed copy is reported with the same feedback error as a missing template.
                    prop_codeblockOrganizationObj = OrganisationBlockCreationUtil.CopyOrganisationblock(programblocksFolder, referenceOB, language, pip, newObjInitializer);
                    if (prop_codeblockOrganizationObj == null)
                    {
                        throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_ImportOB_OBCreationError", OBName);
                    }

                    // SetOrganizationBlockAttributes receives the empty subtype, so
                    // SetOptimization is skipped for blocks created on this path.
                    ICoreObject result_icoreOrganisationBlockObj = prop_codeblockOrganizationObj.CoreObject;
                    SetOrganizationBlockAttributes(result_icoreOrganisationBlockObj, initializer, prop_codeblockOrganizationObj, subtype);

                    // Only this path runs the migration post step and finalizer.
                    if (result_icoreOrganisationBlockObj != null)
                    {
                        icoreOrganisationBlockObj = result_icoreOrganisationBlockObj;
                        BlockMigrationPostStepAndFinalizer(icoreOrganisationBlockObj, sourceData);
                    }
                }
            }
            // ICoreObject is cast to IBrowsable for the caller; a null result stays null.
            return (IBrowsable)icoreOrganisationBlockObj;
        }

        private void SetOrganizationBlockAttributes(ICoreObject newOrganziationBlock, Dictionary<string, object> sourceInitializers, ICodeBlock codeBlockOB, string typeOB)
        {
            // Timestamp changes stay locked and identifiers are registered in LoadFromXML mode for
            // the whole update; both usings are disposed even when a property check throws.
            using (codeBlockOB.TimeStamps.LockoutChanges())
            using (codeBlockOB.IdentManager.Register(IdentManagerRegisterMode.LoadFromXML))
            {
                // Removes the compile units copied from the template, so the new block keeps none
                // of the template's code.
                codeBlockOB.CompileUnits.DeleteAll();
                IPropertyContainer propertyContainer = codeBlockOB.GetService<IPropertyContainer>();
                // Without a property container, no initializer key is applied and the method ends
                // silently.
                if (propertyContainer != null)
                {
                    // The namespace is applied before the other keys, and an empty value is
                    // ignored; a non-empty one first passes the default-init check and then
                    // validation.
                    if (sourceInitializers.TryGetValue("PlcLanguages.BlockLogic.Block.SplNamespace", out object namespaceValue))
                    {
                        string newNamespace = Convert.ToString(namespaceValue);
                        if (newNamespace.IsNotEmpty())
                        {
                            ThrowNotSupportedExceptionIfCoreObjectIsUnderDefaultInit(newOrganziationBlock);
                            ValidateAndSetNamespace(propertyContainer, "PlcLanguages.BlockLogic.Block.SplNamespace", newNamespace);
                        }
                    }
                    // An empty subtype, as on the classic path, skips setting the optimization.
                    if (!string.IsNullOrEmpty(typeOB))
                    {
                        SetOptimization(sourceInitializers, propertyContainer);
                    }
                    foreach (string key in sourceInitializers.Keys)
                    {
                        // This key is not written as a property; its value is ignored and the
                        // target group is always set to Program.
                        if (key == "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockData.TargetContext")
                        {
                            newOrganziationBlock.GetAttributeSet<IGeneralBlockSourceData>().TargetGroup = TargetGroup.Program;
                            continue;
                        }
                        // The value must be a string holding Base64 data and is applied through
                        // Scripting_CreateLoadableBinary instead of a property adapter.
                        if (key == "LoadableBinary")
                        {
                            Scripting_CreateLoadableBinary(codeBlockOB, (string)sourceInitializers[key]);
                            continue;
                        }
                        // These keys were consumed by the caller; every other key, including
                        // Subtype, SecondaryType and Optimization, is looked up as a property.
                        if (key == "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType" || key == "PlcLanguages.BlockLogic.Block.LanguageType" || key == typeof(ICoreAttributes).FullName + ".Name" || key == typeof(IGeneralBlockSourceData).FullName + ".Number" || key == "PlcLanguages.BlockLogic.Block.SplNamespace")
                        {
                            continue;
                        }
                        IPropertyAdapter propertyAdapter = propertyContainer[key];
                        // Any key without an adapter aborts the whole update, with a feedback
                        // error for external applications and a BlockLogicException otherwise.
                        if (propertyAdapter == null)
                        {
                            if (!EngineeringState.MigrationMode && EngineeringState.ExternalApplicationMode)
                            {
                                string module_ShowInFeedback = "FeedbackOpenness";
                                string catalogId_ShowInFeedback = "Openness_Feedback_AttributeNotSupported";
                                MultilingualText attribute_ShowInFeedback = key;
                                MultilingualText objectType_ShowInFeedback = typeOB;
                                MultilingualText objectContext_ShowInFeedback = string.Empty;
                                throw new Siemens.Automation.CommonServices.UserException(module_ShowInFeedback, catalogId_ShowInFeedback, attribute_ShowInFeedback, objectType_ShowInFeedback, objectContext_ShowInFeedback);
                            }
                            throw new BlockLogicException(key + " is not a valid property");
                        }
                        object propertyValue = sourceInitializers[key];
                        if (propertyValue == null)
                        {
                            continue;
                        }
                        // String values for non-string properties go through the adapter's
                        // TypeConverter; a null conversion result is skipped just like a null
                        // input.
                        if (propertyValue is string && propertyAdapter.PropertyType != typeof(string) && propertyAdapter.TypeConverter is TypeConverter typeConverter)
                        {
                            propertyValue = typeConverter.ConvertFromString((string)propertyValue);
                        }
                        if (propertyValue == null)
                        {
                            continue;
                        }
                        // CreationTime is written directly on the core attributes, so it bypasses
                        // the read-only check applied to other properties.
                        if (key == typeof(ICoreAttributes).FullName + ".CreationTime")
                        {
                            newOrganziationBlock.GetCoreAttributes().CreationTime = (DateTime)propertyValue;
                        }
                        else
                        {
                            // The read-only check comes before the assignment, so a rejected
                            // attribute is never written.
                            CheckReadOnlyAttributeOpns(propertyAdapter);
                            propertyAdapter.PropertyValue = propertyValue;
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Name and Number are always added; HeaderVersion 0.1 is added only when the initializer
        /// has no HeaderVersion key of its own.
        /// </summary>
        private static NameObjectCollection CreateInitializer(Dictionary<string, object> initData, int numberOB, string nameOB)
        {
            NameObjectCollection nameObjectCollection = new NameObjectCollection();
            nameObjectCollection.Add(nameof(ICoreAttributes.Name), nameOB);
            nameObjectCollection.Add("Number", numberOB);
            if (!initData.ContainsKey("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion"))
            {
                nameObjectCollection.Add("HeaderVersion", new Version("0.1"));
            }
            return nameObjectCollection;
        }

        private void CheckReadOnlyAttributeOpns(IPropertyAdapter adapter)
        {
            // Read-only properties are only rejected for external applications outside migration
            // mode; in other modes the caller writes them unchecked.
            if (!EngineeringState.MigrationMode && EngineeringState.ExternalApplicationMode && adapter.ReadOnly)
            {
                string adapterName = adapter.PropertyName;

                // accepted pre defined values from opns used in Export APIs
                if ((adapterName == nameof(IExternalSourceGeneratorBaseDataInternal.OfSystemLibElement))
                    || (adapterName == nameof(IExternalSourceGeneratorBaseDataInternal.OfSystemLibVersion))
                    || (adapterName == nameof(IGeneralBlockSourceData.AutoNumber))
                    || (adapterName == nameof(ICyclicPeriphProcessingBlockInternalData.CyclicTime))
                    || (adapterName == nameof(ICyclicPeriphProcessingBlockInternalData.PhaseOffset)))
                {
                    // These five names may carry read-only values in the initializer and are
                    // written without a feedback error.
                    return;
                }

                if (adapter is IDynamicAttribute dynamicProp)
                {
                    // A dynamic attribute is reported by its own Name instead of the adapter's
                    // property name.
                    adapterName = dynamicProp.Name;
                }

                if (string.IsNullOrEmpty(adapterName))
                {
                    // An empty name leaves nothing to report in the feedback text, so an
                    // InvalidOperationException is thrown instead.
                    throw new InvalidOperationException(
                        string.Format("Missing Opns attribute name for property '{0}'", adapter.PropertyName));
                }

                string module = "FeedbackOpenness";
                string catalogId = "Opns_Fbk_InvalidReadOnlyAttribute";
                MultilingualText paramName_ShowInFeedback = adapterName;

                throw new Siemens.Automation.CommonServices.UserException(module, catalogId, paramName_ShowInFeedback);

            }
        }

        /// <summary>
        /// validate the name of the block
        /// If it is empty or contains illegal character then throw exception
        /// </summary>
        /// <param name="newName"></param>
        private void CheckName(string newName)
        {
            // Import mode validates the name as a "Name" attribute; other modes check it as a
            // "name" parameter.
            if (EngineeringState.ImportMode)
            {
                OpnsStaticHelper.CheckForName(newName, "Name", null, null);
            }
            else
            {
                OpnsStaticHelper.CheckForParameter(newName, "name");
            }
        }
        #endregion

        #region external source functions

        /// <summary>
        /// Is called before the attributes and properties in this data contracts are set.
        /// </summary>
        /// <param name="parent">The parent object of the to be created object.</param>
        /// <param name="arguments">The source date which contains the initial values for some properties of the new business logic object.</param>
        /// <returns>The to be created/configured instance or null</returns>
        private static IBrowsable Scripting_CreateExternalSource(ICoreObject parent, NameObjectCollection arguments)
        {
            ICoreObject icoreExternalSourceData = null;

            ICoreFile icoreExternalSourceFile = null;

            // Unlike the OB path, this accepts only type names that end with the folder or
            // subfolder suffix.
            string browserType = ((IBrowsable)parent).GetBrowsableType().TypeName;
            if (!browserType.EndsWith(".ExternalSourceFolder") && !browserType.EndsWith(".ExternalSourceFolder.Subfolder"))
            {
                return null; // iterate further
            }

            var initializer = arguments["Initializer"] as Dictionary<string, object>;
            string basedOn = "";
            if (initializer != null)
            {
                // The indexer makes the Name key mandatory and throws KeyNotFoundException when it
                // is absent.
                string externalSourceName = (string)initializer[typeof(ICoreAttributes).FullName + ".Name"];

                object initValue;
                if (initializer.TryGetValue($"Siemens.Automation.ObjectFrame.ICoreLinkedFileData.Path", out initValue))
                {
                    if (initValue is string)
                    {
                        basedOn = (string)initValue;
                    }
                }

                // Both a name and a linked file path are required; otherwise nothing is created
                // and null is returned.
                if (externalSourceName.Length > 0 && basedOn.Length > 0)
                {
                    var attributeInitializer = new PEDictionary<string, object>()
                    {
                        { "Name", externalSourceName }
                    };
                    // The name is nested under the ICoreAttributes type, which is the shape
                    // CreateParams.Initializer takes.
                    var creationInitializer = new PEDictionary<Type, PEDictionary<string, object>>()
                    {
                        { typeof(ICoreAttributes), attributeInitializer }
                    };

                    var peCreationParameters = new CreateParams()
                    {
                        Initializer = creationInitializer
                    };
                    icoreExternalSourceData = ExternalSourceData.CreateInstance(parent.Context, parent, peCreationParameters);

                    if (icoreExternalSourceData != null)
                    {
                        icoreExternalSourceFile = ((IServiceProvider)icoreExternalSourceData).GetService(typeof(ICoreFile)) as ICoreFile;
                    }

                    // The file is linked and the subtype set to "Valid" only when the object
                    // provides an ICoreFile service.
                    if (icoreExternalSourceFile != null)
                    {
                        icoreExternalSourceFile.SetFile(basedOn);
                        icoreExternalSourceData.GetCoreAttributes().Subtype = "Valid";
                    }

                    if (icoreExternalSourceData != null)
                    {
                        var iPropertyContainer = ((IServiceProvider)icoreExternalSourceData).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                        if (iPropertyContainer != null)
                        {
                            // The name and path keys were already consumed; keys without an
                            // adapter are skipped silently here, whereas the OB path throws for
                            // them.
                            foreach (string key in initializer.Keys)
                            {
                                if ((key != "Siemens.Automation.ObjectFrame.ICoreLinkedFileData.Path")
                                    && (key != typeof(ICoreAttributes).FullName + ".Name"))
                                {
                                    IPropertyAdapter adapter = iPropertyContainer[key];
                                    if (adapter != null)
                                    {
                                        initValue = initializer[key];
                                        if (initValue != null)
                                        {
                                            // Same string conversion as for OB attributes, and
                                            // null values and null conversion results are skipped;
                                            // no read-only check is made here.
                                            if (initValue is string && adapter.PropertyType != typeof(string) && adapter.TypeConverter is TypeConverter typeConverter)
                                            {
                                                initValue = typeConverter.ConvertFromString((string)initValue);
                                            }
                                            if (initValue != null)
                                            {
                                                adapter.PropertyValue = initValue;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return (IBrowsable)icoreExternalSourceData;
        }
        #endregion


        #region post processing
        /// <summary>
        /// A helper for creation and SetAttributesComplete.
        /// </summary>
        /// <param name="newBlock"></param>
        /// <param name="binary"></param>
        private static void Scripting_CreateLoadableBinary(IBlock newBlock, string binary)
        {
            // The block's loadable binary must implement IClassicLoadableBinaryInternal or the
            // cast throws InvalidCastException.
            IClassicLoadableBinaryInternal loadableBinary =
                (IClassicLoadableBinaryInternal)newBlock.GetOrCreateLoadableBinary();

            int blockType = (int)newBlock.Blocktype;
            int blockNumber = newBlock.Number;

            // Invalid Base64 throws FormatException; an empty string gives zero bytes, which skips
            // SetBinaryData but continues with the checks below.
            byte[] toDecode_Byte = Convert.FromBase64String(binary);
            // When the binary data is rejected, the method returns before touching the change
            // state, compile time or password.
            if (toDecode_Byte.Length != 0 && !loadableBinary.SetBinaryData(toDecode_Byte))
            {
                return;
            }

            // The block is marked changed only when its type and number equal the values read from
            // the binary and neither is -1.
            if (blockType != -1 && blockType == loadableBinary.Type && blockNumber != -1 && blockNumber == loadableBinary.Number)
            {
                newBlock.CurrentChangeState = ChangeState.Changed;
                loadableBinary.CompileTime = newBlock.TimeStamps.CodeModified;
            }

            // fix password
            //onlyKH1Blocks_start
            int password = loadableBinary.Password;
            // the block is dlc protected and raw nprotected  
            if (newBlock.IsKnowHowProtected && (password & 3) == 0)
            {
                // Suspends the timestamp lockout that SetOrganizationBlockAttributes holds while
                // calling this, so the Modified reset happens while that lockout is otherwise
                // active.
                using (newBlock.TimeStamps.SuspendLockout())
                {
                    //wa not know if the block was already loaded and modeled or not loaded so we reset the modified
                    newBlock.TimeStamps.Set(TimestampType.Modified, default(DateTime));
                }
                //onlyKH1: set the bits for the RAW protection
                loadableBinary.Password = password | 3;
                //onlyKH1: we want to set modified as lastModified  independnt if there was Data Access or not in the BIN
                loadableBinary.SetLastModified(newBlock.TimeStamps.CodeModified);
                //onlyKH1: this block is fully cleaned and we want load it for update, so we need to create the B Blocks and initiate this with the suitabke values
                newBlock.CurrentChangeState = ChangeState.Changed;
                // The compile time follows CodeModified, just as it does in the matching-header
                // case above.
                loadableBinary.CompileTime = newBlock.TimeStamps.CodeModified;
            }
            //onlyKH1_end
        }

        #endregion

    }
}
