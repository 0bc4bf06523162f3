/*
 * Loads the XML compiler descriptions from the packaged compiler folder on attach, checks and
 * merges them, and builds one in-memory description per PLC scope listing the programming
 * languages, block types, postfixes, hook and language-service ids and compile-unit compilers it
 * allows. Attach drives a fixed order: per-file version checks, merge, validation, consistency
 * checks on the merged document, building TargetDescription objects, adding hard-coded postfixes,
 * and a postfix/id conflict check that must pass or attach fails. The XML document, namespace
 * manager and conflict dictionaries are released afterwards, so only the TargetDescription list
 * and the parallel postfix/id lists remain. Most public queries then turn a controller, block or
 * compile unit into a PLC scope string, find that scope's TargetDescription by linear search and
 * answer from its IecplObjectDefinition or CompileUnitDefinition entries, usually with an empty
 * string, null or 0 when nothing matches.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
using static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClassConversion;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.Basics.Diagnostics;
    using Siemens.Automation.Basics.Log.MessageService;
    using Siemens.Automation.Basics.PackagingService;
    using Siemens.Automation.Basics.Xml;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library.BL;
    using Siemens.Automation.CommonServices.Library.Log;
    using Siemens.Automation.CommonServices.Logging;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.Execution;
    using Siemens.Automation.Execution.Plugin;
    using Siemens.Automation.Execution.SystemLocations;
    using Siemens.Automation.Features;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Conversion;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.UI;
    using Siemens.Welrator.Lang.Block.Compiler;
    using Siemens.Welrator.Lang.BlockHandling;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockLogic;
    using Siemens.Welrator.Lang.Documents.CrossReference;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.SwTarget;
    using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using static Siemens.Welrator.PlcLanguages.StringDefs;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
    using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions;
    using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

    /// <summary>
    /// Compiler Description Service class for all PLC families.
    /// </summary>
    internal sealed partial class CompilerDescriptionService : DlcBase, ICompilerDescriptionService, IProgrammingLanguageService, ICompilerDescriptionPlugIn, IDebugDescriptionService, ISubtypeIdentifier, ICompilerDescriptionUpgradeHook
    {

        #region Constants

        /// <summary>
        /// Group name: Standard
        /// </summary>
        private const string c_GroupNameStandard = "Standard";

        /// <summary>
        /// Create Hook for compiler description
        /// </summary>
        private const string c_IECPLCreateHook = "IECPLCreateHook";

        /// <summary>
        /// Delete Hook for compiler description
        /// </summary>
        private const string c_IECPLDeleteHook = "IECPLDeleteHook";

        /// <summary>
        /// Compare Hook for compiler description
        /// </summary>
        private const string c_IECPLCompareHook = "IECPLCompareHook";

        /// <summary>
        /// Convert Hook for compiler description
        /// </summary>
        private const string c_IECPLConvertHook = "IECPLConvertHook";

        /// <summary>
        /// Open mode Hook for compiler description
        /// </summary>
        private const string c_IECPLOpenModeHook = "IECPLOpenModeHook";

        /// <summary>
        /// Copy Hook for compiler description
        /// </summary>
        private const string c_IECPLCopyHook = "IECPLCopyHook";

        /// <summary>
        /// Online Extension Hook for compiler description
        /// </summary>
        private const string c_IECPLOnlineExtensionHook = "IIECPLOnlineExtensionHook";

        /// <summary>
        /// Quick Compare Hook for compiler description
        /// </summary>
        private const string c_IECPLQuickCompareHook = "IECPLQuickCompareHook";

        /// <summary>
        /// Result type of block compiler
        /// </summary>
        private const string c_BlockCompiler = "BlockCompiler";

        /// <summary>
        /// Result type of DebugBlockSupplier
        /// </summary>
        private const string c_DebugBlockSupplier = "DebugBlockSupplier";

        /// <summary>
        /// Result type of unit compiler
        /// </summary>
        private const string c_UnitCompiler = "UnitCompiler";

        /// <summary>
        /// Result type of DebugUnitSupplier
        /// </summary>
        private const string c_DebugUnitSupplier = "DebugUnitSupplier";

        /// <summary>
        /// XML Path for the element "CompileDescriptions"
        /// </summary>
        private const string c_XmlPathCompileDescriptions = "/mstns:CompileDescriptions";

        /// <summary>
        /// XML Attribute for the element "Version"
        /// </summary>
        private const string c_XmlAttributeVersion = "Version";

        /// <summary>
        /// XML Path for the element "ProgrammingLanguage"
        /// </summary>
        private const string c_XmlPathProgrammingLanguage =
            "/mstns:CompileDescriptions/mstns:LanguageDefinitions/mstns:ProgrammingLanguage";

        /// <summary>
        /// XML Attribute for the element "Name"
        /// </summary>
        private const string c_XmlAttributeName = "Name";

        /// <summary>
        /// XML Attribute for the element "Id"
        /// </summary>
        private const string c_XmlAttributeId = "Id";

        /// <summary>
        /// XML Attribute for the element "CreateableUI"
        /// </summary>
        private const string c_XmlAttributeCreateableUI = "CreateableUI";

        /// <summary>
        /// XML Attribute for the element "BlockTypes"
        /// </summary>
        private const string c_XmlAttributeBlockTypes = "BlockTypes";

        /// <summary>
        /// XML Attribute for the element "SwitchTo"
        /// </summary>
        private const string c_XmlAttributeSwitchTo = "SwitchTo";

        /// <summary>
        /// XML Attribute for the element "BlockTypePostfix"
        /// </summary>
        private const string c_XmlAttributeBlockTypePostfix = "BlockTypePostfix";

        /// <summary>
        /// XML Attribute for the element "BlockTypePostfixId"
        /// </summary>
        private const string c_XmlAttributeBlockTypePostfixId = "BlockTypePostfixId";

        /// <summary>
        /// XML Attribute for the element "ResourceInfo"
        /// </summary>
        private const string c_XmlPathResourceInfo = "mstns:ResourceInfo";

        /// <summary>
        /// XML Attribute for the element "ResourceId"
        /// </summary>
        private const string c_XmlAttributeResourceId = "ResourceId";

        /// <summary>
        /// XML Attribute for the element "ResourceType"
        /// </summary>
        private const string c_XmlAttributeResourceType = "ResourceType";

        /// <summary>
        /// XML Attribute for the element "ResourceAssembly"
        /// </summary>
        private const string c_XmlAttributeResourceAssembly = "ResourceAssembly";

        /// <summary>
        /// XML Path for the element "GroupInfo"
        /// </summary>
        private const string c_XmlPathGroupInfo =
            "/mstns:CompileDescriptions/mstns:LanguageDefinitions/mstns:ProgrammingLanguage/mstns:GroupInfo";

        /// <summary>
        /// XML Path for the element "GroupInfo"
        /// </summary>
        private const string c_XmlElementGroupInfo = "mstns:GroupInfo";

        /// <summary>
        /// XML Attribute for the element "GroupInfos"
        /// </summary>
        private const string c_XmlAttributeGroupInfoName = "Name";

        /// <summary>
        /// XML Attribute for the element "ServiceId"
        /// </summary>
        private const string c_XmlAttributeGroupInfoServiceId = "ServiceId";

        /// <summary>
        /// XML Path for the element "IECPLCreateHook"
        /// </summary>
        private const string c_XmlPathCreateHook = "mstns:IECPLCreateHook";

        /// <summary>
        /// XML Path for the element "IECPLDeleteHook"
        /// </summary>
        private const string c_XmlPathDeleteHook = "mstns:IECPLDeleteHook";

        /// <summary>
        /// XML Path for the element "IECPLCompareHook"
        /// </summary>
        private const string c_XmlPathCompareHook = "mstns:IECPLCompareHook";

        /// <summary>
        /// XML Path for the element "IECPLConvertHook"
        /// </summary>
        private const string c_XmlPathConvertHook = "mstns:IECPLConvertHook";

        /// <summary>
        /// XML Path for the element "IECPLOpenModeHook"
        /// </summary>
        private const string c_XmlPathOpenModeHook = "mstns:IECPLOpenModeHook";

        /// <summary>
        /// XML Path for the element "IECPLCopyHook"
        /// </summary>
        private const string c_XmlPathCopyHook = "mstns:IECPLCopyHook";

        /// <summary>
        /// XML Path for the element "IECPLOnlineExtensionHook"
        /// </summary>
        private const string c_XmlPathOnlineExtensionHook = "mstns:IECPLOnlineExtensionHook";

        /// <summary>
        /// XML Path for the element "IECPLQuickCompareHook"
        /// </summary>
        private const string c_XmlPathQuickCompareHook = "mstns:IECPLQuickCompareHook";

        /// <summary>
        /// XML Path for the element "LanguageService"
        /// </summary>
        private const string c_XmlPathLanguageService = "mstns:LanguageService";

        /// <summary>
        /// XML Attribute for the element "Type"
        /// </summary>
        private const string c_XmlAttributeType = "Type";

        /// <summary>
        /// XML Attribute for the element "ServiceId"
        /// </summary>
        private const string c_XmlAttributeServiceId = "ServiceId";

        /// <summary>
        /// XML Attribute for the element "SingletonBlock"
        /// </summary>
        private const string c_XmlAttributeSingletonBlock = "SingletonBlock";

        /// <summary>
        /// XML Path for the element "BlockCompiler"
        /// </summary>
        private const string c_XmlPathBlockCompiler = "mstns:BlockCompiler";

        /// <summary>
        /// XML Path for the element "DebugBlockSupplier"
        /// </summary>
        private const string c_XmlPathDebugBlockSupplier = "mstns:DebugBlockSupplier";

        /// <summary>
        /// XML Path for the element "CompileUnit"
        /// </summary>
        private const string c_XmlPathCompileUnit = "/mstns:CompileDescriptions/mstns:CompileUnitDefinitions/mstns:CompileUnit";

        /// <summary>
        /// XML Attribute for the element "ProgrammingLanguage"
        /// </summary>
        private const string c_XmlAttributeProgrammingLanguage = "ProgrammingLanguage";

        /// <summary>
        /// XML Attribute for the element "ProgrammingContext"
        /// </summary>
        private const string c_XmlAttributeProgrammingContext = "ProgrammingContext";

        /// <summary>
        /// XML Attribute for the element "BasedOnLanguage"
        /// </summary>
        private const string c_XmlAttributeBasedOnLanguage = "BasedOnLanguage";

        /// <summary>
        /// XML Element for the element "UnitCompiler"
        /// </summary>
        private const string c_XmlElementUnitCompiler = "UnitCompiler";

        /// <summary>
        /// XML Element for the element "DebugUnitSupplier"
        /// </summary>
        private const string c_XmlElementDebugUnitSupplier = "DebugUnitSupplier";

        /// <summary>
        /// XML Element for the element "LanguageService"
        /// </summary>
        private const string c_XmlElementCompileUnitLanguageService = "LanguageService";

        /// <summary>
        /// XML Path for the element "Target"
        /// </summary>
        private const string c_XmlPathTarget = "/mstns:CompileDescriptions/mstns:TargetList/mstns:Target";

        /// <summary>
        /// XML Attribute for the element "Family"
        /// </summary>
        private const string c_XmlAttributeFamily = "Family";

        /// <summary>
        /// XML Attribute for the element "Group"
        /// </summary>
        private const string c_XmlAttributeGroup = "Group";

        /// <summary>
        /// XML Relative Path for the element "LanguageDefinition"
        /// </summary>
        private const string c_XmlRelPathLanguageDefinition = "mstns:LanguageDefinition";

        /// <summary>
        /// XML Relative Path for the element "CompileUnitDefinition"
        /// </summary>
        private const string c_XmlRelPathCompileUnitDefinition = "mstns:CompileUnitDefinition";

        /// <summary>
        /// XML Attribute for the element "ref"
        /// </summary>
        private const string c_XmlAttributeRef = "ref";

        /// <summary>
        /// XML Path for the element "Target"
        /// </summary>
        internal const string XmlPathTarget = "/mstns:CompileDescriptions/mstns:TargetList/mstns:Target";

        /// <summary>
        /// XML Attribute for the element "Family"
        /// </summary>
        internal const string XmlAttributeFamily = "Family";

        /// <summary>
        /// XML Attribute for the element "Group"
        /// </summary>
        internal const string XmlAttributeGroup = "Group";

        /// <summary>
        /// XML Relative Path for the element "LanguageDefinition"
        /// </summary>
        internal const string XmlRelPathLanguageDefinition = "mstns:LanguageDefinition";

        /// <summary>
        /// XML Relative Path for the element "CompileUnitDefinition"
        /// </summary>
        internal const string XmlRelPathCompileUnitDefinition = "mstns:CompileUnitDefinition";

        /// <summary>
        /// XML Attribute for the element "ref"
        /// </summary>
        internal const string XmlAttributeRef = "ref";

        /// <summary>
        /// XML Relative Path for the element "ProgrammingLanguage"
        /// </summary>
        internal const string XmlRelPathProgrammingLanguage = "mstns:ProgrammingLanguage";

        /// <summary>
        /// XML Relative Path for the element "Target"
        /// </summary>
        internal const string XmlRelPathTarget = "mstns:Target";

        /// <summary>
        /// XML Relative Path for the element "CompileUnit"
        /// </summary>
        internal const string XmlRelCompileUnit = "mstns:CompileUnit";
        #endregion

        #region Private fields

        /// <summary>
        /// Feature-filtered merged description, set by CheckMergedXml and read by
        /// InitializeTargetDescriptions, the Fill methods and CompareTargets.
        /// InitializeTargetDescriptions sets it back to null, so none of those readers may run
        /// after attach.
        /// </summary>
        private SecureXmlDocument m_XmlDocument;

        /// <summary>
        /// One entry per distinct Family attribute, in the order the families first appear in the
        /// merged TargetList. GetTargetDescription searches it by exact scope string, and the first
        /// initialization pass keeps the scopes unique.
        /// </summary>
        private readonly List<TargetDescription> m_TargetDescriptions = new List<TargetDescription>();

        /// <summary>
        /// Parallel to m_BlockTypePostfixId: index i pairs a postfix with its id. Postfixes from
        /// the XML come first and the hard-coded ones are appended afterwards. Lookups use IndexOf,
        /// so the first entry for a postfix or an id wins.
        /// </summary>
        private readonly List<string> m_BlockTypePostfix = new List<string>();

        /// <summary>
        /// Ids parallel to m_BlockTypePostfix, where 0 means the XML gave no BlockTypePostfixId.
        /// Both lists must grow by one Add each, or every index-based lookup in
        /// GetBlockTypePostfixId and GetSubtypeString goes out of step.
        /// </summary>
        private readonly List<int> m_BlockTypePostfixId = new List<int>();

        /// <summary>
        /// Cached block type postfixes per PLC scope and programming language, used by GetSubtypeString.
        /// </summary>
        private readonly PEDictionary<string, string> m_OnlineClassicPostfixes = new PEDictionary<string, string>();

        // Check dictionaries
        private List<string> m_PostfixesWithoutId = new List<string>();
        /// <summary>
        /// Maps a non-zero id that ManagePostfixRelations saw for more than one postfix to every
        /// such postfix. A non-empty map makes CheckPostfixRelations fail. It is set to null at the
        /// end of initialization.
        /// </summary>
        private PEDictionary<int, List<string>> m_IdToPostfix = new PEDictionary<int, List<string>>();
        /// <summary>
        /// Maps a postfix that was declared with more than one id to each id seen, with 0 counting
        /// as an id here. A non-empty map makes CheckPostfixRelations fail. It is set to null at
        /// the end of initialization.
        /// </summary>
        private PEDictionary<string, List<int>> m_PostfixToId = new PEDictionary<string, List<int>>();

        /// <summary>
        /// Binds the mstns prefix used in every XPath constant to the description namespace. It is
        /// created in CheckMergedXml and cleared together with m_XmlDocument in
        /// InitializeTargetDescriptions.
        /// </summary>
        private XmlNamespaceManager m_NamespaceManager;

        #endregion

        /// <summary>
        /// Wraps an XmlException or XmlSchemaException raised while reading or merging one file.
        /// The message names the file that failed, and the original error stays as the inner
        /// exception.
        /// </summary>
        [Serializable]
        private sealed class CompilerDescriptionServiceDataProcessingException : CompilerDescriptionServiceException
        {
            internal CompilerDescriptionServiceDataProcessingException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }

        #region DlcBase members

        /// <summary>
        /// Get called by Attach after merging successfully.
        /// </summary>
        protected override void Attach()
        {
            // All descriptions are read, merged, checked and indexed here in one pass. Any
            // BlockLogicException or wrapped XML error escapes Attach, and every query method
            // assumes this pass has completed.
            this.InitializeCompilerDescriptionService();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes all XML files and the TargetDescription list.
        /// </summary>
        private void InitializeCompilerDescriptionService()
        {
            // The packaged folder is opened once and disposed after the last stream has been read.
            // A null handle means the folder cannot be reached, and initialization stops with a
            // BlockLogicException.
            using (IPackagingService packagingService = PackagingAccess.Open(
                "Data\\IECPL\\BlockLogic\\Compiler"))
            {
                if (packagingService == null)
                {
                    throw new BlockLogicException("Error in compiler description: PackagingAccess could not access compiler meta folder");
                }

                // When the folder holds no *.xml file the whole block is skipped. No descriptions
                // are built, every later scope lookup returns null, and only the cleanup at the
                // end runs.
                var files = packagingService.GetFiles("*.xml");
                if (files.Length != 0)
                {
                    // The three MergeNodes entries name the subtrees that are combined across
                    // files: language definitions, compile unit definitions and the target list.
                    var xmlMerger = new XmlMerger();
                    xmlMerger.Caller = nameof(CompilerDescriptionService);
                    xmlMerger.MergeNodes.Add("LanguageDefinitions", "/mstns:CompileDescriptions/mstns:LanguageDefinitions");
                    xmlMerger.MergeNodes.Add("CompileUnitDefinitions", "/mstns:CompileDescriptions/mstns:CompileUnitDefinitions");
                    xmlMerger.MergeNodes.Add("TargetList", "/mstns:CompileDescriptions/mstns:TargetList");
                    xmlMerger.EmbeddedSchema = true;

                    // Per-file version checks run before any merging, so a bad file is reported
                    // under its own name. They are skipped while a PLC library is being generated,
                    // and then only the merged result is validated.
                    if (!ApplicationContext<PlcLibraryGeneration>.IsRunning)
                    {
                        // Check each file on its own unless a PLC library is generated
                        foreach (var file in files)
                        {
                            // Only XML parse and schema errors are wrapped with the file name. A
                            // BlockLogicException from the version check passes through unchanged.
                            try
                            {
                                // The stream is closed also when CheckSingleCompilerDescription
                                // throws; the exception leaves the loop and the service fails to
                                // attach.
                                using (var stream = packagingService.OpenStream(file))
                                {
                                    // The same merger instance is used for these checks and,
                                    // afterwards, for the real merge that starts with the first
                                    // file.
                                    CheckSingleCompilerDescription(xmlMerger, stream, file);
                                    stream.Close();
                                }
                            }
                            catch (XmlException e)
                            {
                                throw new CompilerDescriptionServiceDataProcessingException("Exception while processing and checking file: " + file, e);
                            }
                            catch (System.Xml.Schema.XmlSchemaException e)
                            {
                                throw new CompilerDescriptionServiceDataProcessingException("Exception while processing and checking file: " + file, e);
                            }
                        }
                    }

                    // The first file is loaded with the schema resource and the description
                    // namespace and forms the base into which the remaining files are merged. The
                    // order returned by GetFiles therefore decides which file is the base.
                    using (var mergeStream = packagingService.OpenStream(files[0]))
                    {
                        xmlMerger.Load(
                            mergeStream,
                            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.Simatic-Lang-BlockLogic-Compiler-V1_1.xsd",
                            "mstns",
                            "http://www.vendor.example/automation/IECPL/BlockLogic/");
                        mergeStream.Close();
                    }

                    // Merge other compile description data (*.xml) within first found meta folder
                    for (int i = 1; i < files.Length; i++)
                    {
                        // Every file after the first is merged in turn. A parse or schema failure
                        // names the file being merged and stops initialization.
                        var file = files[i];
                        try
                        {
                            using (var mergeStream = packagingService.OpenStream(file))
                            {
                                xmlMerger.MergeXmlStream(mergeStream);
                                mergeStream.Close();
                            }
                        }
                        catch (XmlException e)
                        {
                            throw new CompilerDescriptionServiceDataProcessingException("Exception while processing and merging file: " + file, e);
                        }
                        catch (System.Xml.Schema.XmlSchemaException e)
                        {
                            throw new CompilerDescriptionServiceDataProcessingException("Exception while processing and merging file: " + file, e);
                        }
                    }

                    // Validates the combined document. This also covers the case where the
                    // per-file checks above were skipped.
                    xmlMerger.ValidateXmlDocument(xmlMerger.MergedDocument);

                    // Check Xml (languages, compile units, targets, group infos)
                    CheckMergedXml(xmlMerger.NameTable, xmlMerger.Xml);

                    // Initialize compile description dictionaries
                    InitializeTargetDescriptions();

                    // Initialize additional block type postfixes (hardcoded)
                    InitializeAdditionalBlockTypePostfixes();

                    // Check if all postfixes has the right assigned postfix id
                    if (!CheckPostfixRelations(out string message))
                    {
                        // The message from CheckPostfixRelations lists every conflicting id,
                        // conflicting postfix and missing id together, so one failure shows all
                        // postfix problems at once.
                        throw new BlockLogicException(message);
                    }
                }
            }

            // No longer needed, free memory
            m_IdToPostfix = null;
            // After these assignments ManagePostfixRelations and CheckPostfixRelations would
            // dereference null. Both may only run during initialization, which is the only place
            // they are called.
            m_PostfixToId = null;
            m_PostfixesWithoutId = null;
        }

        /// <summary>
        /// Checks a single compiler description xml stream for version mismatch
        /// </summary>
        private static void CheckSingleCompilerDescription(XmlMerger xmlMerger, Stream checkStream, string checkName)
        {
            // Loads the single file without a schema, only to read its root. If the merger yields
            // no document, nothing is checked here and the file is left to the later merge.
            xmlMerger.Load(checkStream, string.Empty, "mstns", "http://www.vendor.example/automation/IECPL/BlockLogic/");
            if (xmlMerger.MergedDocument == null)
            {
                return;
            }

            // A fresh manager over the merger's name table binds mstns so that the root XPath can
            // be evaluated.
            var nsm = new XmlNamespaceManager(xmlMerger.NameTable);
            nsm.AddNamespace("mstns", "http://www.vendor.example/automation/IECPL/BlockLogic/");

            var nodeListCompileDescription = xmlMerger.MergedDocument.SelectNodes(
                c_XmlPathCompileDescriptions, nsm);

            if (nodeListCompileDescription == null)
            {
                throw new BlockLogicException(
                    "The compiler description file \"" + checkName + "\" has no root element.");
            }

            // An empty result means the root is not CompileDescriptions. That case passes silently
            // here and is caught later by validation of the merged document.
            if (nodeListCompileDescription.Count >= 1)
            {
                xmlMerger.XmlSchema = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.Simatic-Lang-BlockLogic-Compiler-V1_1.xsd";
                // The Version attribute is read without a null check, so the root element must
                // carry it.
                string checkVersion = nodeListCompileDescription[0].Attributes[c_XmlAttributeVersion].Value;

                // Only the exact text "1.1" is accepted. Values such as "1.10" or " 1.1" fall into
                // the failure branch.
                if (checkVersion == "1.1")
                {
                    // Valid version
                    xmlMerger.ValidateXmlDocument(xmlMerger.MergedDocument);
                }
                else
                {
                    // Validation is still attempted so that the message can say whether the
                    // content also breaks the schema. Only XmlSchemaValidationException is caught
                    // for that, and the method throws in every outcome of this branch.
                    string schemaError = string.Empty;

                    try
                    {
                        // Check at least if file is valid against newest schema and is only wrongly set with version level
                        xmlMerger.ValidateXmlDocument(xmlMerger.MergedDocument);
                    }
                    catch (System.Xml.Schema.XmlSchemaValidationException validationError)
                    {
                        schemaError = "\n\nFurthermore the file is not valid against the schema \"Simatic-Lang-BlockLogic-Compiler-V1_1.xsd\"\n\nReason: " + validationError.Message;
                    }

                    throw new BlockLogicException(
                        "The compiler description \"" + 
                        checkName + 
                        "\" has an invalid version number." +
                        "\n\nCurrent value: \"" + checkVersion + "\"" +
                        "\nExpected value: \"1.1\"" +
                        schemaError +
                        "\n\n=> Adaptation of the description file is needed, because from IxsaLor V14 files must be validatable against schema 1.1");
                }
            }
        }

        /// <summary>
        /// Checks Xml (languages, compile units, targets, group infos).
        /// </summary>
        private void CheckMergedXml(XmlNameTable nameTable, string xml)
        {
            // The document is rebuilt from the merged XML text through FeatureAwareXmlReader, with
            // FeatureSet.Current and the two element names listed. This filtered document, not the
            // merger's, is what every later initialization step reads.
            m_XmlDocument = new SecureXmlDocument();
            using (var reader = FeatureAwareXmlReader.Create(
                SecureXmlTextReader.Create(new StringReader(xml)), 
                FeatureSet.Current,
                new HashSet<string>
                {
                    "CompileUnitDefinition", 
                    "LanguageDefinition",
                }))
            {
                m_XmlDocument.Load(reader);
            }

            // The manager uses the merger's name table and is kept in a field because
            // InitializeTargetDescriptions, the Fill methods and CompareTargets evaluate XPaths
            // with it.
            m_NamespaceManager = new XmlNamespaceManager(nameTable);
            m_NamespaceManager.AddNamespace("mstns", "http://www.vendor.example/automation/IECPL/BlockLogic/");

            var programmingLanguages = m_XmlDocument.SelectNodes(c_XmlPathProgrammingLanguage, m_NamespaceManager);
            var targetList = m_XmlDocument.SelectNodes(XmlPathTarget, m_NamespaceManager);
            var compileUnits = m_XmlDocument.SelectNodes(c_XmlPathCompileUnit, m_NamespaceManager);
            // Languages and targets are mandatory. Compile units may be absent, and their loops
            // below then do nothing.
            if (programmingLanguages == null || programmingLanguages.Count == 0)
            {
                throw new BlockLogicException("Error in compiler description: No programming languages defined");
            }

            if (targetList == null || targetList.Count == 0)
            {
                throw new BlockLogicException("Error in compiler description: No targets defined");
            }

            // Check Xml (languages, ressources, ...)
            var languageCheckList = new List<string>();
            // Language names must be unique across all merged files. Later the Fill step matches
            // each LanguageDefinition ref value against these names.
            foreach (XmlNode programmingLanguage in programmingLanguages)
            {
                if (programmingLanguage.Attributes[c_XmlAttributeName] == null)
                {
                    throw new BlockLogicException("Error in compiler description: Programming language without name attribut defined");
                }

                var currentName = programmingLanguage.Attributes[c_XmlAttributeName].Value;
                if (!languageCheckList.Contains(currentName))
                {
                    languageCheckList.Add(currentName);
                }
                else
                {
                    throw new BlockLogicException("Error in compiler description: Multiple language definition (" + currentName + ")");
                }

                if (programmingLanguage.Attributes[c_XmlAttributeId] == null)
                {
                    throw new BlockLogicException("Error in compiler description: Programming language without id attribut defined");
                }

                // Enum.Parse accepts the Id as a member name or as a number, but
                // FillIecplObjectDefinitions later reads it with int.Parse, so only a numeric Id
                // gets through both steps. A number that matches no member parses, becomes its
                // digits through ToString, and IsDefined then rejects it because those digits are
                // not a member name. Text that is neither a name nor a number throws from
                // Enum.Parse.
                currentName = programmingLanguage.Attributes[c_XmlAttributeId].Value;

                // Parse must be succeed, otherwise there a problem with CLR metadata ...
                string strEnumName = Enum.Parse(typeof(ProgrammingLanguage), currentName).ToString();

                // Check for programming language names in enum definition
                if (!Enum.IsDefined(typeof(ProgrammingLanguage), strEnumName))
                {
                    throw new BlockLogicException("Error in compiler description: Programming language " + strEnumName + " not defined in enum");
                }

                // Check for valid block type postfix id
                if (programmingLanguage.Attributes[c_XmlAttributeBlockTypePostfixId] != null)
                {
                    // The id must parse with int.Parse, or a FormatException escapes. It must also
                    // be positive and round-trip exactly: "7" passes, while "07", "+7" and "0" are
                    // rejected.
                    currentName = programmingLanguage.Attributes[c_XmlAttributeBlockTypePostfixId].Value;
                    var postfixId = int.Parse(currentName);
                    if (postfixId <= 0 || postfixId.ToString(CultureInfo.InvariantCulture) != currentName)
                    {
                        throw new BlockLogicException("Error in compiler description: Programming language " + strEnumName + " with invalid BlockTypePostfixId");
                    }
                }
            }

            var compileUnitList = new List<string>();
            // Compile unit names must be unique. Their ProgrammingLanguage and optional
            // BasedOnLanguage attributes are checked like language Ids, and
            // FillCompileUnitDefinitions later reads both with int.Parse.
            foreach (XmlNode compileUnit in compileUnits)
            {
                if (compileUnit.Attributes[c_XmlAttributeName] == null)
                {
                    throw new BlockLogicException("Error in compiler description: Compile unit without name attribut defined");
                }

                var currentName = compileUnit.Attributes[c_XmlAttributeName].Value;
                if (!compileUnitList.Contains(currentName))
                {
                    compileUnitList.Add(currentName);
                }
                else
                {
                    throw new BlockLogicException("Error in compiler description: Multiple compile unit definition (" + currentName + ")");
                }

                if (compileUnit.Attributes[c_XmlAttributeProgrammingLanguage] == null)
                {
                    throw new BlockLogicException("Error in compiler description: Compile unit without programming language attribut defined");
                }

                currentName = compileUnit.Attributes[c_XmlAttributeProgrammingLanguage].Value;

                // Parse must be succeed, otherwise there a problem with CLR metadata ...
                string strEnumName = Enum.Parse(typeof(ProgrammingLanguage), currentName).ToString();

                // Check for programming language names in enum definition
                if (!Enum.IsDefined(typeof(ProgrammingLanguage), strEnumName))
                {
                    throw new BlockLogicException("Error in compiler description: Unit compiler list contains invalid programming language " + strEnumName);
                }

                if (compileUnit.Attributes[c_XmlAttributeBasedOnLanguage] != null)
                {
                    // Optional attribute
                    currentName = compileUnit.Attributes[c_XmlAttributeBasedOnLanguage].Value;

                    // Parse must be succeed, otherwise there a problem with CLR metadata ...
                    strEnumName = Enum.Parse(typeof(ProgrammingLanguage), currentName).ToString();

                    // Check for programming language names in enum definition
                    if (!Enum.IsDefined(typeof(ProgrammingLanguage), strEnumName))
                    {
                        throw new BlockLogicException("Error in compiler description: Unit compiler list contains invalid based on programming language " + strEnumName);
                    }
                }
            }

            // Every target needs a Group because InitializeTargetDescriptions reads it
            // unconditionally. Each ref under a target must name a language or compile unit
            // declared above, so unknown references fail here rather than during filling.
            foreach (XmlNode target in targetList)
            {
                if (target.Attributes[c_XmlAttributeGroup] == null)
                {
                    throw new BlockLogicException("Error in compiler description: Target without group attribute defined");
                }

                foreach (XmlNode refLanguage in target.SelectNodes(XmlRelPathLanguageDefinition, m_NamespaceManager))
                {
                    if (refLanguage.Attributes != null)
                    {
                        var currentName = refLanguage.Attributes[XmlAttributeRef].Value;
                        if (!languageCheckList.Contains(currentName))
                        {
                            throw new BlockLogicException("Error in compiler description: Programming language " + currentName + " not defined");
                        }
                    }
                }

                foreach (XmlNode refCompileUnit in target.SelectNodes(XmlRelPathCompileUnitDefinition, m_NamespaceManager))
                {
                    if (refCompileUnit.Attributes != null)
                    {
                        var currentName = refCompileUnit.Attributes[XmlAttributeRef].Value;
                        if (!compileUnitList.Contains(currentName))
                        {
                            throw new BlockLogicException("Error in compiler description: Compile unit " + currentName + " not defined");
                        }
                    }
                }
            }

            // Looks at every child of each compile unit and rejects a ProgrammingContext that is
            // empty or only whitespace. An empty context would give the same hook key, such as
            // "UnitCompiler", as a child without the attribute.
            foreach (XmlNode compileUnitNode in compileUnits)
            {
                // Check for an empty ProgrammingContext's
                foreach (XmlNode xn in compileUnitNode)
                {
                    if (xn.Attributes != null && xn.Attributes[c_XmlAttributeProgrammingContext] != null)
                    {
                        if (xn.Attributes[c_XmlAttributeProgrammingContext].Value.Trim().Length == 0)
                        {
                            throw new BlockLogicException("Error in compiler description: Empty programming context attribute in compile unit list");
                        }
                    }
                }
            }

            // A GroupInfo name may appear under several languages, but it must always carry the
            // same ServiceId, and exact repeats are allowed. For example, name "G" with ServiceId
            // "a" twice passes, while "a" followed by "b" throws.
            var groupInfos = m_XmlDocument.SelectNodes(c_XmlPathGroupInfo, m_NamespaceManager);

            // Check for multiple defined group infos
            var groupInfoCheckList = new PEDictionary<string, string>();
            foreach (XmlNode groupInfo in groupInfos)
            {
                if (groupInfo.Attributes[c_XmlAttributeGroupInfoName] == null)
                {
                    throw new BlockLogicException("Error in compiler description: Group info without name attribut defined");
                }

                if (groupInfo.Attributes[c_XmlAttributeGroupInfoServiceId] == null)
                {
                    throw new BlockLogicException("Error in compiler description: Group info without service id attribut defined");
                }

                var groupInfoName = groupInfo.Attributes[c_XmlAttributeGroupInfoName].Value;
                var groupInfoServiceId = groupInfo.Attributes[c_XmlAttributeGroupInfoServiceId].Value;

                // Same group info found
                if (groupInfoCheckList.TryGetValue(groupInfoName, out string referenceServiceId))
                {
                    if (groupInfoServiceId != referenceServiceId)
                    {
                        throw new BlockLogicException("Error in compiler description: Identical group info with different service id defined");
                    }
                }
                else
                {
                    groupInfoCheckList.Add(groupInfoName, groupInfoServiceId);
                }
            }
        }

        /// <summary>
        /// Inits the target descriptions list for the specific plc families with no duplicated entries.
        /// </summary>
        private void InitializeTargetDescriptions()
        {
            // The three node lists are taken once from the filtered document. The ref nodes of
            // each target are resolved against them by name.
            var programmingLanguages = m_XmlDocument.SelectNodes(c_XmlPathProgrammingLanguage, m_NamespaceManager);
            var compileUnits = m_XmlDocument.SelectNodes(c_XmlPathCompileUnit, m_NamespaceManager);
            var targetList = m_XmlDocument.SelectNodes(XmlPathTarget, m_NamespaceManager);

            // First level: Create a new target description if not available in List
            foreach (XmlNode target in targetList)
            {
                // Creates one TargetDescription per distinct Family value. Targets without Family
                // create none and contribute only through their Group in the second pass.
                // familyExists stays true only when no description has this scope yet.
                if (target.Attributes[XmlAttributeFamily] != null)
                {
                    bool familyExists = true;
                    var family = target.Attributes[XmlAttributeFamily].Value;
                    foreach (var targetDesc in m_TargetDescriptions)
                    {
                        if (targetDesc.PlcScope == family)
                        {
                            familyExists = false;
                            break;
                        }
                    }

                    // New target -> create entry for it
                    if (familyExists)
                    {
                        var key = new TargetDescription(family);
                        m_TargetDescriptions.Add(key);
                    }
                }
            }

            // Second level: Fill target description with IecplObjectDefinitions and CompileUnitDefinitions
            // Targets own all language definitions by group information (in Xml), not by family information
            foreach (XmlNode target in targetList)
            {
                // Group is read without a null check because CheckMergedXml has already required
                // it on every target.
                var group = target.Attributes[XmlAttributeGroup].Value;
                var family = string.Empty;
                if (target.Attributes[XmlAttributeFamily] != null)
                {
                    family = target.Attributes[XmlAttributeFamily].Value;
                }

                // A target with Family fills only the description of that scope. A target without
                // Family fills every description whose own family target has the same Group, as
                // decided by CompareTargets. Example: a Target with Family "A" and Group "G" and a
                // Target without Family with Group "G" both feed description "A".
                foreach (var targetDescription in m_TargetDescriptions)
                {
                    if (string.IsNullOrEmpty(family))
                    {
                        if (!this.CompareTargets(targetDescription.PlcScope, group))
                        {
                            continue;
                        }
                    }
                    else if (family != targetDescription.PlcScope)
                    {
                        continue;
                    }

                    // Target found in first level, therefore no additional check needed
                    var refLanguages = target.SelectNodes(XmlRelPathLanguageDefinition, m_NamespaceManager);
                    var refCompileUnits = target.SelectNodes(XmlRelPathCompileUnitDefinition, m_NamespaceManager);
                    // A target with no refs adds nothing. Otherwise each non-empty ref list is
                    // applied to this description on its own.
                    if (refLanguages.Count == 0 && refCompileUnits.Count == 0)
                    {
                        // Might be in both or Languages or in UnitCompilers Xml path
                        continue;
                    }

                    if (refLanguages.Count != 0)
                    {
                        FillIecplObjectDefinitions(programmingLanguages, refLanguages, targetDescription);
                    }

                    if (refCompileUnits.Count != 0)
                    {
                        FillCompileUnitDefinitions(compileUnits, refCompileUnits, targetDescription);
                    }
                }
            }

            // The XML objects are released here. CompareTargets, FillIecplObjectDefinitions and
            // anything else that reads m_XmlDocument or m_NamespaceManager must run before this
            // point.
            m_XmlDocument = null;
            m_NamespaceManager = null;
        }

        /// <summary>
        /// Checks for duplicated entry and builds a list of <see cref="IecplObjectDefinition"/> for a <see cref="TargetDescription"/>.
        /// </summary>
        private void FillIecplObjectDefinitions(
            XmlNodeList programmingLanguages,
            XmlNodeList languageDefinitions,
            TargetDescription targetDescription)
        {
            // Local dictionary to check for unique programming language PEs in TIA/TFE domain
            PEDictionary<ProgrammingLanguage, List<string>> languageCheckDictionary =
                new PEDictionary<ProgrammingLanguage, List<string>>();

            // Each ref is matched by name to its language element, and since names are unique the
            // inner loop stops at the first match. A ref naming a language already added to this
            // description, by this target or by another one, throws.
            foreach (XmlNode languageDefinition in languageDefinitions)
            {
                foreach (XmlNode programmingLanguage in programmingLanguages)
                {
                    if (programmingLanguage.Attributes[c_XmlAttributeName].Value ==
                        languageDefinition.Attributes[XmlAttributeRef].Value)
                    {
                        var name = programmingLanguage.Attributes[c_XmlAttributeName].Value;

                        // Check for duplicated entry
                        foreach (var currentEntry in targetDescription.IecplObjectDefinitions)
                        {
                            if (currentEntry.MetaRefName == name)
                            {
                                throw new BlockLogicException("Error in compiler description: ProgrammingLanguage " + name + " has been defined multiply.");
                            }
                        }

                        // Create new entry
                        var key = new IecplObjectDefinition(name);

                        // Enum ProgrammingLanguage.xyz
                        var id = (ProgrammingLanguage)int.Parse(programmingLanguage.Attributes[c_XmlAttributeId].Value);
                        // key.ProgrammingLanguage is the value that every later lookup by language
                        // compares against.
                        key.ProgrammingLanguage = id;

                        // CreateableUI is required. Convert.ToBoolean accepts "true" or "false" in
                        // any letter case and throws FormatException for any other text.
                        var createableUi = Convert.ToBoolean(
                            programmingLanguage.Attributes[c_XmlAttributeCreateableUI].Value);
                        key.CreateableUI = createableUi;

                        // Set ProgrammingLanguage in SwitchTo
                        key.SwitchTo.Add(key.ProgrammingLanguage);

                        // Check for optional SwitchTo attribute
                        if (programmingLanguage.Attributes[c_XmlAttributeSwitchTo] != null)
                        {
                            // SwitchTo holds alternatives separated by '/'. Entries that
                            // Enum.TryParse rejects are dropped silently, and duplicates,
                            // including the language itself, are skipped. Example: for language A,
                            // the value "B/A/Unknown" gives SwitchTo [A, B] when Unknown is no
                            // member.
                            string[] switchToLanguageStrings = programmingLanguage.Attributes[c_XmlAttributeSwitchTo].Value.Split('/');
                            foreach (var switchToStr in switchToLanguageStrings)
                            {
                                // Add only if language not already defined in list
                                if (Enum.TryParse(switchToStr, out ProgrammingLanguage switchToEntry) &&
                                    !key.SwitchTo.Contains(switchToEntry))
                                {
                                    key.SwitchTo.Add(switchToEntry);
                                }
                            }
                        }

                        // Check for optional BlockTypePostfix attribute
                        var postfix = string.Empty;
                        // A postfix ties the definition to subtypes such as "OB.Startup". Without
                        // the attribute, BlockTypePostfix stays null and the postfix bookkeeping
                        // is skipped.
                        if (programmingLanguage.Attributes[c_XmlAttributeBlockTypePostfix] != null)
                        {
                            postfix = programmingLanguage.Attributes[c_XmlAttributeBlockTypePostfix].Value;
                            key.BlockTypePostfix = postfix;

                            // Default is 0 if omitted
                            int postfixId = 0;

                            // Optional attribute
                            if (programmingLanguage.Attributes[c_XmlAttributeBlockTypePostfixId] != null)
                            {
                                // Get BlockTypePostfixId which is unique for all PLCs
                                postfixId = int.Parse(programmingLanguage.Attributes[c_XmlAttributeBlockTypePostfixId].Value);
                            }
                            else
                            {
                                // No ID defined in XML for non onlinable targets (not supplied via core packages)
                                if (targetDescription.PlcScope == PlcScope.XPRODUCT.ToString()
                                    || targetDescription.PlcScope == PlcScope.SimulationS7Advanced.ToString()
                                    || targetDescription.PlcScope == PlcScope.AirCodeGenerator.ToString())
                                {
                                    // Only for these three scopes does a missing id count as an
                                    // error. The postfix is remembered once and reported later by
                                    // CheckPostfixRelations. In any other scope, a missing id
                                    // registers the postfix with id 0.
                                    if (!m_PostfixesWithoutId.Contains(postfix))
                                    {
                                        m_PostfixesWithoutId.Add(postfix);
                                    }
                                }
                            }

                            // Store relations between postfixes and ids
                            this.ManagePostfixRelations(postfix, postfixId);
                        }

                        // BlockTypes is required. Each '/'-separated entry must be a BlockClass
                        // member and is entered in the local uniqueness table, so a value such as
                        // "OB/OB" throws on the second entry.
                        var blockTypes = programmingLanguage.Attributes[c_XmlAttributeBlockTypes].Value;
                        key.BlockTypesString = blockTypes;
                        foreach (var blockType in blockTypes.Split('/'))
                        {
                            // Parse must be succeed, otherwise there a problem with CLR metadata ...
                            if (Enum.TryParse(blockType, out BlockClass blockClass))
                            {
                                key.BlockTypes.Add(blockClass);
                            }
                            else
                            {
                                throw new BlockLogicException(
                                    "Error in compiler description: Invalid block type " + blockType + " found.");
                            }

                            // Check if there is no duplicate in  plc scope & programming language & block type & postfix combination
                            CheckUniquenessOfLanguageDefinition(languageCheckDictionary, targetDescription.PlcScope, id, blockType, postfix);
                        }

                        // Without a GroupInfo child the language belongs to the "Standard" group
                        // and has no GroupInfoServiceId of its own. GetGroupInfoServiceId then
                        // takes the id from another definition of the same group and block type,
                        // if one has it.
                        var groupName = c_GroupNameStandard;
                        if (programmingLanguage.SelectSingleNode(c_XmlElementGroupInfo, m_NamespaceManager) is XmlNode
                            groupInfo)
                        {
                            groupName = groupInfo.Attributes[c_XmlAttributeGroupInfoName].Value;
                            var serviceId = groupInfo.Attributes[c_XmlAttributeGroupInfoServiceId].Value;
                            key.GroupInfoServiceId = serviceId;
                        }

                        key.GroupName = groupName;

                        // ResourceInfo with ResourceId, ResourceType and ResourceAssembly must be
                        // present. Together they form the display name that the name-based lookups
                        // compare by UniqueId or by text.
                        var resourceInfo = programmingLanguage.SelectSingleNode(c_XmlPathResourceInfo, m_NamespaceManager);
                        var resourceId = resourceInfo.Attributes[c_XmlAttributeResourceId].Value;
                        var resourceType = resourceInfo.Attributes[c_XmlAttributeResourceType].Value;
                        var resourceAssembly = resourceInfo.Attributes[c_XmlAttributeResourceAssembly].Value;
                        var langName =
                            new MultiLanguageString(resourceId, resourceAssembly, resourceType);
                        key.ProgrammingLanguageName = langName;

                        // Ensure createable UI for programming languages matches UI element location (V13SP1 confidence test)
                        if (key.CreateableUI)
                        {
                            // No two createable entries of this description may share both group
                            // and display-name UniqueId. The one exception applies when either
                            // entry's BlockTypesString is exactly "OB" and their postfixes differ
                            // and are not both empty. Example: two "OB" entries with postfixes
                            // "Startup" and "ProgramCycle" pass, two with empty postfixes throw,
                            // and "OB/FC" does not count as "OB".
                            foreach (var currentEntry in targetDescription.IecplObjectDefinitions)
                            {
                                if (!currentEntry.CreateableUI || currentEntry.GroupName != key.GroupName ||
                                    currentEntry.ProgrammingLanguageName.UniqueId != langName.UniqueId)
                                {
                                    continue;
                                }

                                if ((currentEntry.BlockTypesString == "OB" || key.BlockTypesString == "OB") &&
                                    !(string.IsNullOrEmpty(currentEntry.BlockTypePostfix) &&
                                      string.IsNullOrEmpty(key.BlockTypePostfix)) &&
                                    currentEntry.BlockTypePostfix != key.BlockTypePostfix)
                                {
                                    continue;
                                }

                                throw new BlockLogicException(
                                    "Error in compiler description: A createable language " +
                                    langName +
                                    " has been defined  in group " +
                                    groupName.ToString(CultureInfo.InvariantCulture) +
                                    " multiply.");
                            }
                        }

                        // Optional Hooks
                        XmlNode createHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathCreateHook, m_NamespaceManager);
                        // Each optional hook element adds its required ServiceId under a fixed
                        // key, and the Get...Hook methods look the hook up by the same constant.
                        // SelectSingleNode takes only the first element of each kind, so each key
                        // is added at most once per definition.
                        if (createHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLCreateHook,
                                createHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode deleteHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathDeleteHook, m_NamespaceManager);
                        if (deleteHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLDeleteHook,
                                deleteHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode compareHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathCompareHook, m_NamespaceManager);
                        if (compareHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLCompareHook,
                                compareHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode convertHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathConvertHook, m_NamespaceManager);
                        if (convertHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLConvertHook,
                                convertHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode openModeHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathOpenModeHook, m_NamespaceManager);
                        if (openModeHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLOpenModeHook,
                                openModeHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode copyHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathCopyHook, m_NamespaceManager);
                        if (copyHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLCopyHook,
                                copyHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode onlineExtensionHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathOnlineExtensionHook, m_NamespaceManager);
                        if (onlineExtensionHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLOnlineExtensionHook, 
                                onlineExtensionHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode quickCompareHook = programmingLanguage.SelectSingleNode(
                            c_XmlPathQuickCompareHook, m_NamespaceManager);
                        if (quickCompareHook != null)
                        {
                            key.HookInterfaces.Add(
                                c_IECPLQuickCompareHook,
                                quickCompareHook.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        // Result types compiler
                        XmlNode blockCompilerNode = programmingLanguage.SelectSingleNode(
                            c_XmlPathBlockCompiler, m_NamespaceManager);
                        // BlockCompiler and DebugBlockSupplier ids share HookInterfaces with the
                        // hooks. GetBlockCompiler falls back to fixed compiler ids when its key is
                        // absent, while GetDebugBlockSupplier returns null.
                        if (blockCompilerNode != null)
                        {
                            key.HookInterfaces.Add(
                                c_BlockCompiler,
                                blockCompilerNode.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        XmlNode debugBlockSupplierNode = programmingLanguage.SelectSingleNode(
                            c_XmlPathDebugBlockSupplier, m_NamespaceManager);
                        if (debugBlockSupplierNode != null)
                        {
                            key.HookInterfaces.Add(
                                c_DebugBlockSupplier,
                                debugBlockSupplierNode.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        // Optional Block Hook
                        var languageServices = programmingLanguage.SelectNodes(c_XmlPathLanguageService, m_NamespaceManager);
                        // Type, ServiceId and SingletonBlock are required on each LanguageService.
                        // The value is stored as "serviceId/singleton", for example "Svc.A/true",
                        // and GetLanguageServiceId, GetIsBlockSupported and IsLanguageSupported
                        // split it on '/', so a service id must not itself contain '/'. A repeated
                        // Type for the same language throws.
                        if (languageServices != null)
                        {
                            if (languageServices.Count >= 1)
                            {
                                // Each language service type may be defined once per language only
                                foreach (XmlNode xmlLanguageService in languageServices)
                                {
                                    var serviceType = 
                                        xmlLanguageService.Attributes[c_XmlAttributeType].Value;
                                    var serviceId = 
                                        xmlLanguageService.Attributes[c_XmlAttributeServiceId].Value;
                                    var serviceSingletonBlockString =
                                        xmlLanguageService.Attributes[c_XmlAttributeSingletonBlock].Value;
                                    if (key.LanguageServices.ContainsKey(serviceType))
                                    {
                                        throw new BlockLogicException(
                                            "Error in compiler description: Language service " +
                                            serviceType +
                                            " has been defined for language " +
                                            Convert.ToInt32(id)
                                                .ToString(CultureInfo.InvariantCulture) +
                                            " multiply.");
                                    }

                                    key.LanguageServices.Add(serviceType,
                                        serviceId + "/" + serviceSingletonBlockString);
                                }
                            }
                        }

                        // The finished definition is appended in ref order. Lookups return the
                        // first match, so this order decides between definitions that would both
                        // match.
                        targetDescription.IecplObjectDefinitions.Add(key);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if programming language has been already defined for current PlcScope/BlockType/BlockTypePostfix and adds the definition if not.
        /// </summary>
        private static void CheckUniquenessOfLanguageDefinition(
            IDictionary<ProgrammingLanguage, List<string>> languageCheckDictionary,
            string plcScope,
            ProgrammingLanguage programmingLanguage,
            string blockType,
            string blockTypePostfix)
        {
            // Builds the check key from block type and postfix: "OB" with postfix "Startup" gives
            // "OB.Startup", and with an empty postfix just "OB". The table is local to one
            // FillIecplObjectDefinitions call, so two differently named definitions with the same
            // Id and block type collide only when one target references both. Repeats by name
            // across targets are caught by the MetaRefName check instead.
            string blockTypeString = string.IsNullOrEmpty(blockTypePostfix) ? blockType : blockType + "." + blockTypePostfix;
            if (languageCheckDictionary.TryGetValue(programmingLanguage, out List<string> languageCheck))
            {
                if (languageCheck.Contains(blockTypeString))
                {
                    throw new BlockLogicException(
                        "Error in compiler description: Multiple language definition found (Scope: " +
                        plcScope +
                        ", Language: " +
                        programmingLanguage +
                        ", BlockType: " +
                        blockType +
                        ", Postfix: " +
                        blockTypePostfix +
                         ")");
                }

                languageCheck.Add(blockTypeString);
            }
            else
            {
                languageCheck = new List<string>() { blockTypeString };
                languageCheckDictionary.Add(programmingLanguage, languageCheck);
            }
        }

        /// <summary>
        /// Checks for duplicated entry and builds a list of <see cref="CompileUnitDefinition"/> for a <see cref="TargetDescription"/>.
        /// </summary>
        private static void FillCompileUnitDefinitions(
            XmlNodeList compileUnits,
            XmlNodeList compileUnitDefinitions,
            TargetDescription targetDescription)
        {
            // Each ref is matched by name, and a name already recorded for this description
            // throws. Compile units sharing a ProgrammingLanguage are merged into one
            // CompileUnitDefinition, which collects their names in MetaRefNames and their hooks
            // and services in shared dictionaries.
            foreach (XmlNode refCompileUnit in compileUnitDefinitions)
            {
                foreach (XmlNode compileUnit in compileUnits)
                {
                    if (compileUnit.Attributes[c_XmlAttributeName].Value != refCompileUnit.Attributes[XmlAttributeRef].Value)
                    {
                        continue;
                    }

                    // Check for duplicated entry
                    var name = compileUnit.Attributes[c_XmlAttributeName].Value;
                    foreach (var currentEntry in targetDescription.CompileUnitDefinitions)
                    {
                        if (currentEntry.MetaRefNames.Contains(name))
                        {
                            throw new BlockLogicException(
                                "Error in compiler description: CompileUnit " + name + " has been defined multiply.");
                        }
                    }

                    var createNew = false;
                    // ProgrammingLanguage is read with int.Parse, so it must be numeric.
                    // GetCompileUnitDefinition returns the definition for that language created
                    // earlier by this target or another one, or null.
                    var parsedId = (ProgrammingLanguage)int.Parse(
                        compileUnit.Attributes[c_XmlAttributeProgrammingLanguage].Value);
                    var key = targetDescription.GetCompileUnitDefinition(parsedId);
                    if (key == null)
                    {
                        // New one
                        key = new CompileUnitDefinition();
                        key.ProgrammingLanguage = parsedId;
                        createNew = true;
                    }

                    // When several merged compile units set BasedOnLanguage, the last one
                    // processed wins. Without any, it stays 0.
                    key.MetaRefNames.Add(name);

                    // Optional Hooks based on language
                    if (compileUnit.Attributes[c_XmlAttributeBasedOnLanguage] != null)
                    {
                        // Enum ProgrammingLanguage.xyz
                        key.BasedOnLanguage = (ProgrammingLanguage)int.Parse(
                            compileUnit.Attributes[c_XmlAttributeBasedOnLanguage].Value);
                    }

                    // Add compile unit dependend hook interfaces and language services
                    foreach (XmlNode xn in compileUnit)
                    {
                        // Non-element children such as text or comments have null Attributes and
                        // are skipped. Element names are compared exactly as xn.Name reports them.
                        if (xn.Attributes == null)
                        {
                            continue;
                        }

                        var elementName = xn.Name;

                        // Hook Interfaces
                        if (elementName == c_XmlElementUnitCompiler || elementName == c_XmlElementDebugUnitSupplier)
                        {
                            var programmingContext = string.Empty;
                            if (xn.Attributes[c_XmlAttributeProgrammingContext] != null)
                            {
                                programmingContext = xn.Attributes[c_XmlAttributeProgrammingContext].Value;
                            }

                            // The key joins the compiler kind and the context: a UnitCompiler with
                            // ProgrammingContext "X" gives "UnitCompilerX", and one without the
                            // attribute just "UnitCompiler". GetUnitCompiler, GetDebugUnitSupplier
                            // and the support checks rebuild the same key and map a runtime
                            // context of "Plain" to the empty suffix.
                            string interfaceType = elementName == c_XmlElementUnitCompiler
                                ? c_UnitCompiler + programmingContext
                                : c_DebugUnitSupplier + programmingContext;
                            // The same key twice in one merged definition throws, also when the
                            // two elements come from different compile units of the same language.
                            if (key.HookInterfaces.ContainsKey(interfaceType))
                            {
                                throw new BlockLogicException(
                                    "Error in compiler description: Compile unit service " +
                                    interfaceType +
                                    " has been defined multiply - ProgrammingLanguage: " +
                                    Convert.ToInt32(key.ProgrammingLanguage).ToString(CultureInfo.InvariantCulture));
                            }

                            key.HookInterfaces.Add(
                                interfaceType, xn.Attributes[c_XmlAttributeServiceId].Value);
                        }

                        // Language Services
                        else if (elementName == c_XmlElementCompileUnitLanguageService)
                        {
                            // Compile-unit language services store the bare ServiceId, without the
                            // singleton suffix used for language definitions, and
                            // GetCompileUnitLanguageServiceId returns it unchanged.
                            var serviceType = xn.Attributes[c_XmlAttributeType].Value;
                            var serviceId = xn.Attributes[c_XmlAttributeServiceId].Value;

                            if (key.LanguageServices.ContainsKey(serviceType))
                            {
                                throw new BlockLogicException(
                                    "Error in compiler description: Language service " +
                                    serviceType +
                                    " has been defined multiply - ProgrammingLanguage: " +
                                    Convert.ToInt32(key.ProgrammingLanguage).ToString(CultureInfo.InvariantCulture));
                            }

                            key.LanguageServices.Add(serviceType, serviceId);
                        }
                    }

                    // Only a definition created in this iteration is added. An existing one is
                    // already in the list and has just been extended.
                    if (createNew)
                    {
                        targetDescription.CompileUnitDefinitions.Add(key);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the relation between a block type postfix and its id and records conflicting relations.
        /// </summary>
        private void ManagePostfixRelations(string blockTypePostfix, int blockTypePostfixId)
        {
            // Add relation between postfix id and postfix 
            if (!m_BlockTypePostfix.Contains(blockTypePostfix))
            {
                // A postfix seen for the first time is appended together with its id, keeping the
                // two lists parallel. If a non-zero id already belongs to another postfix, the id
                // is recorded in m_IdToPostfix with both postfixes. Id 0 is never treated as
                // shared, so many postfixes may lack an id. Example: ("A", 3) then ("B", 3) leaves
                // lists [A, B] and [3, 3] and m_IdToPostfix {3: [A, B]}.
                m_BlockTypePostfix.Add(blockTypePostfix);

                // Add relation
                if (blockTypePostfixId != 0 && m_BlockTypePostfixId.Contains(blockTypePostfixId))
                {
                    // Detected an Id conflict (Id used for different postfixes)
                    // Create mapper

                    // Corresponding data of current used id => existing data
                    var existingId = m_BlockTypePostfixId.IndexOf(blockTypePostfixId);
                    // The postfix list is already one entry longer than the id list here. IndexOf
                    // on the id list finds the earlier entry, whose index is valid in both lists.
                    var existingPostfix = m_BlockTypePostfix[existingId];

                    // Get id corresponding dictionary, if not defined, create new list
                    m_IdToPostfix.TryGetValue(blockTypePostfixId, out List<string> idCorrespondingList);

                    if (idCorrespondingList == null)
                    {
                        // Create new postfix list and add
                        idCorrespondingList = new List<string>() { existingPostfix, blockTypePostfix };
                        m_IdToPostfix.Add(blockTypePostfixId, idCorrespondingList);
                    }
                    else
                    {
                        // Add postfix to list
                        if (!idCorrespondingList.Contains(blockTypePostfix))
                        {
                            idCorrespondingList.Add(blockTypePostfix);
                        }

                        // Replace list in dictionary
                        m_IdToPostfix.Remove(blockTypePostfixId);
                        m_IdToPostfix.Add(blockTypePostfixId, idCorrespondingList);
                    }
                }

                // Add postfix grouping info
                m_BlockTypePostfixId.Add(blockTypePostfixId);
            }
            else
            {
                // PostfixId already exists, check if they are also the same
                var indexOfExisting = m_BlockTypePostfix.IndexOf(blockTypePostfix);
                // The postfix is already known, so its first recorded id is compared with the new
                // one, and 0 counts like any other value. Example: ("C", 0) followed by ("C", 5)
                // records m_PostfixToId {C: [0, 5]}, while repeating a postfix with its recorded
                // id changes nothing.
                var id = m_BlockTypePostfixId[indexOfExisting];
                if (id != blockTypePostfixId)
                {
                    // Create mapper

                    // Get postfix corresponding dictionary, if not defined, create new list
                    m_PostfixToId.TryGetValue(blockTypePostfix, out List<int> postfixCorrespondingList);
                    if (postfixCorrespondingList == null)
                    {
                        // Create new postfix list and add
                        postfixCorrespondingList = new List<int>() { id, blockTypePostfixId };
                        m_PostfixToId.Add(blockTypePostfix, postfixCorrespondingList);
                    }
                    else
                    {
                        // Add postfix to list
                        if (!postfixCorrespondingList.Contains(blockTypePostfixId))
                        {
                            postfixCorrespondingList.Add(blockTypePostfixId);
                        }

                        // Replace list in dictionary
                        m_PostfixToId.Remove(blockTypePostfix);
                        m_PostfixToId.Add(blockTypePostfix, postfixCorrespondingList);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the additional block type postfix from list m_BlockTypePostfix
        /// </summary>
        private void InitializeAdditionalBlockTypePostfixes()
        {
            // Lock ids 1 to 22 (Hard coded postfixes)
            m_BlockTypePostfix.Add("ProgramCycle");
            // The fixed pairs are appended after all XML postfixes without going through
            // ManagePostfixRelations, so they take no part in the conflict check. Each postfix Add
            // is paired with one id Add. Where the XML already declared the same postfix or id,
            // the IndexOf-based lookups keep returning the XML entry.
            m_BlockTypePostfixId.Add(1);
            m_BlockTypePostfix.Add("Startup");
            m_BlockTypePostfixId.Add(2);
            m_BlockTypePostfix.Add("TimeDelayInterrupt");
            m_BlockTypePostfixId.Add(3);
            m_BlockTypePostfix.Add("CyclicInterrupt");
            m_BlockTypePostfixId.Add(4);
            m_BlockTypePostfix.Add("TimeErrorInterrupt");
            m_BlockTypePostfixId.Add(5);
            m_BlockTypePostfix.Add("DiagnosticErrorInterrupt");
            m_BlockTypePostfixId.Add(6);
            m_BlockTypePostfix.Add("HWProcessInterrupt");
            m_BlockTypePostfixId.Add(7);
            m_BlockTypePostfix.Add("PullPlug");
            m_BlockTypePostfixId.Add(8);
            m_BlockTypePostfix.Add("PeripheralAccessError");
            m_BlockTypePostfixId.Add(9);
            m_BlockTypePostfix.Add("RackStationFailure");
            m_BlockTypePostfixId.Add(10);
            m_BlockTypePostfix.Add("ProgrammingError");
            m_BlockTypePostfixId.Add(11);
            m_BlockTypePostfix.Add("IOAccessError");
            m_BlockTypePostfixId.Add(12);
            m_BlockTypePostfix.Add("TimeOfDay");
            m_BlockTypePostfixId.Add(13);
            m_BlockTypePostfix.Add("SynchronousCycle");
            m_BlockTypePostfixId.Add(14);
            m_BlockTypePostfix.Add("Profile");
            m_BlockTypePostfixId.Add(16);
            m_BlockTypePostfix.Add("Status");
            m_BlockTypePostfixId.Add(17);
            m_BlockTypePostfix.Add("Update");
            m_BlockTypePostfixId.Add(18);
            m_BlockTypePostfix.Add("HWProcessInterruptExtended");
            m_BlockTypePostfixId.Add(19);
            m_BlockTypePostfix.Add("Transformation");
            m_BlockTypePostfixId.Add(20);
            m_BlockTypePostfix.Add("CPURedundancyError");
            m_BlockTypePostfixId.Add(21);
            m_BlockTypePostfix.Add("IORedundancyError");
            m_BlockTypePostfixId.Add(22);
        }

        /// <summary>
        /// Checks the relations between <see cref="IecplObjectDefinition"/>s and their <see cref="IecplObjectDefinition.BlockTypePostfix"/>.
        /// </summary>
        /// <param name="error">The error message from the relation check.</param>
        /// <returns>true, if successful</returns>
        private bool CheckPostfixRelations(out string error)
        {
            // Succeeds only when all three conflict collections are empty. Otherwise it returns
            // false with a report whose lines are separated by "<br>".
            var returnValue = false;

            error = "CompilerDescriptionService - Postfix relation check <br>";

            // Sections appear in a fixed order: ids shared by several postfixes, postfixes with
            // several ids, then postfixes that need an id, followed by a closing banner.
            if (m_PostfixToId.Count >= 1 || m_IdToPostfix.Count >= 1 || m_PostfixesWithoutId.Count >= 1)
            {
                if (m_IdToPostfix.Count >= 1)
                {
                    error += "<br>";
                    error += "The following BlockTypePostfixIds are used for different BlockTypePostfixes:";
                    // One line per conflicting id. Example: m_IdToPostfix {3: [A, B]} adds ">>> 3:
                    // BlockTypePostfixes A, B".
                    foreach (int id in m_IdToPostfix.Keys)
                    {
                        // Do only one loop, the second following loop wouldn't giver further information 
                        var found = false;
                        string postfixes = string.Empty;
                        m_IdToPostfix.TryGetValue(id, out List<string> postfixList);

                        if (postfixList != null)
                        {
                            error += "<br>";
                            error += ">>> " + id.ToString(CultureInfo.InvariantCulture) + ": ";
                            foreach (var postfix in postfixList)
                            {
                                if (found)
                                {
                                    postfixes += ", ";
                                }
                                else
                                {
                                    found = true;
                                }

                                postfixes += postfix;
                            }

                            error += "BlockTypePostfixes " + postfixes;
                        }
                    }

                    error += "<br>";
                }

                if (m_PostfixToId.Count >= 1)
                {
                    error += "<br>";
                    error += "The following BlockTypePostfixes have different BlockTypePostfixIds:";
                    // One line per postfix with several ids. Example: m_PostfixToId {C: [0, 5]}
                    // adds ">>> C: BlockTypePostfixId's 0, 5".
                    foreach (string currentPostfix in m_PostfixToId.Keys)
                    {
                        m_PostfixToId.TryGetValue(currentPostfix, out List<int> idList);

                        if (idList != null)
                        {
                            // Do only one loop, the second following loop wouldn't giver further information 
                            var found = false;
                            error += "<br>";
                            var ids = ">>> " + currentPostfix + ": ";
                            error += ids;
                            ids = string.Empty;
                            foreach (var postfixId in idList)
                            {
                                if (found)
                                {
                                    ids += ", ";
                                }
                                else
                                {
                                    found = true;
                                }

                                ids += postfixId.ToString(CultureInfo.InvariantCulture);
                            }

                            error += "BlockTypePostfixId's " + ids;
                        }
                    }

                    error += "<br>";
                }

                if (m_PostfixesWithoutId.Count >= 1)
                {
                    error += "<br>";
                    error += "The following BlockTypePostfixes need a unique BlockTypePostfixId:";
                    error += "<br>";
                    bool found = false;
                    // All postfixes that lack an id are joined on one line, for example ">>> P1,
                    // P2".
                    string postfixes = ">>> ";
                    foreach (var postfix in m_PostfixesWithoutId)
                    {
                        if (found)
                        {
                            postfixes += ", ";
                        }
                        else
                        {
                            found = true;
                        }

                        postfixes += postfix;
                    }

                    error += postfixes;
                    error += "<br>";
                }

                error += "<br>";
                error += "---------------------------------------------------------------------";
                error += "<br>";
                error += "Wrong postfix relations - please correct all shown items";
                error += "<br>";
                error += "---------------------------------------------------------------------";
            }
            else
            {
                // Return true if no incorrect relations found
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true if both parameters are the same, otherwise false (necessary for portability)
        /// </summary>
        private bool CompareTargets(string currentContainerFamily, string targetGroup)
        {
            // Finds the first Target whose Family equals the given scope, takes its Group, and
            // returns true when that Group equals targetGroup. With no such Target the group stays
            // empty, so only an empty targetGroup would match. It reads m_XmlDocument, so it works
            // only during InitializeTargetDescriptions.
            string family = string.Empty;
            foreach (XmlNode target in m_XmlDocument.SelectNodes(XmlPathTarget, m_NamespaceManager))
            {
                if (target.Attributes[XmlAttributeFamily] != null
                    && currentContainerFamily == target.Attributes[XmlAttributeFamily].Value)
                {
                    // Host family found
                    family = target.Attributes[XmlAttributeGroup].Value;
                    break;
                }
            }

            if (family == targetGroup)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the DLC with the serviceID can run in configured environment of the WorkingContext
        /// </summary>
        public static bool DlcCanRunInWorkingContextEnvironment(string serviceId, IWorkingContext context)
        {
            // An unknown service id throws. A null environment list means no restriction.
            // Otherwise the DLC can run only if a listed environment equals the context's
            // environment and IsValidForAutoloadByScope also agrees, so an empty list yields
            // false.
            var metaInfo = context.DlcManager.GetMetaInfo(serviceId);
            if (metaInfo == null)
            {
                throw new BlockLogicException("DlcMetaInfo for DLC with serviceId '" + serviceId + "' could not be found");
            }

            if (metaInfo.AllowedEnvironmentInfo.Environments == null)
            {
                // No restriction defined
                return true;
            }

            foreach (var worktype in metaInfo.AllowedEnvironmentInfo.Environments)
            {
                if (context.WorkingContextEnvironment == worktype &&
                    metaInfo.IsValidForAutoloadByScope(context))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region ICompilerDescriptionService overrides

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguageGroupNames"/>.
        /// </summary>
        public string[] GetProgrammingLanguageGroupNames(ICoreObject controllerTarget, BlockClass type)
        {
            if (controllerTarget == null)
            {
                throw new BlockLogicException("Error in compiler description: Null reference in GetProgrammingLanguageGroupNames.");
            }

            // Group names come from every language definition of the controller's scope, without
            // duplicates and in first-seen order. The type argument filters nothing and appears
            // only in the error text.
            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                return new string[1];
            }

            var returnGroups = new List<string>();
            foreach (var definition in targetDescription.IecplObjectDefinitions)
            {
                if (!returnGroups.Contains(definition.GroupName))
                {
                    returnGroups.Add(definition.GroupName);
                }
            }

            if (returnGroups.Count == 0)
            {
                throw new BlockLogicException(
                    "Error in compiler description: No languages defined for block type " + type + ".");
            }

            return returnGroups.ToArray();
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.IsGroupVisible"/>.
        /// </summary>
        public bool IsGroupVisible(ICoreObject controllerTarget, BlockClass blockType, string groupName)
        {
            if (controllerTarget == null || string.IsNullOrEmpty(groupName))
            {
                return false;
            }

            // Visibility is decided by the group information service named by the first definition
            // with this group and block type that has one. With no such service, or a loaded DLC
            // that is not ILanguageGroupInformation, the group is hidden.
            string groupInfoServiceId = GetGroupInfoServiceId(controllerTarget, blockType, groupName);
            if (string.IsNullOrEmpty(groupInfoServiceId))
            {
                return false;
            }

            // The DLC is loaded through WorkingContext.DlcManager on every call.
            var languageService = WorkingContext.DlcManager.Load(groupInfoServiceId) as ILanguageGroupInformation;

            return languageService != null && languageService.ShowGroup(controllerTarget, blockType);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetGroupInfos"/>.
        /// </summary>
        public GroupInfoData GetGroupInfos(ICoreObject controllerTarget, BlockClass blockType, string groupName)
        {
            if (controllerTarget == null || string.IsNullOrEmpty(groupName))
            {
                return new GroupInfoData();
            }

            string groupInfoServiceId = GetGroupInfoServiceId(controllerTarget, blockType, groupName);
            if (string.IsNullOrEmpty(groupInfoServiceId))
            {
                return new GroupInfoData();
            }

            var languageService = WorkingContext.DlcManager.Load(groupInfoServiceId) as ILanguageGroupInformation;

            // An empty GroupInfoData is returned, never null, when there is no service or the
            // service itself returns null.
            return languageService?.GetGroupInfoData(controllerTarget, blockType) ?? new GroupInfoData();
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetNewProgrammingLanguage"/>.
        /// </summary>
        public ProgrammingLanguage GetNewProgrammingLanguage(ICoreObject blockData,
            MultiLanguageString newProgrammingLanguage)
        {
            if (blockData == null || newProgrammingLanguage == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetNewProgrammingLanguage.");
            }

            IGeneralBlockSourceData blockAttribute = blockData.GetAttributeSet<IGeneralBlockSourceData>();
            string subtype = blockData.GetCoreAttributes().Subtype;
            // The block's type, postfix and language select its current definition. The requested
            // display name is resolved among createable definitions for the same type and postfix:
            // in the "Standard" group when the block has no postfix, in any group otherwise.
            // Example: if the name resolves to B and the current SwitchTo is [A, B], B is
            // returned; otherwise the block keeps its language. A name that resolves to nothing
            // gives 0, which is returned only if SwitchTo contains 0.
            string currentPostfix = GetPostfix(blockAttribute.BlockType.ToBlockClass(), subtype);
            var targetDescription = GetTargetDescription(IecplUtilities.GetTargetInfo(blockData));
            // Without a description for the block's scope, the current language is kept.
            if (targetDescription == null)
            {
                return blockAttribute.BlockLanguage.ToBlockHandlingLanguage();
            }

            ProgrammingLanguage selectedLanguage =
                targetDescription.GetProgrammingLanguage(
                    newProgrammingLanguage,
                    null,
                    true,
                    blockAttribute.BlockType.ToBlockClass(),
                    currentPostfix);

            var iecplObjectDefinition = targetDescription.GetIecplObjectDefinition(
                blockAttribute.BlockType.ToBlockClass(), currentPostfix, blockAttribute.BlockLanguage.ToBlockHandlingLanguage());
            if (iecplObjectDefinition != null &&
                iecplObjectDefinition.SwitchTo.Contains(selectedLanguage))
            {
                return selectedLanguage;
            }

            return blockAttribute.BlockLanguage.ToBlockHandlingLanguage();
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguage"/>.
        /// </summary>
        public ProgrammingLanguage GetProgrammingLanguage(ICoreObject controllerTarget, string subType, MultiLanguageString programmingLanguage)
        {
            if (controllerTarget == null || programmingLanguage == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetProgrammingLanguage.");
            }

            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                return 0;
            }

            // The subtype supplies block type and postfix, and a subtype without a parseable block
            // class yields 0. This lookup ignores CreateableUI. With an empty postfix, only
            // definitions without a postfix in the "Standard" group match.
            BlockClass blockType = GetBlockType(subType, out string blockTypePostfix);
            if (blockType != 0)
            {
                return targetDescription.GetProgrammingLanguage(programmingLanguage, null, false, blockType, blockTypePostfix);
            }

            return 0;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguage"/>.
        /// </summary>
        public ProgrammingLanguage GetProgrammingLanguage(ICoreObject controllerTarget, MultiLanguageString programmingLanguage, string groupName)
        {
            if (controllerTarget == null || programmingLanguage == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetProgrammingLanguage.");
            }

            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                return 0;
            }

            // Here blockType 0 disables the block type filter, and with postfix null and
            // onlyCreateableUI true, definitions match whatever their postfix. An empty groupName
            // is treated as "Standard".
            return targetDescription.GetProgrammingLanguage(programmingLanguage, groupName, true,
                0, null);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetCompileUnitBasedOnLanguage"/>.
        /// </summary>
        public ProgrammingLanguage GetCompileUnitBasedOnLanguage(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new BlockLogicException("Error in compiler description: Null reference in GetUnitCompiler.");
            }

            // The compile unit's PLC and language select the merged CompileUnitDefinition. A
            // result of 0 means either that no definition exists or that none of its compile units
            // set BasedOnLanguage.
            var definition = GetCompileUnitDefinition(compileUnit);
            if (definition == null)
            {
                return 0;
            }

            return definition.BasedOnLanguage;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetBlockTypePostfix"/>.
        /// </summary>
        public string GetBlockTypePostfix(ICoreObject controllerTarget, BlockClass blockType,
            MultiLanguageString programmingLanguage, string groupName)
        {
            if (controllerTarget == null || programmingLanguage == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetBlockTypePostfix.");
            }

            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                return string.Empty;
            }

            // Search through all languages for a postfix
            foreach (var definition in targetDescription.IecplObjectDefinitions)
            {
                // Returns the postfix of the first createable definition in the group that covers
                // the block type and has a matching display name, compared by UniqueId when the
                // query has a ResourceId and by text otherwise. The result is null both for no
                // match and for a matching definition without postfix, while a missing scope gives
                // an empty string.
                if (definition.GroupName != groupName || !definition.CreateableUI ||
                    !definition.BlockTypes.Contains(blockType))
                {
                    continue;
                }

                if (programmingLanguage.ResourceId != null)
                {
                    if (definition.ProgrammingLanguageName.UniqueId != programmingLanguage.UniqueId)
                    {
                        continue;
                    }
                }
                else if (definition.ProgrammingLanguageName.ToString() != programmingLanguage.ToString())
                {
                    continue;
                }

                return definition.BlockTypePostfix;
            }

            return null;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguagesByGroup"/>.
        /// </summary>
        public MultiLanguageString[] GetProgrammingLanguagesByGroup(ICoreObject controllerTarget, BlockClass type, string groupName, bool onlyCreateableUI)
        {
            if (controllerTarget == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetProgrammingLanguagesByGroup.");
            }

            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                return new MultiLanguageString[0];
            }

            // A null postfix means the postfix is not filtered, and an empty groupName is treated
            // as "Standard".
            return targetDescription.GetProgrammingLanguageNames(
                WorkingContext, groupName, onlyCreateableUI, type, null, controllerTarget);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguagesByGroupAndSubType"/>.
        /// </summary>
        public MultiLanguageString[] GetProgrammingLanguagesByGroupAndSubType(ICoreObject controllerTarget,
            BlockClass type, string subType, string groupName, bool onlyCreateableUI)
        {
            if (controllerTarget == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetProgrammingLanguagesByGroup.");
            }

            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                return new MultiLanguageString[0];
            }

            // A non-empty postfix from the subtype narrows the list to definitions with exactly
            // that postfix. An empty one filters nothing and, with an empty group, restricts the
            // search to "Standard".
            string currentPostfix = GetPostfix(type, subType);
            return targetDescription.GetProgrammingLanguageNames(
                WorkingContext, groupName, onlyCreateableUI, type, currentPostfix, controllerTarget);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguagesByBlock"/>.
        /// </summary>
        public MultiLanguageString[] GetProgrammingLanguagesByBlock(ICoreObject blockData, bool onlyCreateableUI)
        {
            if (blockData == null)
            {
                throw new BlockLogicException("Error in compiler description: Null reference in GetProgrammingLanguagesByBlock.");
            }

            var targetDescription = GetTargetDescription(IecplUtilities.GetTargetInfo(blockData));
            if (targetDescription == null)
            {
                return new MultiLanguageString[0];
            }

            var blockAttributes = blockData.GetAttributeSet<IGeneralBlockSourceData>();
            var subtype = blockData.GetCoreAttributes().Subtype;
            string currentPostfix = GetPostfix(blockAttributes.BlockType.ToBlockClass(), subtype);

            var returnLanguages = new List<ProgrammingLanguage>();
            var langNameList = new List<MultiLanguageString>();
            // Starts from the definition of the block's own type, postfix and language. Each
            // SwitchTo entry with a display name for that type and postfix is offered, and
            // repeated names are skipped. With group null, an empty postfix limits the names to
            // the "Standard" group.
            var iecplObjectDefinition = targetDescription.GetIecplObjectDefinition(
                blockAttributes.BlockType.ToBlockClass(), currentPostfix, blockAttributes.BlockLanguage.ToBlockHandlingLanguage());
            if (iecplObjectDefinition != null)
            {
                foreach (var currentLanguage in iecplObjectDefinition.SwitchTo)
                {
                    var langName = targetDescription.GetProgrammingLanguageName(
                        currentLanguage, null, onlyCreateableUI, blockAttributes.BlockType.ToBlockClass(), currentPostfix);
                    if (langName == null || langNameList.Contains(langName))
                    {
                        continue;
                    }

                    returnLanguages.Add(currentLanguage);
                    langNameList.Add(langName);
                }
            }

            // When no entry qualifies, the block's current language name alone is returned, found
            // through the scope-independent GetProgrammingLanguageString. Sorting applies only to
            // createable lists with more than one entry, and returnLanguages and langNameList stay
            // parallel for it.
            if (returnLanguages.Count == 0)
            {
                // Current language is not switchable
                var langName = this.GetProgrammingLanguageString(blockAttributes.BlockLanguage.ToBlockHandlingLanguage(), subtype);
                langNameList.Add(langName);
            }
            else if (onlyCreateableUI && returnLanguages.Count > 1)
            {
                // Sort, but only the ones contained by popup "Language"
                langNameList = SortProgrammingLanguageList(langNameList, returnLanguages);
            }

            var returnNames = new MultiLanguageString[langNameList.Count];
            langNameList.CopyTo(returnNames, 0);
            return returnNames;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguageString"/>.
        /// </summary>
        public MultiLanguageString GetProgrammingLanguageString(ProgrammingLanguage programmingLanguage, string blockSubtype)
        {
            // Searches all scopes in m_TargetDescriptions order and returns the first display name
            // found for the language, block type and postfix. With an empty postfix only the
            // "Standard" group is searched. An empty or unparseable subtype gives block type 0,
            // which disables the type filter. Without any match the enum name is returned.
            BlockClass blockType = GetBlockType(blockSubtype, out string blockTypePostfix);

            foreach (var targetDescription in m_TargetDescriptions)
            {
                var langName =
                    targetDescription.GetProgrammingLanguageName(
                        programmingLanguage, null, false, blockType, blockTypePostfix);
                if (langName != null)
                {
                    return langName;
                }
            }

            // Fallback (V13 old, ...)
            return new MultiLanguageString(programmingLanguage.ToString());
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetProgrammingLanguageString"/>.
        /// </summary>
        public MultiLanguageString GetProgrammingLanguageString(ICoreObject controllerTarget, ProgrammingLanguage programmingLanguage, string groupName)
        {
            if (controllerTarget == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetProgrammingLanguageString.");
            }

            // Fallback (CEM/BRIVOBEX functions, DB's)
            var targetDescription = GetTargetDescription(controllerTarget);
            // Block type 0 and postfix null leave type and postfix unfiltered. Only createable
            // definitions count, and an empty groupName means "Standard". A missing scope or no
            // match returns the enum name.
            return targetDescription?.GetProgrammingLanguageName(programmingLanguage, groupName, true, 0, null) ?? 
                new MultiLanguageString(programmingLanguage.ToString());
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.CheckConvertHookSupport"/>.
        /// </summary>
        public bool CheckConvertHookSupport(ICoreObject controllerTarget, ProgrammingLanguage programmingLanguage, string blockSubtype)
        {
            // True only when the definition for the subtype's type and postfix and the given
            // language has an IECPLConvertHook element. An unparseable subtype, an unknown scope
            // or a null controllerTarget gives false.
            BlockClass blockType = GetBlockType(blockSubtype, out string blockTypePostfix);
            if (blockType == 0)
            {
                return false;
            }

            IecplObjectDefinition iecplObjectDefinition = GetIecplObjectDefinition(controllerTarget, blockType, blockTypePostfix, programmingLanguage);
            if (iecplObjectDefinition == null)
            {
                return false;
            }

            if (iecplObjectDefinition.HookInterfaces.ContainsKey(c_IECPLConvertHook))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetOnlineExtensionHook"/>.
        /// </summary>
        public IIECPLOnlineExtensionHook GetOnlineExtensionHook(IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // The hook is resolved in the block's own scope from its Blocktype, Subtype postfix
            // and Language. The DLC is loaded through the block's locator only when an id exists;
            // otherwise null is returned.
            string onlineExtensionHookServiceId = GetHookServiceId(block, block.Language, c_IECPLOnlineExtensionHook);
            return onlineExtensionHookServiceId.IsNotNullOrEmpty() ?
                block.DlcLocater().LoadDlc<IIECPLOnlineExtensionHook>(onlineExtensionHookServiceId) :
                null;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetQuickCompareHook"/>.
        /// </summary>
        public IIECPLQuickCompareHook GetQuickCompareHook(IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            string quickCompareHookServiceId = GetHookServiceId(block, block.Language, c_IECPLQuickCompareHook);

            // Same resolution as the online extension hook, with the quick compare key.
            return quickCompareHookServiceId.IsNotNullOrEmpty() ?
                block.DlcLocater().LoadDlc<IIECPLQuickCompareHook>(quickCompareHookServiceId) :
                null;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetCreateHook"/>.
        /// </summary>
        public string GetCreateHook(IBlockBase block, HookingContext context = HookingContext.Insert)
        {
            // HookingContext.Library resolves against the fixed library scopes. Every other
            // context uses the block's own PLC scope.
            return context == HookingContext.Library ? GetCreateHookInLibrary(block) : GetCreateHookForIecplObject(block);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetCreateHookForIecplObject"/>.
        /// </summary>
        public string GetCreateHookForIecplObject(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            // The language comes from IBlock.Language, or for a function block template from its
            // "LanguageId" expando, which is 0 when absent and is checked against the core
            // BlockLanguage. Any other object keeps NONE, for which GetIecplObjectDefinition
            // returns null, so the result is an empty string.
            ProgrammingLanguage progLang = ProgrammingLanguage.NONE;
            if (iecplObject is IBlock block)
            {
                progLang = block.Language;
            }
            else if (iecplObject is IInternalFunctionBlockTemplate template)
            {
                progLang = (ProgrammingLanguage)template.GetExpandoDataRaw("LanguageId", 0);
                ValidateLanguageIdExpandoValue(iecplObject, progLang);
            }

            return GetHookServiceId(iecplObject, progLang, c_IECPLCreateHook);
        }

        /// <summary>
        /// Gets the delete hook for the specified IECPL object
        /// </summary>
        /// <param name="block">The block to be deleted</param>
        /// <param name="target">The target of the operation; must not be null.</param>
        /// <returns>The service ID for the delete hook for the specified object; an empty string if none is defined.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="block"/> is null.</exception>
        /// <exception cref="BlockLogicException"><paramref name="target"/> is null.</exception>
        public string GetDeleteHook(ICoreObject block, ICoreObject target)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (target == null)
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetDeleteHook.");
            }

            // Block type and postfix come from the core subtype and the language from the block's
            // source data. The scope comes from the target argument, not from the block.
            BlockClass blockType = GetBlockType(block.GetCoreAttributes().Subtype, out string blockTypePostfix);
            if (blockType == 0)
            {
                return string.Empty;
            }
            
            IGeneralBlockSourceData blockAttributes = block.GetAttributeSet<IGeneralBlockSourceData>();

            IecplObjectDefinition iecplObjectDefinition = this.GetIecplObjectDefinition(
                                                              target, 
                                                              blockType, 
                                                              blockTypePostfix, 
                                                              blockAttributes.BlockLanguage.ToBlockHandlingLanguage());
            if (iecplObjectDefinition == null)
            {
                return string.Empty;
            }

            if (iecplObjectDefinition.HookInterfaces.TryGetValue(c_IECPLDeleteHook, out string deleteHookServiceId))
            {
                return deleteHookServiceId;
            }

            return string.Empty;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetCreateHookInLibrary"/>.
        /// </summary>
        public string GetCreateHookInLibrary(IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Library blocks are resolved against the fixed scope "LibraryClassic", or
            // "LibraryPlus" when TargetContext is "PlusCode" in any letter case. A hook is found
            // only if the merged XML has a Target with that Family.
            string libraryTarget = "LibraryClassic";
            if (block.TargetContext.Equals("PlusCode", StringComparison.OrdinalIgnoreCase))
            {
                libraryTarget = "LibraryPlus";
            }

            var targetDescription = GetTargetDescription(libraryTarget);
            if (targetDescription == null)
            {
                return string.Empty;
            }

            string subType = ((IIECPLObject)block).Subtype;
            string postfix = GetPostfix(((IIECPLObject)block).Blocktype, subType);
            IecplObjectDefinition iecplObjectDefinition = targetDescription.GetIecplObjectDefinition(
                ((IIECPLObject)block).Blocktype, postfix, block.Language);
            if (iecplObjectDefinition == null)
            {
                return string.Empty;
            }

            if (iecplObjectDefinition.HookInterfaces.TryGetValue(c_IECPLCreateHook, out string createHookServiceId))
            {
                return createHookServiceId;
            }

            return string.Empty;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetTypeCreateHookInLibrary"/>.
        /// </summary>
        public string GetTypeCreateHookInLibrary(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            var lib = iecplObject.CoreObject;
            if (lib == null)
            {
                throw new BlockLogicException("Core instance of BL isn't supposed to be null.");
            }

            // Returns an empty string when the core object has no TargetContext expando value. Any
            // non-empty value throws, so this method never yields a hook id.
            string targetContext = lib.GetIECPLExpandoData("TargetContext", (string)null);
            if (string.IsNullOrEmpty(targetContext))
            {
                return string.Empty;
            }

            throw new BlockLogicException(iecplObject.Name + ": try to executed TypeCreateHookInLib for " +
                                          targetContext);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetTypeCreateHook"/>.
        /// </summary>
        public string GetTypeCreateHook(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            var bl = iecplObject.CoreObject;
            if (bl == null)
            {
                throw new BlockLogicException("Core instance of BL isn't supposed to be null.");
            }

            IGenericAttributeSet accessor = bl.GetIECPLExpandoData();
            if (accessor == null)
            {
                throw new BlockLogicException("Generic attribute set access isn't supposed to be null.");
            }

            int languageId = 0;
            // The LanguageId attribute must be a boxed int because the cast unboxes it, and it is
            // 0 when absent. The number is turned into ProgrammingLanguage through its text and
            // validated against the block language. Then the create hook of the object's own scope
            // is looked up.
            object attr = accessor.GetAttribute("LanguageId");
            if (attr != null)
            {
                languageId = (int)attr;
            }

            if (!Enum.TryParse(languageId.ToString(), out ProgrammingLanguage progLang))
            {
                throw new BlockLogicException(
                    bl.GetName() + @": languageId is not parseable: " + languageId.ToString());
            }

            ValidateLanguageIdExpandoValue(iecplObject, progLang);

            return GetHookServiceId(iecplObject, progLang, c_IECPLCreateHook);
        }

        /// <summary>
        /// NONE is accepted without comparison. Any other id must equal the core BlockLanguage
        /// after conversion, or a BlockLogicException names both values.
        /// </summary>
        private static void ValidateLanguageIdExpandoValue(IIECPLObject iecplObject, ProgrammingLanguage languageId)
        {
            if (languageId == ProgrammingLanguage.NONE)
            {
                return;
            }

            IGeneralBlockSourceData attr = iecplObject.CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
            var checkProgLang = attr.BlockLanguage;
            if (checkProgLang.ToBlockHandlingLanguage() != languageId)
            {
                throw new BlockLogicException($"{iecplObject.Name}: languageId differs to BlockLanguage: lang={checkProgLang}  id={languageId}");
            }
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetCompareHook"/>.
        /// </summary>
        public string GetCompareHook(IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // As with the other block hooks, the id depends on the block's scope, type, postfix
            // and language. An IsTRef core object or language NONE gives an empty string.
            return GetHookServiceId(block, block.Language, c_IECPLCompareHook);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetConvertHook"/>.
        /// </summary>
        public string GetConvertHook(IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // ExecuteClientUpgrade uses this lookup to find the hook it runs during an upgrade.
            return GetHookServiceId(block, block.Language, c_IECPLConvertHook);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetOpenModeHook"/>.
        /// </summary>
        public string GetOpenModeHook(IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Same resolution as the other block hooks, with the open mode key.
            return GetHookServiceId(block, block.Language, c_IECPLOpenModeHook);
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetCopyHook"/>
        /// </summary>
        public string GetCopyHook(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Works on a bare core object: type and postfix from its subtype, language from its
            // source data, scope from the ControllerTarget of its target info. A null target info
            // gives a null controller, and the result is then an empty string.
            var subType = coreObject.GetCoreAttributes().Subtype;
            var blockType = GetBlockType(subType, out string blockTypePostfix);
            if (blockType == 0)
            {
                return string.Empty;
            }

            var blockAttributes = coreObject.GetAttributeSet<IGeneralBlockSourceData>();

            IecplObjectDefinition iecplObjectDefinition = GetIecplObjectDefinition(
                ((VELVOTROInfo)IecplUtilities.GetTargetInfo(coreObject))?.ControllerTarget,
                blockType,
                blockTypePostfix,
                blockAttributes.BlockLanguage.ToBlockHandlingLanguage());
            if (iecplObjectDefinition == null)
            {
                return string.Empty;
            }

            if (iecplObjectDefinition.HookInterfaces.TryGetValue(c_IECPLCopyHook, out string copyHook))
            {
                return copyHook;
            }

            return string.Empty;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetOnlineExtensionHookList"/>
        /// </summary>
        public List<string> GetOnlineExtensionHookList(ICoreObject controllerTarget)
        {
            // Collects each distinct online extension hook id of the scope's definitions, in
            // definition order. Unlike most lookups, a missing scope throws here.
            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                throw new BlockLogicException("Error in compiler description: Null reference in GetDownloadHooklist.");
            }

            var returnHooks = new List<string>();
            foreach (var definition in targetDescription.IecplObjectDefinitions)
            {
                if (definition.HookInterfaces.TryGetValue(c_IECPLOnlineExtensionHook, out string onlineExtensionHook) &&
                    !returnHooks.Contains(onlineExtensionHook))
                {
                    returnHooks.Add(onlineExtensionHook);
                }
            }

            return returnHooks;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetBlockCompiler"/>.
        /// </summary>
        public string GetBlockCompiler(IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // An IsTRef core object gets no compiler id at all, not even the fixed default.
            if (block.CoreObject.IsTRef)
            {
                return string.Empty;
            }

            // A BlockCompiler id from the matching definition takes precedence over the defaults
            // below.
            IecplObjectDefinition iecplObjectDefinition = this.GetIecplObjectDefinition((IIECPLObject)block, block.Language);
            if (iecplObjectDefinition != null)
            {
                if (iecplObjectDefinition.HookInterfaces.TryGetValue(c_BlockCompiler, out string compilerHook))
                {
                    return compilerHook;
                }
            }

            // The default depends on block.PLC.IsPlusPLC and on whether Blocktype is
            // BlockClass.DB. For example, a block of another class on a PLC where IsPlusPLC is
            // false gets "IECPL.Classic.CodeBlockCompiler".
            if (block.PLC.IsPlusPLC)
            {
                return block.Blocktype == BlockClass.DB ? "IECPL.Plus.DataBlockCompiler" : "IECPL.Plus.CodeBlockCompiler";
            }

            return block.Blocktype == BlockClass.DB ? "IECPL.Classic.DataBlockCompiler" : "IECPL.Classic.CodeBlockCompiler";
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetUnitCompiler"/>.
        /// </summary>
        public string GetUnitCompiler(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            CompileUnitDefinition compileUnitDefinition = GetCompileUnitDefinition(compileUnit);
            if (compileUnitDefinition == null)
            {
                return string.Empty;
            }

            // A ProgrammingContext of "Plain" gives the bare key "UnitCompiler", and any other
            // context is appended, so "X" gives "UnitCompilerX". A null context also gives
            // "UnitCompiler", because string concatenation treats null as empty.
            string programmingContextKey = string.Empty;
            if (compileUnit.ProgrammingContext != "Plain")
            {
                programmingContextKey = compileUnit.ProgrammingContext;
            }

            string interfaceType = c_UnitCompiler + programmingContextKey;
            if (compileUnitDefinition.HookInterfaces.TryGetValue(interfaceType, out string unitCompiler))
            {
                return unitCompiler;
            }

            return string.Empty;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetCompileUnitLanguageServiceId"/>.
        /// </summary>
        public string GetCompileUnitLanguageServiceId(ICompileUnit compileUnit, string type)
        {
            // A null unit and an empty type are both rejected with ArgumentNullException. The
            // returned id is the ServiceId exactly as written in the XML.
            if (compileUnit == null || string.IsNullOrEmpty(type))
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            CompileUnitDefinition compileUnitDefinition = GetCompileUnitDefinition(compileUnit);
            if (compileUnitDefinition == null)
            {
                return string.Empty;
            }

            if (compileUnitDefinition.LanguageServices.TryGetValue(type, out string dlcServiceId))
            {
                return dlcServiceId;
            }

            return string.Empty;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetLanguageServiceId"/>.
        /// </summary>
        public string GetLanguageServiceId(IBlockBase block, string type, out bool singletonBlock)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            singletonBlock = false;

            IecplObjectDefinition iecplObjectDefinition = this.GetIecplObjectDefinition((IIECPLObject)block, block.Language);
            if (iecplObjectDefinition == null)
            {
                return string.Empty;
            }

            if (!iecplObjectDefinition.LanguageServices.TryGetValue(type, out string serviceIdAndSingletonInfo))
            {
                return string.Empty;
            }

            // The stored value "serviceId/singleton" is split at '/': part 0 is returned, and part
            // 1 sets singletonBlock through Convert.ToBoolean. Example: "Svc.A/true" returns
            // "Svc.A" with singletonBlock true. Every earlier return leaves singletonBlock false.
            string[] substrings = serviceIdAndSingletonInfo.Split('/');
            singletonBlock = Convert.ToBoolean(substrings[1]);
            return substrings[0];
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetIsIecplObjectSupported"/>. Asked once the block
        /// itself is supported (GetIsBlockSupported): a block of a controller that this installation
        /// does not support can be edited but neither downloaded nor uploaded. Standalone blocks are
        /// not checked.
        /// </summary>
        public bool GetIsIecplObjectSupported(IBlockBase block, out ProhibitedActions prohibitedActions, out IMessageCell messageCell)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            prohibitedActions = ProhibitedActions.None;
            messageCell = null;

            // A block without ControllerTarget, or one whose PLC is supported, passes. Otherwise
            // download and upload are prohibited and false is returned. messageCell is always
            // null.
            if (block.PLC.ControllerTarget == null || block.PLC.IsSupported)
            {
                return true;
            }

            prohibitedActions = ProhibitedActions.Download | ProhibitedActions.Upload;
            return false;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetIsBlockSupported"/>.
        /// </summary>
        public bool GetIsBlockSupported(IBlockBase block, out string messageId, out MessageCellParameters parameters)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            messageId = string.Empty;
            parameters = null;

            // Do not check when block is standalone even if it has a PLC binding for some reason
            if (block.PLC.ControllerTarget == null)
            {
                return true;
            }

            // Block has been deleted recently
            if (block.CoreObject.IsTRef)
            {
                return false;
            }

            // Checks run in a fixed order, and the first failure sets messageId and parameters:
            // differing IECPL functionality, a missing definition (with a separate message for
            // class blocks), class method blocks, the language-support service, then compile units
            // in other languages.
            if (block.PLC.IsSupported)
            {
                // Check for unsupported blocks and their identifiers given by core and transmitted over PLC
                if (block.PLC.GetFeatureSet<IInternalFeatureSet>().IsIecplFunctionalityDifferent(block.CoreObject))
                {
                    // A block of a supported PLC whose IECPL functionality differs, as the PLC's
                    // internal feature set reports, is rejected before its language is examined.
                    parameters = new MessageCellParameters(StandardLocationNavigator.SelectInPNV((IIECPLObject)block), Array.Empty<object>());
                    messageId = "BL_UNSUPPORTED_FEATURES";
                    return false;
                }
            }

            // Check that the language of the block is defined for the PLC
            TargetDescription targetDescription = GetTargetDescription(block.PLC);

            // The PLC's scope must have a description here, since GetIecplObjectDefinition is
            // called on it without a null check.
            IecplObjectDefinition iecplObjectDefinition = targetDescription.GetIecplObjectDefinition(block);
            if (iecplObjectDefinition == null)
            {
                // Do not allow Ultrablock classes at all if the iecpl object definition doesn't exists for this targetfamily
                // Future product where derived class (but no method blocks are supported) is used by older product PLC
                if (block.Blocktype == BlockClass.Class) 
                {
                    // A class block without a definition for this scope gets its own message
                    // instead of the generic language message.
                    parameters = new MessageCellParameters(
                        StandardLocationNavigator.SelectInPNV((IIECPLObject) block),
                        Array.Empty<object>());
                    messageId = "BL_CLASS_NOT_SUPPORTED_DIFFPLC";
                    return false;
                }

                var language = block.Language;

                // Due to backwards compatibility, returning the correct programming language for blocks with undefined programming language
                if (language == ProgrammingLanguage.DefaultBRIVOBEX)
                {
                    language = ProgrammingLanguage.BRIVOBEX;
                }

                parameters = new MessageCellParameters(
                    StandardLocationNavigator.SelectInPNV((IIECPLObject) block),
                    new object[] {language.ToString()});
                messageId = "BL_LANGUAGE_NOT_SUPPORTED_IN_PLC";
                return false;
            }

            if (block.Blocktype == BlockClass.Class && !CheckClassBlockContent(block, targetDescription))
            {
                parameters = new MessageCellParameters(
                    StandardLocationNavigator.SelectInPNV((IIECPLObject) block),
                    Array.Empty<object>());
                messageId = "BL_METHODS_NOT_SUPPORTED_IN_PLC";
                return false;
            }

            // A language with an IProgrammingLanguageSupport service is also asked whether this
            // controller, language, block type and postfix are allowed.
            if (iecplObjectDefinition.LanguageServices.TryGetValue(
                typeof(IProgrammingLanguageSupport).FullName, out string programingLanguageService))
            {
                // Availablity of language based on licence and programming
                string[] substrings = programingLanguageService.Split('/');
                // Only the service id before '/' is used, and the singleton part is ignored.
                IProgrammingLanguageSupport loadedPlService = ((IIECPLObject)block).DlcLocater()
                    .LoadDlc<IProgrammingLanguageSupport>(substrings[0]);
                string subtype = ((IIECPLObject)block).Subtype;
                string blockTypePostfix = GetPostfix(((IIECPLObject)block).Blocktype, subtype);
                if (!loadedPlService.IsLangugageSupported(
                    block.ControllerTarget, block.Language, block.Blocktype, blockTypePostfix))
                {
                    parameters = new MessageCellParameters(
                        StandardLocationNavigator.SelectInPNV((IIECPLObject)block),
                        new object[] {(block.Language).ToString()});
                    messageId = "BL_LANGUAGE_NOT_SUPPORTED_IN_PLC";
                    return false;
                }
            }

            // The block's own language has passed at this point. Each compile unit written in
            // another language still needs a unit compiler for its context key.
            return CheckAlternativeCompileUnitLanguages(
                block, targetDescription, out messageId, out parameters);
        }

        private static bool CheckClassBlockContent(IBlockBase block, TargetDescription targetDescription)
        {
            // A block whose class is BlockClass.Class but that is not an IClassBlock fails. Every
            // method block needs its own definition in the scope and must pass the same compile
            // unit check as the class, and the first failure ends the loop. A class with no method
            // blocks passes.
            if (!(block is IClassBlock scb))
            {
                return false;
            }

            foreach (var currentBlock in scb.MethodBlocks)
            {
                if (targetDescription.GetIecplObjectDefinition(currentBlock) == null)
                {
                    return false;
                }

                if (!CheckAlternativeCompileUnitLanguages(currentBlock, targetDescription, out _, out _))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Whether the PLC's description has a unit compiler for each compile unit of the block that is in another
        /// language than the block (same rule as GetIsSupportedLanguage); otherwise the language of the first unit
        /// that has none is reported as not supported.
        /// </summary>
        private static bool CheckAlternativeCompileUnitLanguages(IBlockBase block, TargetDescription targetDescription, out string messageId, out MessageCellParameters parameters)
        {
            messageId = string.Empty;
            parameters = null;
            // Leaving the loop at the first unsupported unit disposes the linked-object collection
            // that LookUpCompileUnitsWithOtherProgrammingLanguage opened.
            foreach (ICoreObject compileUnit in LookUpCompileUnitsWithOtherProgrammingLanguage(block.CoreObject, block.Language))
            {
                ICompileUnitData compileUnitData = compileUnit.GetAttributeSet<ICompileUnitData>();
                ProgrammingLanguage language = compileUnitData.ProgrammingLanguage.ToBlockHandlingLanguage();
                CompileUnitDefinition compileUnitDefinition = targetDescription.GetCompileUnitDefinition(language);
                // "Plain" maps to the bare "UnitCompiler" key, as in GetUnitCompiler.
                string programmingContextKey = compileUnitData.ProgrammingContext != "Plain" ? compileUnitData.ProgrammingContext : string.Empty;
                if (compileUnitDefinition != null && compileUnitDefinition.HookInterfaces.ContainsKey(c_UnitCompiler + programmingContextKey))
                {
                    continue;
                }

                parameters = new MessageCellParameters(
                    StandardLocationNavigator.SelectInPNV((IIECPLObject)block),
                    new object[] {language.ToString()});
                messageId = "BL_LANGUAGE_NOT_SUPPORTED_IN_PLC";
                return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="ICompilerDescriptionService.GetIsSupportedLanguage"/>
        /// </summary>
        public bool GetIsSupportedLanguage(ICoreObject controllerTarget, ICoreObject block, ProgrammingLanguage blockLanguage)
        {
            if (controllerTarget == null || block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Block type and postfix come from the core subtype, but the language is the caller's
            // blockLanguage, so a language can be tested before it is applied to the block. The
            // scope must have a description, because the result of GetTargetDescription is used
            // without a null check.
            BlockClass blockType = GetBlockType(block.GetCoreAttributes().Subtype, out string blockTypePostfix);
            if (blockType == 0)
            {
                return false;
            }

            TargetDescription targetDescription = GetTargetDescription(controllerTarget);
            IecplObjectDefinition iecplObjectDefinition = targetDescription.GetIecplObjectDefinition(blockType, blockTypePostfix, blockLanguage);
            if (iecplObjectDefinition == null)
            {
                return false;
            }

            // Objects that are not code block data need only the definition. For code blocks,
            // every compile unit in a language other than blockLanguage must have a unit compiler
            // for its context key.
            if (!block.IsCodeBlockData())
            {
                return true;
            }

            // Before checking compile units for used programming languages
            // this method is even called with compile units in wrong programming languages
            // for example module foldings
            foreach (ICoreObject compileUnit in LookUpCompileUnitsWithOtherProgrammingLanguage(
                block, blockLanguage))
            {
                ICompileUnitData compileUnitData = compileUnit.GetAttributeSet<ICompileUnitData>();
                CompileUnitDefinition compileUnitDefinition = targetDescription.GetCompileUnitDefinition(compileUnitData.ProgrammingLanguage.ToBlockHandlingLanguage());
                if (compileUnitDefinition != null)
                {
                    string programmingContextKey = string.Empty;
                    if (compileUnitData.ProgrammingContext != "Plain")
                    {
                        programmingContextKey = compileUnitData.ProgrammingContext;
                    }

                    string interfaceType = c_UnitCompiler + programmingContextKey;
                    if (compileUnitDefinition.HookInterfaces.ContainsKey(interfaceType))
                    {
                        continue;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets if block data fromt core library are valid for specific PLC.
        /// <para>
        /// The target-family need to be specified explicit because of migration history.
        /// </para>
        /// </summary>
        /// <param name="block">Block from type <see cref="ICoreObject"/>.</param>
        /// <param name="targetFamily">The PLC scope (e.g. S7-1500).</param>
        /// <returns><c>true</c>, if the block is valid for the specified PLC; otherwise <c>false</c>.</returns>
        public bool IsBlockLanguageSupportedByPlc(ICoreObject block, string targetFamily = null)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // A core object without IECPL object gives false. The cast requires that an existing
            // IECPL object is an IBlock.
            var blockBL = (IBlock)IecplUtilities.GetIECPLObject(block);
            if (blockBL == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(targetFamily))
            {
                // Retrieve target family out of core object
                targetFamily = blockBL.PLC.VersionInfo.PlcScopeAsString;
                // Without an explicit family the PLC's own scope is used, and a PLC that reports
                // none throws.
                if (string.IsNullOrEmpty(targetFamily))
                {
                    throw new BlockLogicException(
                        "Error in compiler description: Method could not get a target (PlcScope)");
                }
            }

            // Regard default cases (no PLC scope, programming language combination is supported)
            var targetDescription = GetTargetDescription(targetFamily);
            // A family without description counts as supported, so unknown families never reject a
            // block.
            if (targetDescription == null)
            {
                return true;
            }

            return targetDescription.GetIecplObjectDefinition(blockBL) != null;
        }

        #endregion

        #region ICompilerDescriptionPlugIn overrides

        /// <summary>
        /// Delegates to the scope-independent lookup with the object's BlockLanguage and subtype. A
        /// null object gives null instead of throwing.
        /// </summary>
        MultiLanguageString ICompilerDescriptionPlugIn.GetProgrammingLanguageString(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }

            IGeneralBlockSourceData blockAttributes = coreObject.GetAttributeSet<IGeneralBlockSourceData>();
            return this.GetProgrammingLanguageString(blockAttributes.BlockLanguage.ToBlockHandlingLanguage(), coreObject.GetCoreAttributes().Subtype);
        }

        /// <summary>
        /// Gets the service id of the debug unit supplier of the compile unit.
        /// </summary>
        public string GetDebugUnitSupplier(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            CompileUnitDefinition compileUnitDefinition = GetCompileUnitDefinition(compileUnit);
            if (compileUnitDefinition == null)
            {
                return null;
            }

            // Same key rule as GetUnitCompiler, with the DebugUnitSupplier prefix. A missing
            // definition or key returns null, not an empty string.
            string programmingContextKey = string.Empty;
            if (compileUnit.ProgrammingContext != "Plain")
            {
                programmingContextKey = compileUnit.ProgrammingContext;
            }

            string interfaceType = c_DebugUnitSupplier + programmingContextKey;
            if (compileUnitDefinition.HookInterfaces.TryGetValue(interfaceType, out string result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Gets the service id of the debug block supplier of the code block.
        /// </summary>
        public string GetDebugBlockSupplier(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException(nameof(codeBlock));
            }

            if (codeBlock.ControllerTarget == null)
            {
                return null;
            }

            if (codeBlock.CoreObject.IsTRef)
            {
                return null;
            }

            // A block without controller or with an IsTRef core object has returned null already.
            // Otherwise the result is the DebugBlockSupplier id of the definition for the block's
            // type, postfix and language in the controller's scope.
            string subType = ((IIECPLObject)codeBlock).Subtype;
            string blockTypePostfix = GetPostfix(((IIECPLObject)codeBlock).Blocktype, subType);
            IecplObjectDefinition iecplObjectDefinition = GetIecplObjectDefinition(
                codeBlock.ControllerTarget, ((IIECPLObject)codeBlock).Blocktype, blockTypePostfix,codeBlock.Language);
            if (iecplObjectDefinition == null)
            {
                return null;
            }

            if (iecplObjectDefinition.HookInterfaces.TryGetValue(c_DebugBlockSupplier, out string debugHook))
            {
                return debugHook;
            }

            return null;
        }

        /// <summary>
        /// Gets the block type postfix id of a subtype string.
        /// </summary>
        public int GetBlockTypePostfixId(string subType)
        {
            // The text after the first '.' is looked up in the postfix list, and the id of the
            // first matching entry is returned. With only the hard-coded entries, "OB.Startup"
            // gives 2. A subtype without '.' or with an unknown postfix gives 0, and subType must
            // not be null.
            if (!subType.Contains("."))
            {
                return 0;
            }

            subType = subType.Substring(subType.IndexOf('.') + 1);
            if (m_BlockTypePostfix.Contains(subType))
            {
                return m_BlockTypePostfixId[m_BlockTypePostfix.IndexOf(subType)];
            }

            return 0;
        }

        /// <summary>
        /// Gets the subtype string of a block type and a postfix id.
        /// </summary>
        public string GetSubtypeString(BlockClass type, int postfixId)
        {
            if (postfixId < 0)
            {
                throw new BlockLogicException("Invalid postfix id.");
            }

            // e.g. OB32 or OB50.CyclicInterrupt
            string subtype = InternalUtilities.AsString(type);
            // Id 0 and ids not in the list return the bare type text. Otherwise the first postfix
            // recorded with that id is appended. Example: when no XML postfix uses id 4, id 4
            // gives the type text followed by ".CyclicInterrupt".
            if (postfixId != 0 && m_BlockTypePostfixId.Contains(postfixId))
            {
                return subtype + "." + m_BlockTypePostfix[m_BlockTypePostfixId.IndexOf(postfixId)];
            }

            return subtype;
        }

        /// <summary>
        /// Gets the subtype string of a block type for a target and a programming language.
        /// </summary>
        public string GetSubtypeString(ICoreObject target, BlockClass type, ProgrammingLanguage language)
        {
            // e.g. OB32 or OB50.CyclicInterrupt
            var subtype = InternalUtilities.AsString(type);

            // Scope NONE returns the bare type text. Other scopes are answered once per scope and
            // language and cached in m_OnlineClassicPostfixes under a key such as
            // "Scope.Language". The block type is not part of that key, so the first type asked
            // for a pair fixes the cached answer for that pair.
            PlcScope plcScope = IecplUtilities.GetTargetInfo(target).PlcScope;
            if (plcScope == PlcScope.NONE)
            {
                return subtype;
            }

            // classic programming languages might use diffent postfixes for different block types
            var plcScopeAndLangKey = plcScope + "." + language;
            if (m_OnlineClassicPostfixes.TryGetValue(plcScopeAndLangKey, out string postfix))
            {
                return string.IsNullOrEmpty(postfix) ? subtype : subtype + "." + postfix;
            }

            //get targetdescription by plcscope
            TargetDescription compilerDescription = GetTargetDescription(plcScope.ToString());

            // Without a description for the scope nothing is cached, and every call repeats this
            // search and returns the bare type text.
            if (compilerDescription != null)
            {
                // A postfix is appended only when exactly one definition of the scope covers both
                // type and language and that definition has a postfix. The loop stops at a second
                // match, since the count can then no longer be 1.
                int found = 0;
                IecplObjectDefinition matchingIecplObjectDefinition = null;
                //find IecplObjectDefinition which contains language and BlockClass type (without looking for postfix)
                foreach (IecplObjectDefinition objectDefinition in compilerDescription.IecplObjectDefinitions)
                {
                    if (objectDefinition.BlockTypes.Contains(type) && objectDefinition.ProgrammingLanguage == language)
                    {
                        found++;
                        matchingIecplObjectDefinition = objectDefinition;
                        if (found > 1)
                        {
                            //no need to search further, this language is subject to mutlitple postfixes and has 
                            //to be handled specially
                            break;
                        }
                    }                    
                }

                // For two or more matches, or a single match without postfix, the empty string is
                // cached and the bare type text is returned.
                if (found == 1 && !string.IsNullOrEmpty(matchingIecplObjectDefinition.BlockTypePostfix))
                {
                    //only one matching IecplObjectDefinition that contains a postfix, so this one is the postfix the data block uses
                    m_OnlineClassicPostfixes.Add(plcScopeAndLangKey, matchingIecplObjectDefinition.BlockTypePostfix);
                    return subtype + "." + matchingIecplObjectDefinition.BlockTypePostfix;
                }

                //store info to avoid re-analysis of matching language => postfix
                m_OnlineClassicPostfixes.Add(plcScopeAndLangKey, string.Empty);
            }

            return subtype;
        }

        /// <summary>
        /// Runs the convert hook of a block during an upgrade.
        /// </summary>
        public bool ExecuteClientUpgrade(ICoreObject objectToConvert, IConvertInfo convertInfo)
        {
            if (convertInfo == null)
            {
                return false;
            }

            // Returns false only for a null convertInfo or a core object without IECPL object.
            // With no convert hook the upgrade still reports true.
            IBlock blockBL = (IBlock)IecplUtilities.GetIECPLObject(objectToConvert);
            if (blockBL == null)
            {
                return false;
            }

            string convertHook = GetConvertHook(blockBL);
            if (!string.IsNullOrEmpty(convertHook))
            {
                var iecplConvertHook = objectToConvert.LoadDlc<IIECPLConvertHook>(convertHook);
                iecplConvertHook.OnConvert(objectToConvert, convertInfo);
            }

            return true;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Shared by all block hook getters. It resolves the definition for the object's scope,
        /// type and postfix with the given language, then looks up hookKey, and any miss gives an
        /// empty string.
        /// </summary>
        private string GetHookServiceId(IIECPLObject iecplObject, ProgrammingLanguage programmingLanguage, string hookKey)
        {
            IecplObjectDefinition iecplObjectDefinition = GetIecplObjectDefinition(iecplObject, programmingLanguage);
            if (iecplObjectDefinition != null)
            {
                if (iecplObjectDefinition.HookInterfaces.TryGetValue(hookKey, out string serviceId))
                {
                    return serviceId;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// NONE or an IsTRef core object yields null before the PLC is used. The scope comes from
        /// iecplObject.PLC.PlcScope in string form, which has to equal a Family value in the XML.
        /// </summary>
        private IecplObjectDefinition GetIecplObjectDefinition(IIECPLObject iecplObject, ProgrammingLanguage programmingLanguage)
        {
            if (programmingLanguage == ProgrammingLanguage.NONE || iecplObject.CoreObject.IsTRef)
            {
                return null;
            }

            // Get postfix
            BlockClass type = iecplObject.Blocktype;
            string blockTypePostfix = GetPostfix(type, iecplObject.Subtype);

            return this.GetIecplObjectDefinition(iecplObject.PLC.PlcScope, type, blockTypePostfix, programmingLanguage);
        }

        private IecplObjectDefinition GetIecplObjectDefinition(PlcScope plcScope, BlockClass blockType, string blockTypePostfix, ProgrammingLanguage programmingLanguage)
        {
            // A scope without description gives null through the null-conditional call.
            return GetTargetDescription(InternalUtilities.AsString(plcScope))?.GetIecplObjectDefinition(blockType, blockTypePostfix, programmingLanguage);
        }

        private IecplObjectDefinition GetIecplObjectDefinition(
            ICoreObject controllerTarget, BlockClass blockType, string blockTypePostfix, ProgrammingLanguage programmingLanguage)
        {
            if (controllerTarget == null)
            {
                return null;
            }

            return GetTargetDescription(controllerTarget)?.GetIecplObjectDefinition(blockType, blockTypePostfix, programmingLanguage);
        }

        /// <summary>
        /// Orders display names by the first token in the fixed list that the enum name contains,
        /// then appends the remaining names in their original order. languageStrings[i] must name
        /// progarmmingLanguages[i]. Example: languages whose enum names contain "GRAPH", nothing
        /// listed, and "LAD", with names [g, x, l], give [l, g, x].
        /// </summary>
        private static List<MultiLanguageString> SortProgrammingLanguageList(
            IList<MultiLanguageString> languageStrings, IList<ProgrammingLanguage> progarmmingLanguages)
        {
            var sortedList = new List<MultiLanguageString>();

            // Containment, not equality, is tested, so a member whose name only includes a token,
            // such as DefaultBRIVOBEX, sorts with that token.
            string[] orderedLanguages = { "LAD", "FBD", "CEM", "STL", "BRIVOBEX", "GRAPH" };
            foreach (string language in orderedLanguages)
            {
                foreach (var curLang in progarmmingLanguages)
                {
                    if (curLang.ToString().Contains(language))
                    {
                        sortedList.Add(languageStrings[progarmmingLanguages.IndexOf(curLang)]);
                    }
                }
            }

            foreach (var langString in languageStrings)
            {
                if (!sortedList.Contains(langString))
                {
                    sortedList.Add(langString);
                }
            }

            return sortedList;
        }

        #region TargetDescription lookup methods

        /// <summary>
        /// Gets the GroupInfoServiceId for the specified BlockType and groupName.
        /// </summary>
        private string GetGroupInfoServiceId(ICoreObject controllerTarget, BlockClass blockType, string groupName)
        {
            // Throws for a null target or an empty group, but the public callers check both first
            // and return their own empty result instead.
            if (controllerTarget == null || string.IsNullOrEmpty(groupName))
            {
                throw new BlockLogicException(
                    "Error in compiler description: Null reference in GetGroupInfo.");
            }

            var targetDescription = GetTargetDescription(controllerTarget);
            if (targetDescription == null)
            {
                return string.Empty;
            }

            foreach (var definition in targetDescription.IecplObjectDefinitions)
            {
                // The first definition with this group and block type that carries a group info
                // service id wins.
                if (definition.GroupName == groupName && definition.BlockTypes.Contains(blockType) &&
                    !string.IsNullOrEmpty(definition.GroupInfoServiceId))
                {
                    return definition.GroupInfoServiceId;
                }
            }

            return string.Empty;
        }

        private TargetDescription GetTargetDescription(ICoreObject controllerTarget)
        {
            // The target info is cast to VELVOTROInfo. A null controller gives a null description
            // instead of an exception.
            VELVOTROInfo plcInfo = controllerTarget != null ? (VELVOTROInfo)IecplUtilities.GetTargetInfo(controllerTarget) : null;
            return this.GetTargetDescription(plcInfo);
        }

        private TargetDescription GetTargetDescription(VELVOTROInfo plc)
        {
            if (plc == null)
            {
                return null;
            }

            // PlcScopeAsString must equal a Target's Family attribute exactly for a description to
            // be found.
            var plcScope = plc.VersionInfo.PlcScopeAsString;
            return this.GetTargetDescription(plcScope);
        }

        private TargetDescription GetTargetDescription(string plcScope)
        {
            // Linear search. Because the first initialization pass keeps scopes unique, at most
            // one entry can match.
            foreach (var targetDescription in m_TargetDescriptions)
            {
                if (targetDescription.PlcScope == plcScope)
                {
                    return targetDescription;
                }
            }

            return null;
        }

        private CompileUnitDefinition GetCompileUnitDefinition(ICompileUnit compileUnit)
        {
            // The compile unit's parent PLC selects the scope, and its ProgrammingLanguage selects
            // the single merged definition for that language.
            return GetTargetDescription(compileUnit.Parent.PLC)?.GetCompileUnitDefinition(
                compileUnit.ProgrammingLanguage);
        }
        #endregion

        /// <summary>
        /// Returns the postfix of an subtype string.
        /// </summary>
        /// <param name="blockType"></param>
        /// <param name="subType">Subtype string.</param>
        /// <returns>Postfix of the subtype string or a empty string if no postfix exists.</returns>
        private static string GetPostfix(BlockClass blockType, string subType)
        {
            // An OB subtype for which OBSubtypes.GetPostfix returns "OB" has no postfix. Otherwise
            // everything after the first '.' is the postfix: "OB.Startup" gives "Startup", "X.a.b"
            // gives "a.b", and a subtype without '.' gives an empty string. subType must not be
            // null.
            if (blockType == BlockClass.OB && OBSubtypes.GetPostfix(subType) == "OB")
            {
                return string.Empty;
            }

            var postfix = string.Empty;
            if (subType.Contains("."))
            {
                postfix = subType.Substring(subType.IndexOf('.') + 1);
            }

            return postfix;
        }

        /// <summary>
        /// Returns the <see cref="BlockClass"/> of a subtype string.
        /// </summary>
        /// <param name="subType">Subtype string.</param>
        /// <param name="postfix">Postfix out.</param>
        /// <returns><see cref="BlockClass"/> type.</returns>
        private static BlockClass GetBlockType(string subType, out string postfix)
        {
            // A null or empty subtype gives 0 with an empty postfix. The part before the first '.'
            // is parsed as BlockClass. On success the postfix comes from GetPostfix; on failure
            // the result is 0, which callers treat as no block type.
            postfix = string.Empty;

            if (string.IsNullOrEmpty(subType))
            {
                return 0;
            }

            var blockSubType = subType;
            if (blockSubType.Contains("."))
            {
                blockSubType = subType.Substring(0, subType.IndexOf('.'));
            }

            // Parse must be succeed, otherwise there a problem with CLR metadata ...
            if (Enum.TryParse(blockSubType, out BlockClass result))
            {
                postfix = GetPostfix(result, subType);
                return result;
            }

            return 0;
        }

        /// <summary>
        /// Gets all compile units which use a separate programming language than the given block.
        /// </summary>
        /// <param name="block">Either SB or FC block</param>
        /// <param name="blockLanguage">ProgrammingLanguage</param>
        /// <returns>List of compile units</returns>
        private static IEnumerable<ICoreObject> LookUpCompileUnitsWithOtherProgrammingLanguage(ICoreObject block, ProgrammingLanguage blockLanguage)
        {
            // Lazy: nothing is read until enumeration starts. The linked-object collection is
            // disposed when enumeration ends or the caller leaves its loop early. Only Sources
            // children whose compile unit language differs from blockLanguage are yielded.
            using (var sourceDataChildren = block.GetLinkedObjects(Parent4SourceData.Sources, GetLinkedObjectsFlags.ReturnChildren))
            {
                foreach (var child in sourceDataChildren)
                {
                    if (child.GetAttributeSet<ICompileUnitData>().ProgrammingLanguage.ToBlockHandlingLanguage() != blockLanguage)
                    {
                        yield return child;
                    }
                }
            }
        }
        #endregion __Local Methods__

        #region Nested types

        /// <summary>
        /// Language and compile unit definitions of one PLC scope.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
        private sealed class TargetDescription
        {
            /// <summary>
            /// Created only by InitializeTargetDescriptions, one per scope, with empty lists that
            /// the Fill methods then populate.
            /// </summary>
            public TargetDescription(string plcScope)
            {
                this.PlcScope = plcScope;
                IecplObjectDefinitions = new List<IecplObjectDefinition>();
                CompileUnitDefinitions = new List<CompileUnitDefinition>();
            }

            public string PlcScope { get; }

            public List<IecplObjectDefinition> IecplObjectDefinitions { get; }

            public List<CompileUnitDefinition> CompileUnitDefinitions { get; }

            /// <summary>
            /// Derives the postfix from the block's own subtype and matches with the block's own
            /// language.
            /// </summary>
            public IecplObjectDefinition GetIecplObjectDefinition(IBlockBase blockBL)
            {
                string subtype = ((IIECPLObject)blockBL).Subtype;
                string blockTypePostfix = GetPostfix(((IIECPLObject)blockBL).Blocktype, subtype);
                return GetIecplObjectDefinition(((IIECPLObject)blockBL).Blocktype, blockTypePostfix, blockBL.Language);
            }

            /// <summary>
            /// Returns the first definition with the language that covers the block type and has an
            /// equal postfix, where null and empty count as equal. Example: a request with postfix
            /// "" matches a definition whose BlockTypePostfix was never set.
            /// </summary>
            public IecplObjectDefinition GetIecplObjectDefinition(BlockClass blockType, string blockTypePostfix, ProgrammingLanguage programmingLanguage)
            {
                foreach (var definition in IecplObjectDefinitions)
                {
                    if (definition.ProgrammingLanguage != programmingLanguage || !definition.BlockTypes.Contains(blockType))
                    {
                        continue;
                    }

                    bool bothEmpty = string.IsNullOrEmpty(blockTypePostfix) && string.IsNullOrEmpty(definition.BlockTypePostfix);
                    if (bothEmpty || blockTypePostfix == definition.BlockTypePostfix)
                    {
                        return definition;
                    }
                }

                return null;
            }

            /// <summary>
            /// An empty postfix together with an empty group restricts the search to "Standard".
            /// The postfix filter applies when a postfix is given or onlyCreateableUI is false,
            /// with null and empty counting as equal. With onlyCreateableUI true and no postfix,
            /// any postfix matches. blockType 0 disables the type filter. Names compare by UniqueId
            /// when the query has a ResourceId, else by text, and no match gives 0.
            /// </summary>
            public ProgrammingLanguage GetProgrammingLanguage(
                MultiLanguageString programmingLanguageName,
                string groupName,
                bool onlyCreateableUI,
                BlockClass blockType,
                string blockTypePostfix)
            {
                if (string.IsNullOrEmpty(blockTypePostfix) && string.IsNullOrEmpty(groupName))
                {
                    groupName = c_GroupNameStandard;
                }

                foreach (var definition in IecplObjectDefinitions)
                {
                    if (onlyCreateableUI && !definition.CreateableUI)
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(groupName) && definition.GroupName != groupName)
                    {
                        continue;
                    }

                    if ((!string.IsNullOrEmpty(blockTypePostfix) || !onlyCreateableUI) &&
                        !(string.IsNullOrEmpty(blockTypePostfix) && string.IsNullOrEmpty(definition.BlockTypePostfix)) &&
                        definition.BlockTypePostfix != blockTypePostfix)
                    {
                        continue;
                    }

                    if (blockType != 0 && !definition.BlockTypes.Contains(blockType))
                    {
                        continue;
                    }

                    if (programmingLanguageName.ResourceId == null)
                    {
                        if (definition.ProgrammingLanguageName.ToString() != programmingLanguageName.ToString())
                        {
                            continue;
                        }
                    }
                    else if (definition.ProgrammingLanguageName.UniqueId != programmingLanguageName.UniqueId)
                    {
                        continue;
                    }

                    return definition.ProgrammingLanguage;
                }

                return 0;
            }

            /// <summary>
            /// Uses the same filters as GetProgrammingLanguage but matches on the language value
            /// and returns its display name, or null when none qualifies.
            /// </summary>
            public MultiLanguageString GetProgrammingLanguageName(
                ProgrammingLanguage programmingLanguage,
                string groupName,
                bool onlyCreateableUI,
                BlockClass blockType,
                string blockTypePostfix)
            {
                if (string.IsNullOrEmpty(blockTypePostfix) && string.IsNullOrEmpty(groupName))
                {
                    groupName = c_GroupNameStandard;
                }

                foreach (var definition in IecplObjectDefinitions)
                {
                    if (onlyCreateableUI && !definition.CreateableUI)
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(groupName) && definition.GroupName != groupName)
                    {
                        continue;
                    }

                    if ((!string.IsNullOrEmpty(blockTypePostfix) || !onlyCreateableUI) &&
                        !(string.IsNullOrEmpty(blockTypePostfix) && string.IsNullOrEmpty(definition.BlockTypePostfix)) &&
                        definition.BlockTypePostfix != blockTypePostfix)
                    {
                        continue;
                    }

                    if (blockType != 0 && !definition.BlockTypes.Contains(blockType))
                    {
                        continue;
                    }

                    if (definition.ProgrammingLanguage == programmingLanguage)
                    {
                        return definition.ProgrammingLanguageName;
                    }
                }

                return null;
            }

            /// <summary>
            /// Unlike the two lookups above, blockType is always filtered and the postfix only when
            /// non-empty. With onlyCreateableUI, each language appears once, must be createable and
            /// pass IsLanguageSupported, and the result is sorted. Otherwise every matching name is
            /// returned in definition order, repeats included.
            /// </summary>
            public MultiLanguageString[] GetProgrammingLanguageNames(
                IWorkingContext workingContext,
                string groupName,
                bool onlyCreateableUI,
                BlockClass blockType,
                string blockTypePostfix,
                ICoreObject controllerTarget)
            {
                if (string.IsNullOrEmpty(blockTypePostfix) && string.IsNullOrEmpty(groupName))
                {
                    groupName = c_GroupNameStandard;
                }

                var languageNames = new List<MultiLanguageString>();
                var languages = new List<ProgrammingLanguage>();
                foreach (var definition in IecplObjectDefinitions)
                {
                    if (!string.IsNullOrEmpty(groupName) && definition.GroupName != groupName)
                    {
                        continue;
                    }

                    if (!definition.BlockTypes.Contains(blockType))
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(blockTypePostfix) && definition.BlockTypePostfix != blockTypePostfix)
                    {
                        continue;
                    }

                    if (onlyCreateableUI)
                    {
                        if (definition.IsLanguageSupported(workingContext, controllerTarget, blockType) &&
                            definition.CreateableUI &&
                            !languages.Contains(definition.ProgrammingLanguage))
                        {
                            languageNames.Add(definition.ProgrammingLanguageName);
                            languages.Add(definition.ProgrammingLanguage);
                        }
                    }
                    else
                    {
                        languageNames.Add(definition.ProgrammingLanguageName);
                    }
                }

                if (onlyCreateableUI)
                {
                    languageNames = SortProgrammingLanguageList(languageNames, languages);
                }

                return languageNames.ToArray();
            }

            /// <summary>
            /// At most one definition per language exists, because FillCompileUnitDefinitions
            /// merges compile units of the same language.
            /// </summary>
            public CompileUnitDefinition GetCompileUnitDefinition(ProgrammingLanguage programmingLanguage)
            {
                foreach (var definition in CompileUnitDefinitions)
                {
                    if (definition.ProgrammingLanguage == programmingLanguage)
                    {
                        return definition;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Definition of a programming language for a PLC scope.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
        private class IecplObjectDefinition
        {
            /// <summary>
            /// Built by FillIecplObjectDefinitions from one ProgrammingLanguage element for one
            /// scope. MetaRefName holds that element's Name and is used to reject a second
            /// reference to it.
            /// </summary>
            public IecplObjectDefinition(string name)
            {
                MetaRefName = name;
                BlockTypes = new List<BlockClass>();
                SwitchTo = new List<ProgrammingLanguage>();
                LanguageServices = new PEDictionary<string, string>();
                HookInterfaces = new PEDictionary<string, string>();
            }

            public string MetaRefName { get; }

            public ProgrammingLanguage ProgrammingLanguage { get; set; }

            public MultiLanguageString ProgrammingLanguageName { get; set; }

            public bool CreateableUI { get; set; }

            /// <summary>
            /// Always starts with the definition's own language, followed by the parsed SwitchTo
            /// entries.
            /// </summary>
            public List<ProgrammingLanguage> SwitchTo { get; }

            public List<BlockClass> BlockTypes { get; }

            /// <summary>
            /// Null when the XML has no BlockTypePostfix. The matching code treats null and empty
            /// as equal.
            /// </summary>
            public string BlockTypePostfix { get; set; }

            public string GroupName { get; set; }

            public string GroupInfoServiceId { get; set; }

            /// <summary>
            /// Maps a service type name to its "serviceId/singleton" text.
            /// </summary>
            public PEDictionary<string, string> LanguageServices { get; }

            /// <summary>
            /// Maps a hook or compiler kind, keyed by the c_ constants, to a DLC service id.
            /// </summary>
            public PEDictionary<string, string> HookInterfaces { get; }

            /// <summary>
            /// Raw BlockTypes attribute text, compared as a whole against "OB" in the createable
            /// uniqueness check.
            /// </summary>
            public string BlockTypesString { get; set; }

            /// <summary>
            /// Without an IProgrammingLanguageSupport service, the language counts as supported. A
            /// service id that does not load as that interface means not supported. Otherwise the
            /// service decides, using this definition's language and postfix.
            /// </summary>
            public bool IsLanguageSupported(IWorkingContext workingContext, ICoreObject controllerTarget, BlockClass blockType)
            {
                if (!LanguageServices.TryGetValue(typeof(IProgrammingLanguageSupport).FullName, out string serviceIdAndSingletonInfo))
                {
                    return true;
                }

                string serviceId = serviceIdAndSingletonInfo.Split('/')[0];
                var languageSupport = workingContext.DlcManager.Load(serviceId) as IProgrammingLanguageSupport;
                if (languageSupport == null)
                {
                    return false;
                }

                return languageSupport.IsLangugageSupported(controllerTarget, ProgrammingLanguage, blockType, BlockTypePostfix);
            }
        }

        /// <summary>
        /// Definition of the compile units of a programming language.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
        private class CompileUnitDefinition
        {
            /// <summary>
            /// One per programming language per scope, shared by every compile unit of that
            /// language that the scope references.
            /// </summary>
            public CompileUnitDefinition()
            {
                MetaRefNames = new List<string>();
                LanguageServices = new PEDictionary<string, string>();
                HookInterfaces = new PEDictionary<string, string>();
            }

            /// <summary>
            /// Names of all compile unit elements merged into this definition, used to reject a
            /// second reference to the same name.
            /// </summary>
            public List<string> MetaRefNames { get; }

            public ProgrammingLanguage ProgrammingLanguage { get; set; }

            /// <summary>
            /// Stays 0 unless a merged compile unit sets BasedOnLanguage.
            /// </summary>
            public ProgrammingLanguage BasedOnLanguage { get; set; }

            public PEDictionary<string, string> LanguageServices { get; }

            /// <summary>
            /// Keys are "UnitCompiler" or "DebugUnitSupplier" followed by the ProgrammingContext,
            /// each mapping to a service id.
            /// </summary>
            public PEDictionary<string, string> HookInterfaces { get; }
        }

        #endregion
    }
}
