/*
 * Builds the target-language statements that acquire initial values for a supervised tag, taken
 * either from an ordinary network or from the sub network wired to one pin of a block call. The
 * source compile unit's XML is cloned with local idents replaced by global ones, turned into an
 * FLD net and tree, and checked for jump-like elements. The result is cached in the ProDiag
 * context together with fast-execution debug info services. Each call then locates the relevant
 * network in the cached tree, runs the element checks on it, and lets the nodes in ZI order
 * generate storage code into a plus fragment for a fresh temporary compile unit. Rejected elements
 * and out-of-range numbers end in an empty statement list with the matching feedback instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.CompileUnit;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;
using Siemens.Welrator.PlcLanguages.ProDiag;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Service
{
    /// <summary>
    /// Converts FLD-language statement lists (sourceStatementList of a compile unit) to a tempStatementList located as an additional compile unit solely for initial values acquisition at the end of a PG ProDiag block.
    /// </summary>
    internal class ProDiagInitialValuesAcquisitionServiceImpl : IProDiagInitialValuesAcquisitionService
    {
        /// <summary>
        /// Creates the debug info services that a newly cached tree is paired with; it is set once,
        /// in the constructor.
        /// </summary>
        private readonly IFldDebugInfoServicesFactory m_DebugInfoServicesFactory;

        /// <summary>
        /// Takes the concrete factory but keeps it only through its interface; a null factory
        /// throws at construction rather than on first use.
        /// </summary>
        public ProDiagInitialValuesAcquisitionServiceImpl(FldDebugInfoServicesFactory fldDebugInfoServicesFactory)
        {
            if (fldDebugInfoServicesFactory == null)
                throw new ArgumentNullException("fldDebugInfoServicesFactory");

            m_DebugInfoServicesFactory = fldDebugInfoServicesFactory;
        }

        /// <summary>
        /// Creates the supervision code for a common (not contained in a block call sub network) interface.
        /// </summary>
        /// <param name="proDiagBlock">
        /// <see cref="IBlock" /> of a PROF_DIAG PG block that contains the source language control logic.
        /// </param>
        /// <param name="sourceCompileUnit">
        /// <see cref="ICompileUnit" /> that contains the network where the tag resides.
        /// </param>
        /// <param name="sourceBlockInstanceDBName">
        /// The instance of a FB defined as a block api name.
        /// </param>
        /// <param name="supervisedTagUId">
        /// UId of the tag that is beeing supervised.
        /// </param>
        /// <param name="storageIdent">
        /// Storage <see cref="IReference" /> containing the storage coordinates
        /// </param>
        /// <param name="proDiagContext">
        /// <see cref="IProDiagContext" /> for storing and reusing language artefacts of the source language code.
        /// </param>
        /// <param name="initValueAcquisitionFeedback">
        /// <see cref="InitValueAcquisitionFeedback"/>.
        /// </param>
        /// <returns>
        /// An non null <see cref="IEnumerable{IBaseStatement}" /> containing the target language statements for supervision of the tag.
        /// </returns>
        public IEnumerable<IBaseStatement> CreateGlobalSupervision(IBlock proDiagBlock, string sourceBlockInstanceDBName, 
            ICompileUnit sourceCompileUnit, int supervisedTagUId,
            IReference storageIdent, IProDiagContext proDiagContext,
            out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (proDiagBlock == null)
                throw new ArgumentNullException("proDiagBlock");

            if (sourceCompileUnit == null)
                throw new ArgumentNullException("sourceCompileUnit");

            if (storageIdent == null)
                throw new ArgumentNullException("storageIdent");

            if (proDiagContext == null)
                throw new ArgumentNullException("proDiagContext");

            // The source ident manager belongs to the block owning the compile unit and drives
            // parsing of its idents, while the ProDiag block's manager receives the global idents
            // and serves the storage generator.
            IIdentManager sourceBlockIdentManager = sourceCompileUnit.Parent.IdentManager as IIdentManager;
            IIdentManager proDiagBlockIdentManager = proDiagBlock.IdentManager as IIdentManager;

            // This lookup happens before the try block, so any exception from it reaches the
            // caller instead of becoming feedback.
            IDebugInfoCompilerService debugInfoCompilerService = proDiagBlock.GetLanguageService<ICompileContext>().GetService<IDebugInfoCompilerService>();

            try
            {
                // A temporary compile unit is made on every call, even when the cache is hit, and
                // its plus compiler collects the statements that are returned.
                var tempCompileUnit = CreateTempCompileUnit(proDiagBlock, sourceCompileUnit);

                // The cache key is the source compile unit alone, so a later call for the same
                // unit reuses the tree built by the first call. That tree's idents were replaced
                // using the first call's instance path and the first temporary unit's RefID.
                var initialValuesAcquisitionCacheObject = proDiagContext.GetData(sourceCompileUnit) as IInitialValuesAcquisitionCacheObject;
                if (initialValuesAcquisitionCacheObject == null)
                {
                    // The instance DB name is wrapped as a one-element instance path for the ident
                    // replacement; an empty name is still wrapped.
                    XmlDocument clonedXml = ReplaceLocalIdentsWithGlobalIdents(sourceCompileUnit, sourceBlockIdentManager, proDiagBlockIdentManager,
                        new List<PathElement> { new PathElement(sourceBlockInstanceDBName) },
                        tempCompileUnit.RefID);

                    IFLDNet net = CreateNetForCompileUnit(tempCompileUnit, clonedXml);

                    // Pre-compile procedures of the ProDiag block's ident manager run between
                    // building the net and building the tree. They are skipped when the manager
                    // already reports being inside them.
                    if (proDiagBlockIdentManager.InsideCompileProcedures == false)
                    {
                        proDiagBlockIdentManager.DoPreCompileProcedures();
                    }

                    IFLDTree tree = CreateTreeFromNet(net, tempCompileUnit, clonedXml);

                    // Jump-like elements are checked on the whole tree once, at cache build time.
                    // Because the exception leaves before AddData, a rejected unit is never
                    // cached, and each later call rebuilds and rejects it again.
                    List<INetworkElementCheck> checks = new List<INetworkElementCheck>
                    {
                        new CheckJumpLikeElements()
                    };

                    if (NetworkContainsIllegalNetworkElements(tree.Root, checks, out initValueAcquisitionFeedback))
                        throw new NotSupportedElementExpectedException("Elements like Jump/JumpNot/Ret/... are not allowed!", initValueAcquisitionFeedback);

                    // The debug info services are created for the net, not the tree, using the
                    // debug info creator of the ProDiag block's compiler service.
                    IFldDebugInfoServices debugInfoServices = m_DebugInfoServicesFactory.CreateForFastCodeExecution(net, debugInfoCompilerService.GetDebugInfoCreator());

                    initialValuesAcquisitionCacheObject = new InitialValuesAcquisitionCacheObject(tree, debugInfoServices);
                    proDiagContext.AddData(sourceCompileUnit, initialValuesAcquisitionCacheObject);
                }

                var plusFragment = CreatePlusFragment(tempCompileUnit, initialValuesAcquisitionCacheObject.DebugInfoServices);
                // Storage code is written to the operand of the given storage reference, using the
                // cached services' debug info creator.
                StorageGeneratorImpl storageGenerator = new StorageGeneratorImpl(proDiagBlockIdentManager, storageIdent.Operand, initialValuesAcquisitionCacheObject.DebugInfoServices.DebugInfoCreator);

                // When no network is found, the feedback from this lookup is kept and the
                // fragment's statement array is returned without any storage generation.
                var @network = GetNetworkContainingIdent(initialValuesAcquisitionCacheObject.Tree, supervisedTagUId, out initValueAcquisitionFeedback);
                if (@network != null)
                {
                    // A null or empty instance DB name counts as existing, so only a named
                    // instance DB that cannot be found is passed to the check as not existing.
                    bool instanceDBExistent = IsInstanceDBExisting(sourceCompileUnit, sourceBlockInstanceDBName);

                    List<INetworkElementCheck> checks = new List<INetworkElementCheck>
                    {
                        new CheckIllegalInstanceDBAccess(instanceDBExistent, sourceBlockInstanceDBName),

                        // check reused from block call version of service: for different purpose, but unexpected at this point, no harm expected
                        new CheckForCallBoxGate(),
                        
                        new CheckAllowedLanguageElements(),
                        new CheckIllegalInterfaceAccess()
                    };

                    // When all checks pass, the feedback from this call is Success and overwrites
                    // the lookup's feedback.
                    if (NetworkContainsIllegalNetworkElements(@network, checks, out initValueAcquisitionFeedback))
                        throw new NotSupportedElementExpectedException("Network contains illegal network elements!", initValueAcquisitionFeedback);

                    // Storage generation starts only after every check has passed on this network.
                    GenerateProDiagClientStorageInZIOrder(@network, plusFragment, storageGenerator);
                }

                return plusFragment.Compiler.StatementArray;
            }
            catch (NotSupportedElementExpectedException e)
            {
                // Rejections raised anywhere in the try block end here, including the
                // missing-RefId case during ident replacement, and their carried feedback is
                // passed out.
                initValueAcquisitionFeedback = e.InitValueAcquisitionFeedbackValue;
            }
            catch (NumberOutOfRangeException)
            {
                // Every out-of-range number maps to this one fixed feedback value.
                initValueAcquisitionFeedback = InitValueAcquisitionFeedback.SourceStatementListContainsStatementOutOfRange;
            }

            // Both handled failures return a new empty list, never null; any other exception
            // propagates to the caller.
            return new List<IBaseStatement>();
        }

        /// <summary>
        /// Creates the supervision code at a block call sub network for a <paramref name="sourceCompileUnit"/> 
        /// </summary>
        /// <param name="proDiagBlock">
        /// <see cref="IBlock" /> of a PROF_DIAG PG block that contains the source language control logic.
        /// </param>
        /// <param name="sourceBlockInstanceInfo">
        /// List of <see cref="PathElement"/> that contains the GlobalIdentPath to the instance DB of a FB.
        /// <b>Note:</b> Is empty for global supervision or n.a. (not available) (e.g. for bad quality)
        /// </param>
        ///<param name="sourceCompileUnit">
        /// <see cref="ICompileUnit" /> that contains the network where the tag resides.
        /// </param>
        /// <param name="blockUId">
        /// The UId (unique identifier of the group of supervised identifier) contained by decoupled Xml.
        /// </param>
        /// <param name="pinName">
        /// The name of the pin within a FB.
        /// <b>Note:</b> Is the name of the iface element within an OB.
        /// </param>
        /// <param name="storageIdent">
        /// Storage <see cref="IReference" /> containing the storage coordinates
        /// </param>
        /// <param name="proDiagContext">
        /// <see cref="IProDiagContext" /> for storing and reusing language artefacts of the source language code.
        /// </param>
        /// <param name="initValueAcquisitionFeedback">
        /// <see cref="InitValueAcquisitionFeedback"/>.
        /// </param>
        /// <returns>
        /// An non null <see cref="IEnumerable{IBaseStatement}" /> containing the target language statements for supervision of a FB call sub network.
        /// </returns>
        public IEnumerable<IBaseStatement> CreateBlockSupervision(IBlock proDiagBlock, 
            List<PathElement> sourceBlockInstanceInfo, ICompileUnit sourceCompileUnit, int blockUId, string pinName,
            IReference storageIdent, IProDiagContext proDiagContext, 
            out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (proDiagBlock == null)
                throw new ArgumentNullException("proDiagBlock");
            if (sourceBlockInstanceInfo == null)
                throw new ArgumentNullException("sourceBlockInstanceInfo");
            if (sourceCompileUnit == null)
                throw new ArgumentNullException("sourceCompileUnit");
            // An empty pin name is rejected with ArgumentNullException just like a null one,
            // because the sub network is looked up by pin name.
            if (string.IsNullOrEmpty(pinName))
                throw new ArgumentNullException("pinName");
            if (storageIdent == null)
                throw new ArgumentNullException("storageIdent");
            if (proDiagContext == null)
                throw new ArgumentNullException("proDiagContext");

            IIdentManager sourceBlockIdentManager = sourceCompileUnit.Parent.IdentManager as IIdentManager;
            IIdentManager proDiagBlockIdentManager = proDiagBlock.IdentManager as IIdentManager;

            IDebugInfoCompilerService debugInfoCompilerService = proDiagBlock.GetLanguageService<ICompileContext>().GetService<IDebugInfoCompilerService>();

            try
            {
                var tempCompileUnit = CreateTempCompileUnit(proDiagBlock, sourceCompileUnit);

                // This shares its cache entries with CreateGlobalSupervision, since both key on
                // the source compile unit only. Whichever method builds the entry first fixes the
                // instance path used for ident replacement.
                var initialValuesAcquisitionCacheObject = proDiagContext.GetData(sourceCompileUnit) as IInitialValuesAcquisitionCacheObject;
                if (initialValuesAcquisitionCacheObject == null)
                {
                    // The given instance path is used as it is, including when the list is empty.
                    XmlDocument clonedXml = ReplaceLocalIdentsWithGlobalIdents(sourceCompileUnit, sourceBlockIdentManager, proDiagBlockIdentManager, 
                        sourceBlockInstanceInfo, 
                        tempCompileUnit.RefID);

                    IFLDNet net = CreateNetForCompileUnit(tempCompileUnit, clonedXml);

                    if (proDiagBlockIdentManager.InsideCompileProcedures == false)
                    {
                        proDiagBlockIdentManager.DoPreCompileProcedures();
                    }

                    IFLDTree tree = CreateTreeFromNet(net, tempCompileUnit, clonedXml);

                    List<INetworkElementCheck> checks = new List<INetworkElementCheck>
                    {
                        new CheckJumpLikeElements()
                    };

                    // As in the global variant, a rejection here keeps the unit out of the cache.
                    if (NetworkContainsIllegalNetworkElements(tree.Root, checks, out initValueAcquisitionFeedback))
                        throw new NotSupportedElementExpectedException("Elements like Jump/JumpNot/Ret/... are not allowed!", initValueAcquisitionFeedback);

                    IFldDebugInfoServices debugInfoServices = m_DebugInfoServicesFactory.CreateForFastCodeExecution(net, debugInfoCompilerService.GetDebugInfoCreator());

                    initialValuesAcquisitionCacheObject = new InitialValuesAcquisitionCacheObject(tree, debugInfoServices);
                    proDiagContext.AddData(sourceCompileUnit, initialValuesAcquisitionCacheObject);
                }

                var plusFragment = CreatePlusFragment(tempCompileUnit, initialValuesAcquisitionCacheObject.DebugInfoServices);
                StorageGeneratorImpl storageGenerator = new StorageGeneratorImpl(proDiagBlockIdentManager, storageIdent.Operand, initialValuesAcquisitionCacheObject.DebugInfoServices.DebugInfoCreator);

                // Unlike the global variant, the network is the sub network attached to the named
                // pin of the block call identified by blockUId.
                var @network = GetBlockCallSubNetworkAtPin(initialValuesAcquisitionCacheObject.Tree, blockUId, pinName, out initValueAcquisitionFeedback);
                if (@network != null)
                {
                    // No instance DB check runs here; the remaining checks are the same as in the
                    // global variant.
                    List<INetworkElementCheck> checks = new List<INetworkElementCheck>
                    {
                        new CheckForCallBoxGate(),
                        new CheckAllowedLanguageElements(),
                        new CheckIllegalInterfaceAccess()
                    };

                    if (NetworkContainsIllegalNetworkElements(@network, checks, out initValueAcquisitionFeedback))
                        throw new NotSupportedElementExpectedException("Network contains illegal network elements!", initValueAcquisitionFeedback);

                    GenerateProDiagClientStorageInZIOrder(@network, plusFragment, storageGenerator);
                }

                return plusFragment.Compiler.StatementArray;
            }
            catch (NotSupportedElementExpectedException e)
            {
                initValueAcquisitionFeedback = e.InitValueAcquisitionFeedbackValue;
            }
            catch (NumberOutOfRangeException)
            {
                initValueAcquisitionFeedback = InitValueAcquisitionFeedback.SourceStatementListContainsStatementOutOfRange;
            }

            return new List<IBaseStatement>();
        }

        /// <summary>
        /// Lets each visited node's gate emit storage code in ZI order. When the node two positions
        /// ahead has a compare gate, the loop jumps to that node, so the current node and the one
        /// after it emit nothing. For nodes [A, B, C(compare), D], index 0 sees C at index 2 and
        /// generates C; the loop then continues at index 3 with D, where index 5 is out of range,
        /// so only C and D generate.
        /// </summary>
        private static void GenerateProDiagClientStorageInZIOrder(IFLDNode network, IFLDPlusFragment plusFragment, 
            IStorageGenerator storageGenerator)
        {
            // The whole ZI order is turned into a list so the loop can look two elements ahead by
            // index.
            var allNodesNetwork = network.GetZIOrder(false).GetAllNodesInZIOrder().ToList();

            for (int elementCounter = 0; elementCounter < allNodesNetwork.Count; elementCounter++)
            {
                var node = allNodesNetwork[elementCounter];

                int secondValueIndex = elementCounter + 2;
                if (secondValueIndex < allNodesNetwork.Count)
                {
                    var secondValueNode = allNodesNetwork[secondValueIndex];
                    if (secondValueNode?.Gate is IFLDCompareGate)
                    {
                        node = secondValueNode;
                        // Setting the counter to the compare node's index makes the loop's
                        // increment continue right after that node.
                        elementCounter = secondValueIndex;
                    }
                }
                node.Gate.GenerateProDiagClientStorage(node, plusFragment, storageGenerator);
            }
        }

        
        /// <summary>
        /// Returns true if the <paramref name="sourceBlockInstanceDBName"/> is either empty or is equal to an instance data block
        /// </summary>
        /// <param name="sourceCompileUnit">
        /// <see cref="ICompileUnit"/> 
        /// </param>
        /// <param name="sourceBlockInstanceDBName">
        /// The API name of an instance data block
        /// </param>
        /// <returns>
        /// <c>true</c> if the <paramref name="sourceBlockInstanceDBName"/> is either empty or is equal to an existing instance data block, otherwise <c>false</c>.
        /// </returns>
        private static bool IsInstanceDBExisting(ICompileUnit sourceCompileUnit, string sourceBlockInstanceDBName)
        {
            // A null or empty name returns true without any lookup; otherwise the verifier
            // searches the block that owns the source compile unit.
            if (string.IsNullOrEmpty(sourceBlockInstanceDBName))
            {
                return true;
            }
            
            var verifier = new InstanceDBVerifier();
            return verifier.InstanceDBWithNameExistent(sourceCompileUnit.Parent, sourceBlockInstanceDBName);
        }
        
        private static ICompileUnit CreateTempCompileUnit(IBlock proDiagBlock, ICompileUnit sourceCompileUnit)
        {
            var tempCUProvider = new TempCompileUnitProvider();

            return tempCUProvider.CreateTempCompileUnit(proDiagBlock, sourceCompileUnit);
        }

        private static XmlDocument CreateXmlDocumentFromCompileUnit(ICompileUnit sourceCompileUnit)
        {
            // The compile unit's XML string is parsed into a new SecureXmlDocument, so the ident
            // and RefId edits that follow apply only to this document.
            XmlDocument compileUnitNetXmlDocument = new SecureXmlDocument();
            compileUnitNetXmlDocument.LoadXml(sourceCompileUnit.Xml);

            return compileUnitNetXmlDocument;
        }

        private static XmlNodeList SelectRefIdNodes(XmlDocument xmlDocument)
        {
            // The XPath selects every element in the document, at any depth, that carries a RefId
            // attribute.
            return xmlDocument.SelectNodes("//*[@RefId]");
        }

        /// <summary>
        /// Rewrites RefId attributes through the mapping; for example, RefId 12 with a mapping from
        /// 12 to 40 becomes 40. Values that have no mapping stay unchanged.
        /// </summary>
        private static void ReplaceRefIdsOfNodeAttributes(XmlNodeList refIdNodeList, IDictionary<int, int> refIdReplacements)
        {
            foreach (XmlNode xmlNode in refIdNodeList)
            {
                if (xmlNode?.Attributes != null)
                {
                    XmlAttribute refIdAttribute = xmlNode.Attributes["RefId"];
                    // An unparsable value makes TryParse yield 0, so it is skipped in the same way
                    // as a literal 0.
                    int.TryParse(refIdAttribute.Value, out int sourceRefIdKey);
                    if (sourceRefIdKey != 0)
                    {
                        if (! refIdReplacements.ContainsKey(sourceRefIdKey)) continue;
                        refIdAttribute.Value = refIdReplacements[sourceRefIdKey].ToString();
                    }
                }
            }
        }

        private static XmlDocument ReplaceLocalIdentsWithGlobalIdents(ICompileUnit sourceCompileUnit, IIdentManager sourceIdentManager,
            IIdentManager targetIdentManager, List<PathElement> sourceBlockInstanceInfo, int compileUnitRefIdForInstructionTemplateValue)
        {
            // The parser is obtained from the source block's working context, but the assignment
            // below makes it use the ProDiag block's ident manager.
            var parser = ((IParseConstants) sourceIdentManager.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>())
                .CreateParser();

            parser.IdentManager = targetIdentManager;

            XmlDocument xmlDocument = CreateXmlDocumentFromCompileUnit(sourceCompileUnit);

            XmlNodeList refIdNodeList = SelectRefIdNodes(xmlDocument);
            // XML without any RefId element is rejected with ExceptionWhileReplacingIdents, which
            // the public methods turn into feedback.
            if (refIdNodeList == null || refIdNodeList.Count == 0)
                throw new NotSupportedElementExpectedException("Invalid CompileUnit XML without RefIds", InitValueAcquisitionFeedback.ExceptionWhileReplacingIdents);

            IdentReplacer.IdentReplacer identReplacer = new IdentReplacer.IdentReplacer(sourceIdentManager, parser, sourceBlockInstanceInfo);

            IllegalInterfaceAccessChecker illegalInterfaceAccessChecker = new IllegalInterfaceAccessChecker();
            // The replacer works on the selected nodes and returns pairs of old and new RefIds,
            // which are applied to the same node list only after it has finished.
            IDictionary<int, int> refIdReplacements = identReplacer.ReplaceLocalIdentsWithGlobalIdents(refIdNodeList, compileUnitRefIdForInstructionTemplateValue, illegalInterfaceAccessChecker);

            ReplaceRefIdsOfNodeAttributes(refIdNodeList, refIdReplacements);

            return xmlDocument;
        }

        private static IFLDNet CreateNetForCompileUnit(ICompileUnit compileUnit, XmlDocument xmlDocument)
        {
            var networkProvider = new CompileUnitNetProvider();

            return networkProvider.CreateNetForCompileUnit(compileUnit, xmlDocument);
        }

        /// <summary>
        /// The tree is built from the net created out of the same cloned XML; callers create the
        /// net first and run the pre-compile procedures between the two steps.
        /// </summary>
        private static IFLDTree CreateTreeFromNet(IFLDNet net, ICompileUnit compileUnit, XmlDocument xmlDocument)
        {
            var networkProvider = new CompileUnitNetProvider();

            return networkProvider.CreateTreeFromNet(net, compileUnit, xmlDocument);
        }

        /// <summary>
        /// Callers treat a null result as meaning that no network holds the tag, and they keep the
        /// feedback set here.
        /// </summary>
        private static IFLDNode GetNetworkContainingIdent(IFLDTree tree, int supervisedTagUId, out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            NetworkIdentifier networkIdentifier = new NetworkIdentifier();

            return networkIdentifier.GetNetworkContainingIdent(tree, supervisedTagUId, out initValueAcquisitionFeedback);
        }

        /// <summary>
        /// The fragment pairs the compile unit's plus compiler with the debug info services, and
        /// its compiler's statement array is what the public methods return.
        /// </summary>
        private static PlusFragment CreatePlusFragment(ICompileUnit compileUnit, IFldDebugInfoServices debugInfoServices)
        {
            return new PlusFragment(compileUnit.GetPlusCompiler(), compileUnit, debugInfoServices);
        }

        private static bool NetworkContainsIllegalNetworkElements(IFLDNode network, IList<INetworkElementCheck> checks, 
            out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            // Feedback starts as Success, and an empty check list returns false before the
            // identifier is created.
            initValueAcquisitionFeedback = InitValueAcquisitionFeedback.Success;

            if (checks.Count == 0)
                return false;

            var identifier = new IllegalNetworkElementIdentifier();
            return identifier.ContainsIllegalElements(network, checks, out initValueAcquisitionFeedback);
        }

        private static IFLDNode GetBlockCallSubNetworkAtPin(IFLDTree tree, int blockUId, string pinName, 
            out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            var iBlockCallSubNetworkIdentifier = new BlockCallSubNetworkIdentifier();
            var pinProvider = new WireUIdToPinNameProvider();

            // The search starts at the tree root and is given a new WireUIdToPinNameProvider for
            // resolving the pin.
            return iBlockCallSubNetworkIdentifier.GetBlockCallSubNetworkAtPin(tree.Root,  blockUId,  pinName, pinProvider, out initValueAcquisitionFeedback);
        }
    }
}
