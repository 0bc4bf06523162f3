/*
 * Provides static helpers for Openness import and export of block logic, plus the AbsoluteOffset
 * element model that reads and writes an XML element with BitOffset and Type attributes. The
 * helper class classifies programming languages and blocks, validates GRAPH step and transition
 * numbering and connection references, builds quoted folder paths by walking parents up to the
 * controller target, and looks up existing documents in a program folder's document service. Its
 * shared mutable state is the NumBLs array, which SetNumBLsArray must store before
 * FillNumBLIntegerAttribute can return anything. AbsoluteOffsetOpns wraps
 * AbsoluteOffsetAttributesOpns and forwards Import, Export, Fill, equality and copying to it, so
 * the element and its attributes travel together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.DomainModel;

using Siemens.Welrator.Engineering.S7ObjectsInternal;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockLogic.Common.DOLInternal.ModelDataEOM;
using Siemens.Welrator.Lang.BlockLogic.CompileUnitInterface;
using Siemens.Welrator.Lang.BlockLogic.ExportFramework;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Block.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.NetworkInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using Siemens.Welrator.PlcLanguages.KopLogic.DomainModelElements;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Interfaces;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.UI.TIA.DocumentService;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness.BrivobexTypes;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    #region OpnsStaticHelper2

    /// <summary>
    /// Apart from the NumBLs array and the SWImportOptions property, the class holds no state; both
    /// are static and so shared by every caller in the process.
    /// </summary>
    internal static class OpnsStaticHelper2
    {
        /// <summary>
        /// Identifier passed to the working context's DlcManager in CheckNvtDocumentExistsInTia;
        /// the loaded object is cast to IDocumentServiceProvider.
        /// </summary>
        public const string c_DocumentServiceDlcId = "Siemens.Welrator.Lang.Documents.UI.Browsables.DocumentServiceProvider";
        public const string c_NvtDocumentExtension = ".nvt";
        public const string c_KhpBlocksNotSupported = "Openness_Fbk_KHPBlockExportImport";

        /// <summary>
        /// SW Import Options for graph LD/FBD.
        /// </summary>
        public static SWImportOptions SWImportOptions { get; set; }

        /// <summary>
        /// Set only through SetNumBLsArray and read by FillNumBLIntegerAttribute, indexed by the
        /// integer value of a NumBlCrIndex; stays null until set.
        /// </summary>
        private static int[] s_NumBLs;

        /// <summary>
        /// Stores the caller's array reference without copying, so later changes to its elements
        /// are seen by FillNumBLIntegerAttribute; passing null disables the attribute.
        /// </summary>
        public static void SetNumBLsArray(int[] numBLs)
        {
            s_NumBLs = numBLs;
        }


        /// <summary>
        /// Returns an integer NumBLs attribute with the array entry at index, or null when no array
        /// is set, the index is past the end, or the entry is zero. For example, with the array {0,
        /// 5}, index 1 yields an attribute with value 5 while index 0 yields null, so a zero count
        /// is never emitted.
        /// </summary>
        public static AttributeTagHandlerOpns<Int32> FillNumBLIntegerAttribute(NumBlCrIndex index)
        {
            if ((s_NumBLs != null) && (s_NumBLs.Length > (int)index) && (s_NumBLs[(int)index] != 0))
            {
                return AttributeTagHandlerOpns<Int32>.Fill(AttributeTypeOpns.Integer, "NumBLs", s_NumBLs[(int)index], true);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Calculates Network Programming language.
        /// Currently only Kop/Fup.
        /// </summary>
        /// <param name="flgNet"></param>
        /// <returns>ProgrammingLanguage.KOP or ProgrammingLanguage.FUP</returns>
        internal static ProgrammingLanguage GetFlgNetProgrammingLanguage(FlgNetOpnsImpl flgNet)
        {
            // Starts as FUP; only a power rail in some wire type switches the result to KOP.
            Boolean contactOrCoil = false;
            if (flgNet.IsWiresDefined)
            {
                // One wire with one power-rail-defined type is enough to mark the network as
                // ladder logic. Networks without wires fall through as FUP, so the method only
                // ever returns KOP or FUP.
                if (flgNet.Wires.WiresList.Any(wires => wires.WireTypesList.Any(x => x.IsPowerrailDefined)))
                {
                    contactOrCoil = true;
                }
            }

            return contactOrCoil == false ? ProgrammingLanguage.FUP : ProgrammingLanguage.KOP;
        }

        /// <summary>
        /// Checks if the language of the network is valid for the module.
        /// </summary>
        /// <param name="flgNetOpnsImpl"></param>
        /// <param name="moduleLanguage"></param>
        /// <param name="outMessageId"></param>
        /// <param name="outMessageParams"></param>
        /// <returns></returns>
        internal static Boolean IsLanguageValid(FlgNetOpnsImpl flgNetOpnsImpl, ProgrammingLanguage moduleLanguage, ProgrammingLanguage languageInNetwork, out string outMessageId,
            MultilingualText[] outMessageParams)
        {
            // The message id stays empty on success; the parameter slots are filled in every case
            // so callers can format the message.
            outMessageId = "";

            // outMessageParams must have at least three elements: slot 0 is cleared, slot 1 gets
            // the network language name and slot 2 the module language name.
            outMessageParams[0] = "";
            outMessageParams[1] = OpnsStaticHelper.GetOpnsLanguageName(languageInNetwork);
            outMessageParams[2] = OpnsStaticHelper.GetOpnsLanguageName(moduleLanguage);

            // Each of the three checks picks the short message variant when the caller supplied
            // exactly four parameter slots and the full variant otherwise.
            if (!IsKopFupImport(languageInNetwork))
            {
                outMessageId = outMessageParams.Length == 4 ? "Openness_FeedBack_LanguageModuleLangIsNotSupportedSimple" : "Openness_FeedBack_LanguageModuleLangIsNotSupported";
                return false;
            }

            if (!IsKopFupImport(moduleLanguage))
            {
                outMessageId = outMessageParams.Length == 4 ? "Openness_FeedBack_LanguageModuleLangIsNotSupportedSimple" : "Openness_FeedBack_LanguageModuleLangIsNotSupported";
                return false;
            }

            // A null network skips the structural check and relies only on the two declared
            // languages.
            if (flgNetOpnsImpl != null)
            {
                // The language inferred from the wires is checked with the same rule as the
                // declared ones.
                ProgrammingLanguage flgLanguage = GetFlgNetProgrammingLanguage(flgNetOpnsImpl);
                if (!IsKopFupImport(flgLanguage))
                {
                    outMessageId = outMessageParams.Length == 4 ? "Openness_FeedBack_LanguageModuleLangIsNotSupportedSimple" : "Openness_FeedBack_LanguageModuleLangIsNotSupported";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the sequences references as described in the openness specification.
        /// </summary>
        /// <param name="sequences"></param>
        public static void ValidateSequenceReferences(IList<SequenceOpns> sequences)
        {
            // A null list throws; an empty list passes without any checks.
            if (sequences == null)
            {
                throw new ArgumentNullException("sequences");
            }

            // Numbers are gathered across all sequences, so a step or transition number must be
            // unique in the whole block, not only within its own sequence.
            List<Int32> transitionNumbers = new List<Int32>();
            List<Int32> stepNumbers = new List<Int32>();

            foreach (SequenceOpns sequence in sequences)
            {
                foreach (TransitionOpns transition in sequence.Transitions)
                {
                    // The Attributes are cast to TransitionAttributesOpns, so each transition must
                    // carry that type.
                    Int32 transitionNumber = ((TransitionAttributesOpns)transition.Attributes).Number;

                    if (!transitionNumbers.Contains(transitionNumber))
                    {
                        transitionNumbers.Add(transitionNumber);
                    }
                    else
                    {
                        // The first repeated number stops validation; for transitions 1, 2, 1 it
                        // fails on the second 1, with 1 as the message parameter.
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_IncorrectTransitionNumber", new MultilingualText[] { transitionNumber.ToString() });
                    }
                }

                foreach (StepOpns step in sequence.Steps)
                {
                    Int32 stepNumber = step.Attributes.Number;

                    if (!stepNumbers.Contains(stepNumber))
                    {
                        stepNumbers.Add(stepNumber);
                    }
                    else
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_IncorrectStepNumber", new MultilingualText[] { stepNumber.ToString() });
                    }
                }
            }

            // This second pass runs only after every number has been collected, so a connection
            // may point to a step or transition defined in a later sequence.
            foreach (SequenceOpns sequence in sequences)
            {
                foreach (ConnectionOpns connection in sequence.Connections)
                {
                    // Both ends of each connection are checked, and the end name is passed on into
                    // the error message.
                    ValidateConnectionReferences(connection, "NodeFrom", transitionNumbers, stepNumbers);
                    ValidateConnectionReferences(connection, "NodeTo", transitionNumbers, stepNumbers);
                }
            }
        }

        /// <summary>
        /// Validates the sequences references for a specific noseType as described in the openness specification
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="nodeType"></param>
        /// <param name="transitionNumbers"></param>
        /// <param name="stepNumbers"></param>
        public static void ValidateConnectionReferences(ConnectionOpns connection, string nodeType, List<Int32> transitionNumbers, List<Int32> stepNumbers)
        {
            // All three arguments are required; the number lists are the ones
            // ValidateSequenceReferences builds.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (transitionNumbers == null)
            {
                throw new ArgumentNullException("transitionNumbers");
            }

            if (stepNumbers == null)
            {
                throw new ArgumentNullException("stepNumbers");
            }

            // Resolves the node at the given end, such as NodeFrom or NodeTo, despite the variable
            // name; a null node is accepted without error.
            IConnectableOpns nodeFrom = ConnectionOpns.GetNodeByConnection(connection, nodeType);

            if (nodeFrom != null)
            {
                // Only transition and step references are checked, each against its own number
                // list; other node kinds pass. A step reference numbered 7 fails when no step 7
                // exists, even if a transition 7 does.
                if (nodeFrom is TransitionRefOpns && !transitionNumbers.Contains(nodeFrom.Number))
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_IncorrectGraphTransConnection",
                    new MultilingualText[] { nodeFrom.Number.ToString(), nodeType });
                }

                if (nodeFrom is StepRefOpns && !stepNumbers.Contains(nodeFrom.Number))
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_IncorrectGraphStepConnection",
                    new MultilingualText[] { nodeFrom.Number.ToString(), nodeType });
                }
            }
        }

        /// <summary>
        /// Check whether CompileUnitExportFlags contain "with defaults" flag
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static bool WithDefaults(CompileUnitExportFlags flags)
        {
            // True only when all bits of SuppressDefaultAssignments are set in flags; other flags
            // are ignored.
            return ((flags & CompileUnitExportFlags.SuppressDefaultAssignments) == CompileUnitExportFlags.SuppressDefaultAssignments);
        }
        /// <summary>
        /// True only when the TreatOutputSpecAsInputOutput bit is set in flags.
        /// </summary>
        public static bool WithReadOnly(CompileUnitExportFlags flags)
        {
            return ((flags & CompileUnitExportFlags.TreatOutputSpecAsInputOutput) == CompileUnitExportFlags.TreatOutputSpecAsInputOutput);
        }

        /// <summary>
        /// Extension form accepting KOP, FUP, ASCL and AWL; any other language, including
        /// SAFETY_KOP and SAFETY_FUP, returns false.
        /// </summary>
        public static Boolean IsKopFup(this ProgrammingLanguage language)
        {
            return language == ProgrammingLanguage.KOP
                        || language == ProgrammingLanguage.FUP
                        || language == ProgrammingLanguage.ASCL
                        || language == ProgrammingLanguage.AWL;
        }
        /// <summary>
        /// Accepts only ASCL and AWL, the part of IsKopFup that excludes KOP and FUP.
        /// </summary>
        public static Boolean IsFKopFup(ProgrammingLanguage language)
        {
            return language == ProgrammingLanguage.ASCL
                        || language == ProgrammingLanguage.AWL;
        }
        /// <summary>
        /// Checks, that given language is supported for open source interface for KOP/FUP languages only.
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public static Boolean IsKopFupImport(ProgrammingLanguage language)
        {
            // Accepts the same four languages as IsKopFup; IsLanguageValid uses this one for its
            // checks.
            return language == ProgrammingLanguage.KOP
                        || language == ProgrammingLanguage.FUP
                        || language == ProgrammingLanguage.ASCL
                        || language == ProgrammingLanguage.AWL;
        }

        public static Boolean IsGraph(ProgrammingLanguage language)
        {
            // Matches GRAPH and its four GRAPH_ variants; every other language is false.
            return language == ProgrammingLanguage.GRAPH
                        || language == ProgrammingLanguage.GRAPH_SEQUENCE
                        || language == ProgrammingLanguage.GRAPH_MULTILEVEL
                        || language == ProgrammingLanguage.GRAPH_SINGLELEVEL
                        || language == ProgrammingLanguage.GRAPH_ST;

        }

        /// <summary>
        /// Maps KOP and SAFETY_KOP to KOP, FUP and SAFETY_FUP to FUP, and every other language to
        /// Undefined.
        /// </summary>
        public static NetworkLanguageType GetNetworkLanguageType(this ProgrammingLanguage programmingLanguage)
        {
            NetworkLanguageType networkLanguageType = NetworkLanguageType.Undefined;
            switch (programmingLanguage)
            {
                case ProgrammingLanguage.KOP:
                case ProgrammingLanguage.SAFETY_KOP:
                    networkLanguageType = NetworkLanguageType.KOP;
                    break;
                case ProgrammingLanguage.FUP:
                case ProgrammingLanguage.SAFETY_FUP:
                    networkLanguageType = NetworkLanguageType.FUP;
                    break;
            }
            return networkLanguageType;
        }

        /// <summary>
        /// Throws on null. Returns true only when the block kind passes the switch and its quoted
        /// path then contains one of the two folder names.
        /// </summary>
        public static bool IsBlockSupportedInOpns(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            Boolean isSupported = false;
            switch (iecplObject.Blocktype)
            {
                // Data block kinds are supported unless their language is DB itself; the object is
                // cast to IBlock, so these kinds must implement it.
                case BlockClass.DB:
                case BlockClass.Array_DB:
                case BlockClass.Struct_DB:
                case BlockClass.StringDB:
                    if (((IBlock)iecplObject).Language != ProgrammingLanguage.DB)
                    {
                        isSupported = true;
                    }
                    break;
                // User data types are supported only when their failsafe attribute set reports
                // them as not failsafe compliant.
                case BlockClass.UDT:
                    var igFc = iecplObject.CoreObject.GetAttributeSet<IFailSafe>();
                    isSupported = igFc.IsFailsafeCompliant == false;
                    break;
            }

            // Any other block class stays unsupported and returns here before the path is built.
            if (isSupported == false)
            {
                return false;
            }

            // The test is a substring search on the path text, so a match in any ancestor name, or
            // in the block name, counts.
            string path = GetBlockPath(iecplObject);
            return path.Contains("ControllerDataTypeFolder")
                    || path.Contains("ProgramBlocksFolder");
        }

        /// <summary>
        /// Gets the name of the block with full path. BRIVOBEX		"Systembausteine"	"Anwenderbausteine"		GRAPH1.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public static string GetBlockPath(IIECPLObject block)
        {
            // Walks from the block's parent up to, but not including, the controller target,
            // putting each name in front. For block GRAPH1 in folder A inside folder B, whose
            // parent is the controller target, the result is "B"\"A"\"GRAPH1".
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            StringBuilder pathBuilder = new StringBuilder();

            ICoreObject fileParent = block.CoreObject.GetParent();

            // The walk needs a controller target somewhere above the block; every parent up to it
            // is dereferenced.
            while (!InternalUtilities.IsControllerTarget(fileParent))
            {
                // Insert at first possition, because we want to hierarchical order. If not we will get the folders in reverse order.
                pathBuilder.Insert(0, "\"" + fileParent.GetName() + "\"" + "\\");
                fileParent = fileParent.GetParent();
            }

            // The block's own quoted name is appended last, with no trailing backslash.
            return pathBuilder.ToString() + "\"" + block.Name + "\"";
        }

        /// <summary>
        /// Same walk as GetBlockPath but for a folder, ending with the folder's own quoted name
        /// taken from GetName rather than a Name property.
        /// </summary>
        public static string GetFolderPath(ICoreObject folder)
        {
            if (folder == null)
                throw new ArgumentNullException("folder");

            StringBuilder pathBuilder = new StringBuilder();
            ICoreObject fileParent = folder.GetParent();
           

            while(!InternalUtilities.IsControllerTarget(fileParent))
            {
                pathBuilder.Insert(0, "\"" + fileParent.GetName() + "\"" + "\\");
                fileParent = fileParent.GetParent();
            }

            return pathBuilder.ToString() + "\"" + folder.GetName() + "\"";
        }
        /// <summary>
        /// Throws WrongTypeException
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <param name="parentUId"></param>
        public static void ThrowWrongTypeException(string attribute, string type, string value, string parentUId)
        {
            // Keeps only the text after the last dot, so System.Int32 becomes Int32; a type
            // without dots is kept whole, and type must not be null.
            string[] split = type.Split('.');
            type = split[split.Length - 1];
            // Always throws; the message parameters in order are attribute, short type name, value
            // and parent UId.
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", new List<MultilingualText> { attribute, type, value, parentUId }.ToArray());
        }

        /// <summary>
        /// Throws AttributeNotSupportedException
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="attrObject"></param>
        /// <param name="parentUId"></param>
        public static void ThrowAttributeNotSupportedException(string attribute, string attrObject, string parentUId)
        {
            // Always throws, with attribute, object name and parent UId as the message parameters.
            throw new UserException("FeedbackOpenness", "Openness_Feedback_AttributeNotSupported",
                new List<MultilingualText> { attribute, attrObject, parentUId }.ToArray());
        }

        /// <summary>
        /// Checks if the content of two objects are Equal. Used for IEnumerable and value types.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        internal static bool AreObjectsEquals<T>(this T obj1, T obj2)
        {
            // Two nulls are equal; exactly one null is not.
            if (obj1 == null)
            {
                return obj2 == null;
            }

            if (obj2 == null)
            {
                return false;
            }

            // When both are non-generic IList instances, compares the counts and then each element
            // in order with Equals, so {1, 2} and {2, 1} differ.
            if (obj1 is System.Collections.IList && obj2 is System.Collections.IList)
            {
                System.Collections.IList firstList = (System.Collections.IList)obj1;
                System.Collections.IList secondList = (System.Collections.IList)obj2;
                if (firstList.Count != secondList.Count)
                {
                    return false;
                }

                for (int i = 0; i < firstList.Count; i++)
                {
                    if (!firstList[i].Equals(secondList[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            // Everything else, including a list compared with a non-list, falls back to the first
            // object's own Equals.
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Looks for a document named fileName whose Path equals the target folder's segments.
        /// Returns false with splDocument null when no base unit data is found for targetFolder or
        /// no document matches.
        /// </summary>
        public static Boolean CheckNvtDocumentExistsInTia(ICoreObject targetFolder, string fileName, out SplDocument splDocument)
        {
            splDocument = null;

            // The base unit data serves as the program folder that owns the document service.
            var programmFolder = ((ICoreExtensionInfoFacade)CoreExtensionFacade.Instance).GetBaseUnitData(targetFolder);
            if (programmFolder == null)
            {
                return false;
            }

            var workingContext = programmFolder.GetWorkingContext();
            var documentService = workingContext.DlcManager.Load(c_DocumentServiceDlcId) as IDocumentServiceProvider;
            // The service for the program folder is fetched, or created if absent, before the
            // documents are listed.
            var splDocumentService = documentService.GetOrCreateSplDocumentService(programmFolder);
            var documents = splDocumentService.GetDocuments();
            IList<String> pathSegments = new List<string>();

            // Path segments are computed only when at least one document exists, since otherwise
            // the loop below has nothing to compare.
            if (documents.Any())
            {
                pathSegments = PreparePath(targetFolder);
            }
            foreach (var doc in documents)
            {
                // The name must match exactly, and the segment lists must match element by element
                // in order; the first match wins.
                if (doc.Name == fileName && pathSegments.SequenceEqual(doc.Path))
                {
                    splDocument = doc;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects names from the given object upward, stopping before an object whose subtype is
        /// ControllerDataTypeFolder or at the top. For folder X inside Y inside that folder, the
        /// result is [Y, X]; the starting object's own name is included.
        /// </summary>
        private static IList<string> PreparePath(ICoreObject parentCoreObject)
        {
            var walkerCoreObject = parentCoreObject;
            IList<string> pathSegments = new List<string>();

            while (walkerCoreObject != null && walkerCoreObject.GetCoreAttributes().Subtype != "ControllerDataTypeFolder")
            {
                pathSegments.Insert(0, walkerCoreObject.GetName());
                walkerCoreObject = walkerCoreObject.GetParent();
            }

            return pathSegments;
        }
    }

    #endregion


    /// <summary>
    /// Model of the AbsoluteOffset XML element; all its content is in Attributes, which Import,
    /// Export, Fill, Equals and the copy constructor each hand to AbsoluteOffsetAttributesOpns.
    /// </summary>
    public class AbsoluteOffsetOpns
    {
        public AbsoluteOffsetAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Reads the attributes from the reader's current element; parentUid only feeds the error
        /// messages.
        /// </summary>
        public static AbsoluteOffsetOpns Import(XmlReader xmlReader, string parentUid)
        {
            AbsoluteOffsetOpns absoluteOffset = new AbsoluteOffsetOpns();
            absoluteOffset.Attributes = AbsoluteOffsetAttributesOpns.Import(xmlReader, parentUid);
            return absoluteOffset;
        }

        /// <summary>
        /// Writes an AbsoluteOffset element whose two attributes come from Attributes, which must
        /// not be null.
        /// </summary>
        public static void Export(XmlWriter xmlWriter, AbsoluteOffsetOpns absoluteOffset)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (absoluteOffset == null)
            {
                throw new ArgumentNullException("absoluteOffset");
            }

            xmlWriter.WriteStartElement("AbsoluteOffset");
            AbsoluteOffsetAttributesOpns.Export(xmlWriter, absoluteOffset.Attributes);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Builds from ident data; Attributes is non-null even when identData is null, because the
        /// attributes Fill always returns an instance.
        /// </summary>
        internal static AbsoluteOffsetOpns Fill(IIdentDataEOM identData)
        {
            AbsoluteOffsetOpns absoluteOffset = new AbsoluteOffsetOpns();

            absoluteOffset.Attributes = AbsoluteOffsetAttributesOpns.Fill(identData);

            return absoluteOffset;
        }

        /// <summary>
        /// Equal when the other object is an AbsoluteOffsetOpns with equal Attributes; two null
        /// Attributes also compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AbsoluteOffsetOpns other = obj as AbsoluteOffsetOpns;
            if (other == null)
            {
                return false;
            }

            return OpnsStaticHelper2.AreObjectsEquals(Attributes, other.Attributes);
        }

        //Supress because StyleCp tool can't parse new keyword
#pragma warning disable 108
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
#pragma warning restore 108

        /// <summary>
        /// Copies Attributes into a new instance; a source with null Attributes throws
        /// ArgumentNullException from the inner copy constructor.
        /// </summary>
        public AbsoluteOffsetOpns(AbsoluteOffsetOpns absoluteOffset)
        {
            if (absoluteOffset == null)
            {
                throw new ArgumentNullException("absoluteOffset");
            }
            else
            {
                Attributes = new AbsoluteOffsetAttributesOpns(absoluteOffset.Attributes);
            }
        }

        /// <summary>
        /// Leaves Attributes null until it is set, as Import and Fill do.
        /// </summary>
        public AbsoluteOffsetOpns()
        {

        }
    }

    /// <summary>
    /// Holds the BitOffset and Type attributes and converts them between XML, ident data and
    /// copies.
    /// </summary>
    public class AbsoluteOffsetAttributesOpns
    {
        public Int32 BitOffset { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Both attributes are required: BitOffset must be present and parse as Int32, so "12"
        /// works while "" or "x" throws MissingBitOffset, and an absent or empty Type throws
        /// MissingType. GetAttribute does not move the reader.
        /// </summary>
        public static AbsoluteOffsetAttributesOpns Import(XmlReader xmlReader, string parentUid)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            AbsoluteOffsetAttributesOpns attributes = new AbsoluteOffsetAttributesOpns();

            String strBitOffset = xmlReader.GetAttribute("BitOffset");
            String strType = xmlReader.GetAttribute("Type");

            Int32 value;
            if (!String.IsNullOrEmpty(strBitOffset) && Int32.TryParse(strBitOffset, out value))
            {
                attributes.BitOffset = value;
            }
            else
            {
                throw new UserException("FeedbackBlocklogic", "Openness_FeedBack_MissingBitOffset", new MultilingualText[] { "AbsoluteOffset", parentUid });
            }

            if (!String.IsNullOrEmpty(strType))
            {
                attributes.Type = strType;
            }
            else
            {
                throw new UserException("FeedbackBlocklogic", "Openness_FeedBack_MissingType", new MultilingualText[] { parentUid });
            }

            return attributes;
        }

        internal static AbsoluteOffsetAttributesOpns Fill(IIdentDataEOM identData)
        {
            AbsoluteOffsetAttributesOpns attributes = new AbsoluteOffsetAttributesOpns();

            // Copies values only when IndirectAccess exists and has a BitOffset; otherwise
            // BitOffset stays 0 and Type null.
            if (identData?.IndirectAccess?.BitOffset.HasValue ?? false)
            {
                attributes.BitOffset = (int)identData.IndirectAccess.BitOffset;
                attributes.Type = identData.IndirectAccess.Type;
            }

            return attributes;
        }

        public static void Export(XmlWriter xmlWriter, AbsoluteOffsetAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            // Writes the two attributes onto the element the caller has already started, as
            // AbsoluteOffsetOpns.Export does.
            xmlWriter.WriteAttributeString("BitOffset", attributes.BitOffset.ToString());
            xmlWriter.WriteAttributeString("Type", attributes.Type);
        }

        public override bool Equals(object obj)
        {
            AbsoluteOffsetAttributesOpns other = obj as AbsoluteOffsetAttributesOpns;
            if (other == null)
            {
                return false;
            }

            // Type uses ordinal string equality, so null equals null and case matters.
            return BitOffset == other.BitOffset && Type == other.Type;
        }

        //Supress because StyleCp tool can't parse new keyword
#pragma warning disable 108
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
#pragma warning restore 108

        public AbsoluteOffsetAttributesOpns()
        {

        }

        /// <summary>
        /// False for both a null and an empty Type, for example after Fill without indirect access.
        /// </summary>
        public bool IsTypeDefined { get { return !String.IsNullOrEmpty(Type); } }

        /// <summary>
        /// Copies both values into the new instance; the Type string reference is shared, which is
        /// harmless because strings are immutable.
        /// </summary>
        public AbsoluteOffsetAttributesOpns(AbsoluteOffsetAttributesOpns attributes)
        {
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            BitOffset = attributes.BitOffset;
            Type = attributes.Type;
        }

    }
}
