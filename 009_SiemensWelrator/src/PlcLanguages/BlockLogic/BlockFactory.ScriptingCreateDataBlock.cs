/*
 * Builds a data block in a program blocks folder from a scripting request. The request's
 * "Initializer" dictionary supplies the name, block class, language, number and attributes.
 * Scripting_CreateDataBlock checks these keys, then works out the data block type and finds the
 * block it is based on (an FB, a TypeFB, a UDT or an array type) in the project or in libraries.
 * It then creates the block through CreateArrayDataBlock or CreateDatablock and copies the
 * remaining initializer keys onto it as attributes. CheckForDataBlockIsSupported runs after
 * creation and rejects technological data blocks.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.CommonServices.Library.Infrastructure;
    using Siemens.Automation.CommonServices.Library.Infrastructure.Interfaces;
    using Siemens.Automation.CommonServices.Library.Selection;
    using Siemens.Automation.CommonServices.Library.Selection.Interfaces;
    using Siemens.Automation.DomainObject.ObjectFrameLegacy;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.Opns.Mapper;
    using Siemens.Automation.Openness.ObjectModel;
    using Siemens.Automation.Openness.State;
    using Siemens.Automation.OnlineAccess.OnlineInterface;
    using Siemens.Welrator.Lang.BlockHandling.Core.Messages;
    using Siemens.Welrator.Lang.BlockHandling.DOL;
    using Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic.Exceptions;
    using Siemens.Welrator.Lang.BlockHandling.DOL.Symbols;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DOL.Openness;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Online.DOL.Control;
    using Siemens.Welrator.Lang.Online.Internal;
    using Siemens.Welrator.Lang.Platform.Internal;
    using Siemens.Welrator.Lang.Symbols.Internal;
    using Siemens.Welrator.Lang.Symbols.Internal.Util;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages;
    using Siemens.Welrator.PlcLanguages.IPI;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Environment;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.ExceptionHandling;
    using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
    using BlockId = Siemens.Welrator.Lang.Blocks.BlockId;
    using DatablockType = Siemens.Welrator.Lang.Model.Blocks.DatablockType;
    using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;

    internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState {

        /// <summary>
        /// Returns the created block's core object, or null when the folder is not a program blocks
        /// folder, the initializer is missing, the block class stays None, the name is empty, or
        /// creation yields no block. Invalid input mostly throws UserException rather than
        /// returning null. In migration mode a missing base type gives an erroneous placeholder
        /// object instead of an exception.
        /// </summary>
        ICoreObject Scripting_CreateDataBlock(ICoreObject programblocksFolder, NameObjectCollection sourceData) {
             IDataBlock block = null;
             // Any other folder is refused at once, before the initializer is read.
             if (IsProgramBlocksFolder(programblocksFolder) == false) {
                 return null;
             }
             // The target PLC info is used later for the number support check, import options and
             // the safety PLC check.
             VELVOTROInfo plc = GetSwTarget(programblocksFolder);
             // All later reads use this dictionary. The "as" cast makes a missing or wrongly typed
             // entry null, which returns null below.
             Dictionary< string, object> initKeys = sourceData[ "Initializer"] as Dictionary < string, object>;
             BlockClass blockClass = BlockClass.None;
             int number = -1;
             ProgrammingLanguage language = ProgrammingLanguage.DB;
             object temp;
             if (initKeys == null) {
                 return null;
             }

             // The initializer is normalised against the data block type before any key is read.
             CheckAndFixInitDataForOpenness(initKeys, DataBlockData.FullName, BlockClass.None);

             ICoreObject coreObject;
             // When the initializer refers to a library element, the call returns that element and
             // nothing new is created.
             if (IsLibraryElement(initKeys,programblocksFolder, out coreObject)) {
                 return coreObject;
             }

             // The name key is read directly, so it must be present. Block creation further down
             // is skipped when the name is empty.
             string name = (string)initKeys[typeof(ICoreAttributes).FullName + ".Name"];

             // The block type can arrive as an enum name, a numeric string or a boxed enum value.
             // Enum.Parse accepts both the name and the numeric string form. A string that is
             // neither leaves blockClass at None, which the check below then rejects outside
             // migration.
             if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType", out temp)) {
                 if (temp is string) {
                     if (Enum.IsDefined(typeof(BlockClass), temp)) {
                         blockClass = (BlockClass)Enum.Parse(typeof(BlockClass), (string)temp);
                     } else {
                         // could be a number stored as string?
                         int n;
                         if (int.TryParse((string)temp, out n)) {
                             blockClass = (BlockClass)Enum.Parse(typeof(BlockClass), (string)temp);
                         }
                     }
                 } else {
                     blockClass = (BlockClass)temp;
                 }
                 // Outside migration only BlockClass.Data is accepted. For example, "FB" parses to
                 // BlockClass.FB and throws the wrong-type feedback carrying "FB".
                 if (EngineeringState.MigrationMode || blockClass == BlockClass.Data) {
                     // We don't check for a specific block type during migration
                 } else {
                     throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportDB_WrongType", (MultilingualText)blockClass.ToString(), (MultilingualText)String.Empty);
                 }
             } else if(sourceData.AllKeys.Contains("Subtype")){
                 blockClass = BlockClass.Data;
                 initKeys.Add("DBSubtype", (string)sourceData["Subtype"]);
             }

             // The language is parsed the same way as the block type. It defaults to DB when the
             // key is absent or its string is unparseable.
             if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.LanguageType", out temp)) {
                 if (temp is string) {
                     if (Enum.IsDefined(typeof(ProgrammingLanguage), temp)) {
                         language = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)temp);
                     } else {
                         // could be a number stored as string, check for this?
                         int n;
                         if (int.TryParse((string)temp, out n)) {
                             language = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)temp );
                         }
                     }
                 } else {
                     language = (ProgrammingLanguage)temp;
                 }
             }

             // A string number that does not parse falls back to -1. The sign check and the
             // support check below apply only to non-string values.
             if (initKeys.TryGetValue(typeof(IGeneralBlockSourceData).FullName + ".Number", out temp)) {
                 if (temp is string ) {
                     if ( !int.TryParse( ( string)temp, out number)) {
                         number = -1;
                     }
                 } else {
                     // Negative boxed numbers are refused with the "no block number" feedback.
                     if ((int)temp < 0) {
                         throw new UserException("FeedbackOpenness", "Openness_FeedBack_AutoNumberingDisabledNoBlockNumber");
                     }

                     // In external-application mode outside migration, a number the PLC does not
                     // support is refused only when AutoNumber is explicitly false. Otherwise the
                     // number is kept.
                     if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode) {
                         bool instDBnumberSupported = false;
                         try {
                             // An invalid block class or number makes IsSupported throw
                             // InvalidOperationException, which counts as unsupported.
                             instDBnumberSupported = plc.MDD.EditAttributes.IsSupported(blockClass, (Int32)temp);
                         } catch (InvalidOperationException) {
                             // This exception is thrown, when the type are invalid. instDBnumberSupported nevertheless should be false in this case.
                             instDBnumberSupported = false;
                         }

                         object  autoNumbering;
                         if (!instDBnumberSupported && initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.AutoNumber", out autoNumbering) && autoNumbering is bool && !(bool)autoNumbering) {
                             throw new UserException("FeedbackOpenness", "Openness_FeedBack_AutoNumberingDisabledNoBlockNumber"); 
                         }
                     }
                     number = (int)temp;
                 }
             }

             // Set when a base type was copied in from a library or when CompileStatus is
             // "OutOfDate". It marks the new block as modified at the end.
             bool reCreateDataSetting = false;

             ICoreObject ofBlock = null;
             // Everything from type detection to attribute setting runs only here. Outside this
             // branch, block stays null and the method returns null.
             if (blockClass != BlockClass.None  &&  name.Length > 0) {
                 DatablockType   datablockType;
                 BlockId         ofTypeId;
                 string          typeHeaderName;
                 string          typeId;
                 // Works out the data block type, the base type id, the type id and the type
                 // header name from the initializer. ofBlock is passed by reference so the call
                 // can already resolve the base block.
                 GetDataBlockType(initKeys, programblocksFolder, ref ofBlock, out datablockType, out ofTypeId, out typeId, out typeHeaderName, true);

                 if (datablockType == DatablockType.UDT_Instance) {
                     typeHeaderName = string.Empty; // clear typeheader info to avoid lateron comparison with imported instance DB header name
                     typeId         = string.Empty; 
                 }

                 // search for the existing DB definition in currently used libraries ( if DB type is specified or instance of, but we did not find it in the MDD)
                 if (  string.IsNullOrEmpty( typeId) == false
                    && string.IsNullOrEmpty( typeHeaderName) == false
                    && ofBlock == null) {
                     // The base type name may list several candidates separated by ';'. Each is
                     // tried as a library copy in order, and the first that copies wins. Its name
                     // then replaces the list in ofTypeId.
                     string[] ofBlockTypeNamesToImport = ofTypeId.Name.Split (';');
                     for (int i = 0; i < ofBlockTypeNamesToImport.Length; ++i) {
                         ofBlock = CopyLibraryElementToProject (programblocksFolder, ofBlockTypeNamesToImport[i], typeId);
                         if (ofBlock != null) {
                             ofTypeId = new BlockId (ofTypeId.BlockClass, ofTypeId.Number, ofBlockTypeNamesToImport[i]);
                             // The library element can change the data block type and id, and its
                             // result decides whether the block is later marked modified.
                             reCreateDataSetting = AdaptDatablockInfosFromLibraryElement (ofBlock, ref datablockType, ref ofTypeId);
                             break;
                         }
                     }
                 }


                 // Import options are applied for every type except Array, keyed by the block
                 // name.
                 if (datablockType != DatablockType.Array) {
                     HandleOpennessImportOptions(name, plc);
                 }

                 // The searches below run only when no base block was found or copied yet. Each
                 // branch handles one data block type.
                 if (ofBlock == null) {
                     // A global data block has no base type, so non-empty system library version
                     // or element values are refused. A value that is not a string becomes null
                     // through "as" and passes.
                     if (datablockType == DatablockType.Global) {
                         object arrayVersionObj;
                         if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.OfSystemLibVersion", out arrayVersionObj)) {
                             string arrayVersion = arrayVersionObj as string;
                             if (string.IsNullOrEmpty(arrayVersion) == false) {
                                 throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Attribute_Value", (MultilingualText)"OfSystemLibVersion", (MultilingualText)arrayVersion);
                             }
                         }
                         object arrayName;
                         if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.OfSystemLibElement", out arrayName)) {
                             string strArrayName = arrayName as string;
                             if (string.IsNullOrEmpty(strArrayName) == false) {
                                 throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Attribute_Value", (MultilingualText)"OfSystemLibElement", (MultilingualText)strArrayName);
                             }
                         }
                     } else if (datablockType == DatablockType.Array_Instance) {
                         // In external-application mode outside migration, the lookup is handed to
                         // GetOfBlockForOpns. Otherwise the search goes by name first and then by
                         // class and number.
                         if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode) {
                             ofBlock = GetOfBlockForOpns(programblocksFolder, initKeys, BlockClass.Array);
                         } else if (string.IsNullOrEmpty(ofTypeId.Name) == false) {
                             ofBlock = FindBlockByNameSearchInLibrary(programblocksFolder, BlockClass.Array, ofTypeId.Name);
                         } else {
                             if (ofTypeId.BlockClass == BlockClass.Array) {
                                 ICoreObject[] foundArrays = FindBlockByAddressSearchInLibrary (programblocksFolder, ofTypeId.BlockClass, ofTypeId.Number);
                                 // A number search is used only when it matches exactly one array.
                                 // Zero or several matches leave ofBlock null.
                                 if ( foundArrays.Length == 1) {
                                     ofBlock = foundArrays[0];
                                 }
                             }
                         }
                         if (ofBlock != null) {
                             // The found base block can adjust the data block type and id.
                             AdaptDatablockInfosFromLibraryElement(ofBlock, ref datablockType, ref ofTypeId);
                         }
                     } else if (datablockType == DatablockType.UDT_Instance) {
                         // UDT instances have no name search here. Outside external-application
                         // mode only the class-and-number search is used, and again it needs
                         // exactly one match.
                         if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode) {
                             ofBlock = GetOfBlockForOpns(programblocksFolder, initKeys, BlockClass.UDT);
                         } else { 
                             if (ofTypeId.BlockClass == BlockClass.UDT) {
                                 ICoreObject[] foundUdts = FindBlockByAddressSearchInLibrary (programblocksFolder, ofTypeId.BlockClass, ofTypeId.Number);
                                 if (foundUdts.Length == 1) {
                                     ofBlock = foundUdts[0];
                                 }
                             }
                         }
                         if ( ofBlock != null) {
                             AdaptDatablockInfosFromLibraryElement(ofBlock, ref datablockType, ref ofTypeId);
                         }
                     } else if (datablockType == DatablockType.LinkedDB || datablockType == DatablockType.FB_Instance) { // linked DB found as block and transformed to instance DB, but without info about instanced FB/TypeFB in blockfactory
                         if (string.IsNullOrEmpty(ofTypeId.Name) == false) {
                             // FB_Instance is based on an FB; LinkedDB is based on a TypeFB.
                             BlockClass functionOfInstanceDB = (datablockType == DatablockType.FB_Instance) ? BlockClass.FB : BlockClass.TypeFB;
                             if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode) {
                                 ofBlock = GetOfBlockForOpns(programblocksFolder, initKeys, functionOfInstanceDB);
                             } else {
                                 // search first with naming convention instance to typeheader, due to IXRORIO7FB umbuilds in customer projects
                                 object temp2;
                                 // The header-name search runs only when both typeId and
                                 // typeHeaderName are set. The looked-up name is the
                                 // "InstanceOfHeaderName" value with "_LF" appended. If that key
                                 // is missing, the concatenation yields just "_LF".
                                 if (string.IsNullOrEmpty(typeId) == false && string.IsNullOrEmpty(typeHeaderName) == false) {
                                     initKeys.TryGetValue("InstanceOfHeaderName", out temp2);
                                     ofBlock = FindBlockByNameSearchInLibrary(programblocksFolder, functionOfInstanceDB, ((string)temp2 + "_LF"));
                                 }
                                 // block name = instanced block name, other customers only rename .X and let FBType name as before
                                 if (ofBlock == null) {
                                     ofBlock = FindBlockByNameSearchInLibrary(programblocksFolder, functionOfInstanceDB, ofTypeId.Name);
                                 }
                             }
                         }
                         // In external-application mode outside migration, no fallback search
                         // runs. Any result comes only from GetOfBlockForOpns.
                         if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode) {
                         } else {
                             // For FB and TypeFB the number search runs only when the name
                             // searches found nothing.
                             if (ofTypeId.BlockClass == BlockClass.FB && ofBlock == null) {
                                 // For an FB the number search is accepted only with exactly one
                                 // match.
                                 ICoreObject[] foundFBs = FindBlockByAddressSearchInLibrary(programblocksFolder, ofTypeId.BlockClass, ofTypeId.Number);
                                 if (foundFBs.Length == 1) {
                                     ofBlock = foundFBs[0];
                                 }
                             } else if (ofTypeId.BlockClass == BlockClass.TypeFB && ofBlock == null) {
                                 // TypeFB is handled like FB.
                                 ICoreObject[] foundTypeFBs = FindBlockByAddressSearchInLibrary(programblocksFolder, ofTypeId.BlockClass, ofTypeId.Number);
                                 if (foundTypeFBs.Length == 1) {
                                     ofBlock = foundTypeFBs[0];
                                 }
                             }
                         }
                         if (ofBlock != null) {
                             // As in the other branches, the resolved base block can adjust the
                             // type and id.
                             AdaptDatablockInfosFromLibraryElement(ofBlock, ref datablockType, ref ofTypeId);
                         }
                     }
                 }

                 // Set by a "FailSafeLanguage" initializer key. It re-runs the create hook after
                 // the attributes are applied.
                 bool changeAfterCreate = false;

                 DatablockTypeStructure foundDBType = new DatablockTypeStructure (ofTypeId, datablockType.ToBlockHandlingDatablockType());
                 // Every type other than Global or Array needs a resolved base block. When none
                 // was found, up to two feedback entries are logged, if a feedback service exists,
                 // before the method returns or throws.
                 if (foundDBType.Type != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Global && foundDBType.Type != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Array && ofBlock == null) {
                     if (FeedbackService != null) {
                         if (string.IsNullOrEmpty(foundDBType.OfType.Name) == false) {
                             // The missing type is named by its name when known. Otherwise it is
                             // named by class and number, for example "'FB12'".
                             FeedbackService.DefaultContext.Log("FeedbackBlocklogic", "BL_IMPORT_DB_TYPE_NOT_FOUND", DisplayStrategy.Both, new MessageCellParameters(null, '\'' + foundDBType.OfType.Name + '\''));
                         } else {
                             FeedbackService.DefaultContext.Log("FeedbackBlocklogic", "BL_IMPORT_DB_TYPE_NOT_FOUND", DisplayStrategy.Both, new MessageCellParameters(null, string.Format("'{0}{1}'", foundDBType.OfType.BlockClass, foundDBType.OfType.Number)));
                         }
                         FeedbackService.DefaultContext.Log("FeedbackBlocklogic", "BL_IMPORT_BLOCK_NOT_IMPORTED", DisplayStrategy.Both, new MessageCellParameters(null, '\'' + name + '\''));
                     }
                     if (EngineeringState.MigrationMode) {
                         // Migration continues with an erroneous placeholder object rather than
                         // failing the whole run.
                         return CreateErroneousObject(programblocksFolder, m_DataBlockTypeInfo);
                     }
                     throw new UserException("FeedbackBlocklogic", "BL_IMPORT_DB_TYPE_NOT_FOUND", (MultilingualText)foundDBType.OfType.Name);
                 }

                 // Because && binds tighter than ||, the condition has two parts. First, SAFETY_DB
                 // is refused on a non-safety PLC in external-application mode outside migration.
                 // Second, any language other than DB or SAFETY_DB is always refused.
                 if (EngineeringState.ExternalApplicationMode && !EngineeringState.MigrationMode && language == ProgrammingLanguage.SAFETY_DB && !plc.IsSafetyPlc ||
                     language != ProgrammingLanguage.DB && 
                     language != ProgrammingLanguage.SAFETY_DB) {
                     throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedProgrammingLanguage", (MultilingualText)OpnsStaticHelper.GetOpnsLanguageName(language.ToBlockHandlingLanguage()));
                 }

                 // Array data blocks repeat the system library attribute checks made for global
                 // blocks above, because the earlier checks ran only when no base block had been
                 // found.
                 if (datablockType == DatablockType.Array) {
                     object arrayVersionObj;
                     if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.OfSystemLibVersion", out arrayVersionObj)) {
                         string arrayVersion = arrayVersionObj as string;
                         if (string.IsNullOrEmpty(arrayVersion) == false) {
                             throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Attribute_Value", (MultilingualText)"OfSystemLibVersion", (MultilingualText)arrayVersion);
                         }
                     }
                     object arrayName;
                     if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.OfSystemLibElement", out arrayName)) {
                         string strArrayName = arrayName as string;
                         if (string.IsNullOrEmpty(strArrayName) == false) {
                             throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Attribute_Value", (MultilingualText)"OfSystemLibElement", (MultilingualText)strArrayName);
                         }
                     }

                     BlockCreateParams createParams = new BlockCreateParams( programblocksFolder, name, number);

                     // In the HmiNortaVel Openness API the internal data and the datatype must be transported as one object
                     // Unfortunately they did this before in the BlockFactory.
                     // Alternatively they should have decided to define an implicit order between BlockCreateParams class and DbType
                     // so DataType will always be transferred as the first argument...

                     if (sourceData["InternalData"] != null) {
                         // On the array path the internal data goes into the initializer itself,
                         // not into a separate parameter collection.
                         initKeys.Add("InternalData", sourceData["InternalData"]);
                     }

                     // Only when the current engineering version is older than the compared
                     // project version must an array DB state a memory layout. A missing
                     // "Optimization" key keeps UNSET and throws.
                     if (EngineeringState.MigrationMode == false && EngineeringState.ExternalApplicationMode && EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V16_00) < 0) {
                         var arrayOptimizedData = Optimization.UNSET;
                         if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.Optimization", out temp)) {
                             arrayOptimizedData =  (Optimization)temp;
                         }

                         if (arrayOptimizedData == Optimization.UNSET) {
                             throw new UserException("FeedbackOpenness", "Openness_FeedBack_ArrayDBMemoryLayoutError", (MultilingualText)arrayOptimizedData.ToString());
                         }
                     }

                     block = CreateArrayDataBlock(initKeys, createParams);
                     // The array block is created first and then refused if its PLC scope is not
                     // the standard PLC.
                     if (block != null && block.PLC.PlcScope         != PlcScope.StandardPLC)
                     {
                         throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportDB_WrongType", (MultilingualText)datablockType.ToString(), (MultilingualText)String.Empty);
                     }
                 } else {
                     
                     // Collects the extra parameters for CreateDatablock. It stays null when none
                     // of the conditions below apply.
                     NameObjectCollection internalDataParams = null;
                     // In the HmiNortaVel Openness API the internal data and the datatype must be transported as one object
                     // Unfortunately they did this before in the BlockFactory.
                     // Alternatively they should have decided to define an implicit order between BlockCreateParams class and DbType
                     // so DataType will always be transferred as the first argument...
                     if (sourceData["InternalData"] != null) {
                         internalDataParams = new NameObjectCollection();
                         internalDataParams.Add("InternalData", sourceData["InternalData"]);
                     }
                     // This assignment creates a new collection, replacing any one built just
                     // above. When AutoNumber is present in create-action mode, only the
                     // "Autonumber" entry is passed on.
                     if (IsOpnsCreateActionMode() && initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.AutoNumber", out temp)) {
                         // We do always have an internal data param, because AutoNumber is not enough to be a true InternalData object
                         internalDataParams = new NameObjectCollection();
                         internalDataParams.Add( "Autonumber", temp);
                     }

                     // The fail-safe type postfix is added only when no other internal parameters
                     // were collected.
                     if (internalDataParams == null && OpnsUtilities.IsFailSafeLanguage(language.ToBlockHandlingLanguage())  && EngineeringState.ExternalApplicationMode && !EngineeringState.MigrationMode) {
                         internalDataParams = new NameObjectCollection();
                         internalDataParams.Add("TypePostfix", s_FailsafeBlockTypePostfix);
                     }

                     if (!EngineeringState.MigrationMode && EngineeringState.ExternalApplicationMode) {
                         if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.Optimization", out temp)) {
                             // The optimized block access flag is true only for Optimization.ON.
                             // Any other value stores false. It is added to whichever collection
                             // already exists.
                             var optimization = (Optimization)temp;
                             if (internalDataParams == null) {
                                 internalDataParams = new NameObjectCollection();
                             }
                             internalDataParams[InternalUtilities.AsString(BlockAttribute.OPTIMIZED_BLOCK_ACCESS)] =
                                 (optimization == Optimization.ON);
                         }
                     }
                     // The base block and the converted language are passed on together with any
                     // collected parameters.
                     block = CreateDatablock(programblocksFolder, name, number, ofBlock, language.ToBlockHandlingLanguage(), internalDataParams);
                 }

                 if (block == null) {
                     return null;
                 }

                 // Runs after creation, so a technological data block is refused once it already
                 // exists.
                 CheckForDataBlockIsSupported(block.CoreObject, initKeys);

                 // All attribute writes, the create hook and the change state update happen inside
                 // the scope returned by LockoutChanges on the block's time stamps.
                 using (block.TimeStamps.LockoutChanges()) {
                     IPropertyContainer attributes = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcExtensions.GetService<IPropertyContainer>(block);
                     if (attributes != null) {
                         object splNamespacePropertyValue;
                         if (initKeys.TryGetValue("PlcLanguages.BlockLogic.Block.SplNamespace", out splNamespacePropertyValue)) {
                             var stringPropertyValue = Convert.ToString(splNamespacePropertyValue);
                             // A non-empty namespace first requires that the object is not under
                             // default init, then is checked and set.
                             if (stringPropertyValue.IsNotEmpty()) {
                                 ThrowNotSupportedExceptionIfCoreObjectIsUnderDefaultInit(block.CoreObject);
                                 ValidateAndSetNamespace(attributes, "PlcLanguages.BlockLogic.Block.SplNamespace", stringPropertyValue);
                             }
                         }
                         // Each initializer key is applied. A few keys get special handling, and
                         // every other key goes through SetAttribute.
                         foreach (string attribute in initKeys.Keys) {
                             if(attribute == "Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockData.TargetContext") { // openness migration of legacy libraries
                                 // The key's value is ignored. Its presence alone switches the
                                 // target context to the library target group.
                                 block.TargetContext = TargetContextUtilities.TargetGroupToTargetContext(TargetGroup.TIA_LIBRARY);
                             } else if (attribute == "FailSafeLanguage") {
                                 // Only a defined language name changes the block language.
                                 // changeAfterCreate is set whenever the key is present, even if
                                 // the name is not defined.
                                 if (Enum.IsDefined(typeof(ProgrammingLanguage), initKeys[attribute])) {
                                     block.Language = (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage), (string)initKeys[attribute]);
                                 }
                                 changeAfterCreate = true;
                             } else if (attribute == "LoadableBinary") {
                                 Scripting_CreateLoadableBinary(block,(string)initKeys[attribute]);
                             } else if (attribute == "CompileStatus") {
                                 // This overwrites any earlier value of reCreateDataSetting,
                                 // including one set from a library element. Only "OutOfDate", in
                                 // any case, yields true.
                                 reCreateDataSetting = ((string)initKeys[attribute]).Equals("OutOfDate", StringComparison.InvariantCultureIgnoreCase);
                             } else {
                                 SetAttribute(initKeys, block, attributes, attribute);
                             }
                         }
                         // Dynamic attributes are checked after the plain keys, using the final
                         // data block type.
                         CheckAndSetDynamicAttributesOpns(attributes, initKeys, datablockType.ToBlockHandlingDatablockType(), block);
                     }
                     if (changeAfterCreate == true) {
                         // The create hook runs again in the import context so it sees the changed
                         // fail-safe language.
                         InternalUtilities.ExecuteCreateHook(block, HookingContext.Import);
                     }
                     if (reCreateDataSetting == true) {
                         // Marking the block modified means its data is created again later.
                         block.CurrentChangeState = ChangeState.MODIFIED;
                     }
                 }
             }

             // Reaching this line without entering the creation branch gives null.
             return (block != null) ? block.CoreObject : null;
        }

        /// <summary>
        /// Throws DataBlockCreationNotAllowedException when the created object is a technological
        /// data block. The message carries the "InstanceTypeName" value, which is null when that
        /// key is missing. Any other object passes without effect.
        /// </summary>
        private void CheckForDataBlockIsSupported(ICoreObject coreObject, Dictionary<string, object> initData)
       {
           if (coreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
            {
               object instanceName;
               initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.InstanceTypeName", out instanceName);
               throw new DataBlockCreationNotAllowedException("FeedbackOpenness", "Openness_Fbk_CreateActionNotSupportedForTechnologicalBlocks",(MultilingualText)(string)instanceName);
            }
        }

    }
}
