/*
 * Converts the network of one compile unit between STL and the graphical FLD languages, or between
 * two graphical languages. ConvertTo is the only public entry point. It gets a debug-information
 * creator, prepares the ident manager and a feedback context, and then dispatches to ConvertToSTL,
 * ConvertFromSTL or ConvertInsideFLD according to the source and target language. Each path reads
 * its source form, checks cross-reference (XRef) locations, converts through an IFLDNet built by
 * the injectable factory, and moves XRef locations through a container before applying them. It
 * then writes the result into the compile unit and updates or resets debug information. Failures
 * are returned as false, except that an XRef inconsistency found after the compile unit has been
 * rewritten throws NetException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefHandlingSTL;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.STL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    /// <summary>
    /// One instance is bound to a single compile unit, working context and ident manager. ConvertTo
    /// undoes the shared state it sets itself: the feedback context it assigned, the debug cache
    /// entry it created, and the ident manager procedures it started.
    /// </summary>
    internal class CompileUnitLanguageConvert
    {
        /// <summary>
        /// Operation codes compared with every statement in ConvertFromSTL. When AwlToTree fails
        /// and all statements carry one of these two codes, the network is treated as empty instead
        /// of failing.
        /// </summary>
        private const int OP_LABR = 253;
        private const int OP_LABE = 254;

        private ICompileUnit m_CompileUnit;
        private IWorkingContext m_WorkingContext;
        private const bool m_convertIncompleteNetToSTLandBack = true;
        private IIdentManager m_IdentManager;
        /// <summary>
        /// Builds the working net for a target language from the compile unit. Every conversion
        /// path obtains its net through GetNewNetInstance, which calls this delegate.
        /// </summary>
        private Func<ICompileUnit, ProgrammingLanguage, IFLDNet> m_NewNetInstanceFactory;

        /// <summary>
        /// Only the net factory is optional. A null compile unit, working context or ident manager
        /// throws ArgumentNullException before any field is set.
        /// </summary>
        public CompileUnitLanguageConvert(ICompileUnit compileUnit, IWorkingContext workingContext, IIdentManager identManager, Func<ICompileUnit, ProgrammingLanguage, IFLDNet> newNetInstanceFactory = null)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (newNetInstanceFactory == null)
            {
                // Default factory used when none is passed: a Net for the given unit and language,
                // with null for both remaining arguments.
                newNetInstanceFactory = (cu, convertToLanguage) =>
                    new Net(cu, convertToLanguage, null, null);
            }
            m_CompileUnit = compileUnit;
            m_WorkingContext = workingContext;
            m_IdentManager = identManager;
            m_NewNetInstanceFactory = newNetInstanceFactory;
        }

        #region Fields

        private ICompileUnit CompileUnit { get { return m_CompileUnit; } }
        private IWorkingContext WorkingContext { get { return m_WorkingContext; } }
        private IIdentManager IdentManager { get { return m_IdentManager; } }

        #endregion Fields

        #region Methods

        /// <summary>
        /// convert fld net to stl
        /// </summary>
        /// <param name="debugUnitInformationCreator"></param>
        /// <returns></returns>
        private bool ConvertToSTL(IDebugInformationLangConvToSTL debugUnitInformationCreator)
        {
            // The steps run in this order: prepare the STL compiler, read the FLD XML, validate
            // XRefs and the net, build the convert tree, compile to STL, hand over XRefs, write
            // the STL, handle debug info, and re-check XRefs. The finally block clears statements
            // and MC7 on every exit, including the early returns, so nothing produced here stays
            // in the compiler after the XML has been written.
            var stlStatementListCompiler = ConvertPrepare();
            try
            {
                bool activateMode = false;
                // ConvertPrepare returns null when the compile unit has no STL compiler, and the
                // conversion then fails without touching the unit.
                if (stlStatementListCompiler == null)
                {
                    return false;
                }

                // The L stack is reset before the net is read, so the compilation below starts
                // from the ident manager's initial L stack state.
                IdentManager.ResetLStackToInit();

                //Read XML of FL
                IFLDNet net = GetNewNetInstance(ProgrammingLanguage.STL);
                // The net is created with STL as its target. If the compile unit's XML cannot be
                // read, the serialization logs its own message and nothing is changed.
                if (net.Serialization.TryReadXmlFromCompileUnit().Error)
                {
                    net.Serialization.LogMessageForInvalidXml();
                    return false;
                }

                #region Check if XRef of the network is consist

                // An inconsistent source net logs BL_LANG_CONVERT_INCONSISTENT_XREF and aborts
                // before the compile unit is modified.
                if (!CheckXRefLocationsFLD(net))
                {
                    return false;
                }

                #endregion

                CheckPolymorphicInterface(net);

                // Only four source languages continue. Fbd and Lad are net-checked, or, when
                // checking is globally disabled, only get a warning. F_Fbd and F_Lad are first
                // converted in place to Fbd or Lad and skip the net check. Any other language
                // returns false.
                switch (net.Language)
                {
                    case ProgrammingLanguage.Fbd:
                    case ProgrammingLanguage.Lad:
                        if (!FLDUnitCompilerImplHelper.DisableNetCheck && !net.NetCheck.Check())
                            return false;

                        if (FLDUnitCompilerImplHelper.DisableNetCheck)
                        {
                            FLDUnitCompilerImplHelper.PrintWaringForDisabledFLDCompileSyntaxCheck(CompileUnit);
                        }
                        break;
                    case ProgrammingLanguage.F_Fbd:
                        if (net.Convert(ProgrammingLanguage.Fbd))
                            break;
                        else
                            return false;
                    case ProgrammingLanguage.F_Lad:
                        if (net.Convert(ProgrammingLanguage.Lad))
                            break;
                        else
                            return false;
                    default:
                        return false;
                }

                // An empty network still switches the unit to STL and writes the empty statement
                // list, and this counts as success. The finally block then clears the compiler.
                if (net.AccessHelper.IsEmpty())
                {
                    //empty network
                    WriteSTLToCompileUnit(stlStatementListCompiler);
                    return true;
                }

                //check network integrity for convert
                if (!FLDUnitCompilerImplHelper.CheckNetForConvertToAwl(net, true, out activateMode))
                {
                    return false;
                }

                //tree to convert tree
                IFLDFldToTree fld2Tree = net.AccessHelper.GetNewFldToTree();
                if (fld2Tree == null)
                    return false;
                if (!fld2Tree.ToConvertTree())
                    return false;

                // Conversion is refused only when both conditions hold: the parent block's temp
                // offsets are invalid and the tree needs at least one compiler L bit. For example,
                // a tree with a single Tab node counts 1, so with invalid offsets this returns
                // false. A tree counting 0 proceeds even with invalid offsets.
                if (!CurrentBlockHasValidTempSectionOffsets() && GetCompilerLBitsCountFromTree(fld2Tree) > 0)
                {
                    //Block has no valid section offsets but fld net has enough L bits.
                    //This should only happen in cases where we display an fld block in the editor
                    //after having added a DB to the project because we check this 
                    //section only at least at the compile time of the block.
                    return false;
                }

                //network to STL
                if (!net.CompileToAwl(new AwlFragment(stlStatementListCompiler, net)))
                {
                    // Partial statements from a failed compile are cleared at once; the finally
                    // block clears them again.
                    stlStatementListCompiler.ClearStatements();
                    return false;
                }

                //create xref information for ident convert. xref in awl, call box and tabs
                XRefContainerForLanguageConvert xrefContainerConvertToSTL =
                    new XRefContainerForLanguageConvert(CompileUnit, net.Dependency.IdentInfo);
                if (!stlStatementListCompiler.CreateXRefFromReferenceLocations(xrefContainerConvertToSTL))
                    return false;

                net.RemoveXRef(xrefContainerConvertToSTL);
                xrefContainerConvertToSTL.ApplyXRefLocationChanges();
                // The STL is written after the XRef changes have been applied and before debug
                // information is handled.
                WriteSTLToCompileUnit(stlStatementListCompiler);

                // With a creator, debug info is rebuilt from the new statement array. Without one,
                // any existing debug unit information is reset, because nothing is available to
                // update it.
                if (debugUnitInformationCreator != null)
                {
                    debugUnitInformationCreator.CreateAndSaveDebugInfo(stlStatementListCompiler.StatementArray);
                }
                else if (CompileUnit.DebugUnitInformation != null)
                {
                    CompileUnit.DebugUnitInformation.Reset();
                }

                // At this point the compile unit already holds the STL. A failed check therefore
                // logs the XRef message inside CheckXRefLocationsSTL and then throws, instead of
                // returning false.
                if (!CheckXRefLocationsSTL(stlStatementListCompiler))
                {
                    throw new NetException(
                        "The XRefInformation is currupted after the language convert to STL.");
                }
            }
            finally
            {
                if (stlStatementListCompiler != null)
                {
                    stlStatementListCompiler.ClearStatements();
                    stlStatementListCompiler.ClearMC7();
                }
            }
            return true;
        }

        private void WriteSTLToCompileUnit(IAwlStatementCompilerInternal stlStatementListCompiler)
        {
            // The language is switched to STL before the compiler writes its statement XML into
            // the unit.
            CompileUnit.ProgrammingLanguage = ProgrammingLanguage.STL;
            stlStatementListCompiler.GetXmlToCompileUnit();
        }

        /// <summary>
        /// Check XRef locations in network references and parts
        /// </summary>
        /// <param name="net">fld network</param>
        /// <returns>A boolean representing the correct check state</returns>
        private bool CheckXRefLocationsFLD(IFLDNet net)
        {
            // The check is run with a null argument. A null result is treated like Success ==
            // false, and both log the same user message.
            IXRefCheckResult xrefCheckResult = net.CheckXRefForFLDNet(null);
            if (xrefCheckResult == null || xrefCheckResult.Success == false)
            {
                LogXRefLocationsErrorForLangConvert();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parts without an instruction-part view are skipped. ConvertToSTL and ConvertInsideFLD
        /// call this before converting, and ConvertFromSTL calls it after the result has been
        /// written.
        /// </summary>
        private static void CheckPolymorphicInterface(IFLDNet net)
        {
            foreach (IFLDPart part in net.Parts.Values)
            {
                if (part.AsInstructionPart != null)
                    part.AsInstructionPart.CheckPolymorphicInterface();
            }
        }

        /// <summary>
        /// Counts the temporary Bool (L bit) needs of the tree, visiting every node breadth-first
        /// from Root. Each call box adds one per Temp Bool parameter of its block interface, and
        /// each distinct Tab ident adds one. Instruction or variable boxes with a generic interface
        /// add one per Temp Bool parameter after library expansion. A null tree or root gives 0.
        /// For example, two Tab nodes on the same ident plus a call box with two Temp Bool
        /// parameters give 1 + 2 = 3.
        /// </summary>
        private int GetCompilerLBitsCountFromTree(IFLDTree tree)
        {
            // Records the Tab idents already counted, so several Tab nodes sharing one ident add
            // only one bit.
            IList<IIdent> tabIdents = new List<IIdent>();
            int counter = 0;
            if (tree == null || tree.Root == null)
            {
                return counter;
            }
            // The list works as a queue: the front node is removed and its sons are appended. The
            // visiting order does not affect the count.
            IList<IFLDNode> nodes = new List<IFLDNode>(new IFLDNode[] { tree.Root });
            while (nodes.Count > 0)
            {
                IFLDNode currentNode = nodes[0];
                nodes.Remove(currentNode);
                foreach (IFLDNode node in currentNode.GetSonNodes())
                {
                    nodes.Add(node);
                }
                switch (currentNode.GateType)
                {
                    case GateTypeInternal.CallBox:
                        // This continue moves to the next queued node. The current node's sons
                        // were already queued above, so its subtree is still visited.
                        if (currentNode.First == null || currentNode.First.TreeReference == null) continue;
                        
                        // The block interface comes from the first input's reference ident. The
                        // part attributes' BlockIF is used only when that ident is not a block
                        // interface.
                        var blockIf = currentNode.First.TreeReference.Ident as IBlockInterfaceInfo;
                        var attr = currentNode.PartAttributes;
                        if (blockIf == null && attr != null)
                            blockIf = attr.BlockIF;
                        if (blockIf == null || blockIf.BlockParameterInfos == null) continue;
                        foreach (IBlockParameterInfo param in blockIf.BlockParameterInfos
                            )
                        {
                            if (param.Section == Section.Temp && param.Type.TypeClass == TypeClass.Bool)
                            {
                                ++counter;
                            }
                        }
                        break;

                    case GateTypeInternal.Tab:
                        // Tab nodes without a reference ident, or whose ident was already counted,
                        // add nothing.
                        if (currentNode.TreeReference == null || currentNode.TreeReference.Ident == null || tabIdents.Contains(currentNode.TreeReference.Ident))
                            continue;

                        tabIdents.Add(currentNode.TreeReference.Ident);
                        counter++;
                        break;

                    case GateTypeInternal.InstructionBox:
                    case GateTypeInternal.VariableBox:
                        var attributes = currentNode.PartAttributes;
                        // The null-conditional operators let a missing attribute object, generic
                        // interface or library parameter array skip the box. A null array makes
                        // the Length comparison false.
                        var pi = attributes?.GenericInterface;
                        if (pi != null && pi.LibraryParameterInfo?.Length > 0)
                        {
                            var names = attributes.GetTypeNamesList();
                            var typList = attributes.GetTypesList();
                            var templateNames = new List<string>();
                            var cardinalities = new List<int>();
                            // For each Pointer template parameter, its name and its cardinality
                            // for the part's compiler type are collected into parallel lists.
                            // Together with the type names and types, these produce the expanded
                            // parameter list, so the Temp Bool count matches the concrete
                            // instance.
                            if (pi.TemplateParameterInfo != null)
                            {
                                var type = attributes.GetCompilerTypeOrDefault();
                                foreach (var param in pi.TemplateParameterInfo)
                                {
                                    if (param.Type == TemplateType.Pointer)
                                    {
                                        templateNames.Add(param.Name);
                                        cardinalities.Add(pi.LibraryElementServices.GetTemplateCardinality(param.Name, type));
                                    }
                                }
                            }
                            // The attribute types are cast to TypeClass element by element before
                            // expansion. An empty or null expansion adds nothing.
                            var expInfos = pi.GetLibraryParameterInfosAfterExpand(names.ToArray(), typList.Cast<TypeClass>().ToArray(), templateNames.ToArray(), cardinalities.ToArray());
                            if (expInfos != null && expInfos.Length > 0)
                            {
                                foreach (var param in expInfos)
                                {
                                    if (param.Section == Section.Temp && param.Type.TypeClass == TypeClass.Bool)
                                    {
                                        ++counter;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return counter;
        }

        private bool CurrentBlockHasValidTempSectionOffsets()
        {
            // A unit without a parent counts as having invalid offsets, so any tree that needs L
            // bits is refused.
            if (CompileUnit?.Parent == null)
                return false;

            return CompileUnit.Parent.TimeStamps.OffsetsValid;
        }

        private bool ConvertFromSTL(ProgrammingLanguage language, IDebugInformationLangConvFromSTL debugUnitInformationCreator)
        {
            // Reads the STL into the prepared compiler, checks it, builds a tree and then FLD
            // parts, and converts them to the target language if that is not Lad. It then hands
            // XRefs from STL to the net, cleans up STL state and messages, and writes the result.
            // Unlike ConvertToSTL, statements are not cleared on early returns.
            IAwlStatementCompilerInternal stlStatementListCompiler = ConvertPrepare();
            if (stlStatementListCompiler == null)
            {
                //no AWL to convert  
                return false;
            }

            bool activateMode = false;
            // A set activateMode marks the STL as not convertible. With net checking enabled the
            // conversion stops; with checking disabled only a warning is printed and it continues.
            FLDUnitCompilerImplHelper.ReadSTLNetIfConvertable(stlStatementListCompiler, CompileUnit, ref activateMode, true);

            //AWL to FLD failed
            if (!FLDUnitCompilerImplHelper.DisableNetCheck && activateMode)
            {
                return false;
            }

            if (FLDUnitCompilerImplHelper.DisableNetCheck && activateMode)
            {
                FLDUnitCompilerImplHelper.PrintWaringForDisabledFLDCompileSyntaxCheck(CompileUnit);
            }

            //only XRef locations in STL should be checked. 
            if (!CheckXRefLocationsSTL(stlStatementListCompiler))
            {
                return false;
            }

            #region AWL -> Tree -> FUP

            IFLDNet net = GetNewNetInstance(language);
            // A null creator stays null through the cast. Only a FromSTL creator is linked to the
            // net before the tree is built.
            net.DebugUnitInformationCreator = (IDebugUnitInformationCreator)debugUnitInformationCreator;
            if ((net.DebugUnitInformationCreator is IDebugInformationLangConvFromSTL))
            {
                ((IDebugInformationLangConvFromSTL)net.DebugUnitInformationCreator).SetNet(net);
            }

            // When AwlToTree fails, the statements are scanned. If every statement is OP_LABR or
            // OP_LABE, or there are none, the network is empty: it is set to Lad, converted when
            // the target is not Lad, and written as a success. Any other operation makes the
            // failure stand.
            if (!net.AwlToTree(stlStatementListCompiler))
            {
                bool hasOnlyLABR = true;
                foreach (IAwlStatement stat in stlStatementListCompiler.StatementArray)
                {
                    if ((int)stat.Operation != OP_LABR && (int)stat.Operation != OP_LABE)
                    {
                        hasOnlyLABR = false;
                        break;
                    }
                }
                if (hasOnlyLABR)
                {
                    //convert empty network to the target language
                    net.Language = ProgrammingLanguage.Lad;
                    if (language != ProgrammingLanguage.Lad && !net.Convert(language))
                    {
                        return false;
                    }
                    ConvertFinished(net, language);
                    return true;
                }
                //AWL to Tree failed
                return false;
            }
            // This is the same L bit guard as in ConvertToSTL, applied to the tree produced by
            // AwlToTree.
            if (!CurrentBlockHasValidTempSectionOffsets() && GetCompilerLBitsCountFromTree(net.Tree) > 0)
            {
                //Block has no valid section offsets but fld net has enough L bits.
                //This should only happen in cases where we display an stl block in the editor
                //after having added a DB to the project because we check this 
                //sections at the blocks compile time only.
                return false;
            }
            try
            {
                if (debugUnitInformationCreator != null)
                {
                    // The debug creator receives the tree before TreeToFup turns it into parts.
                    debugUnitInformationCreator.SetTree(net.Tree);
                }
                if (!net.TreeToFup())
                {
                    //Tree to FBD failed
                    return false;
                }
                else
                {
                    // Reaching this point with activateMode set is only possible while net
                    // checking is disabled. In that case the net check and the constant checks
                    // below are skipped.
                    if (!activateMode)
                    {
                        // If the net's error logger has no feedback context, a new one with an
                        // active message list is created. It is assigned to both the net's parent
                        // and its error logger, so NetCheck errors are collected.
                        if (net.Dependency.ErrorLogger.FeedbackContext == null && WorkingContext != null)
                        {
                            //create special context to Log all Errors
                            IFeedbackContext FeedbackContext =
                            ((IFeedbackService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService"))
                                .CreateFeedbackContext("So we can always log errors for Net.Check(), etc");
                            FeedbackContext.InitActiveMessageList();
                            FeedbackContext.SetShallAddToMessageList(true);
                            net.Dependency.Parent.FeedbackContext = FeedbackContext;
                            net.Dependency.ErrorLogger.FeedbackContext = FeedbackContext;
                        }
                        // With checking disabled the result is forced to true and a warning is
                        // printed instead.
                        bool netCheckResult = FLDUnitCompilerImplHelper.DisableNetCheck || net.NetCheck.Check();

                        if (FLDUnitCompilerImplHelper.DisableNetCheck)
                        {
                            FLDUnitCompilerImplHelper.PrintWaringForDisabledFLDCompileSyntaxCheck(CompileUnit);
                        }

                        if (!netCheckResult)
                        {
                            return false;
                        }

                        //clean old constant operand type
                        IFLDUpdateOperandTypeOfConstants updateConstantTypeInterface = UpdateOperandTypeOfConstantsHelper.Create(net);
                        // Constant operand types are first updated for the STL conversion and then
                        // verified across all parts.
                        updateConstantTypeInterface.UpdateOperandTypeOfConstantsForLanguageConvertFromSTL(true);

                        if (!updateConstantTypeInterface.CheckOperandTypeOfConstantsForAllParts())
                        {
                            // On failure, every non-native ident with a negative RefId has
                            // DeleteReference called repeatedly until IdentManager.Get no longer
                            // finds that id. The method then returns false.
                            foreach (IIdent ident in IdentManager.GetIdentsByType(typeof(IIdent), true, IdentSearchMode.All))
                            {
                                if (ident.RefId < 0 && (ident is INativeIdent) == false)
                                {
                                    //Clean up temp sections
                                    int id = ident.RefId;
                                    while (IdentManager.Get(id) != null)
                                    {
                                        ident.DeleteReference();
                                    }
                                }
                            }
                            return false;
                        }
                    }
                }
            }
            catch (NetException)
            {
                // A NetException thrown during tree-to-parts conversion or the checks becomes a
                // plain false result.
                return false;
            }
            #region Special conversion lad to fup

            // This runs after the parts exist and before the optional conversion away from Lad
            // below.
            net.InsertSingleInputANDBetweenRefAndTab();

            #endregion
            // The result of TreeToFup is treated as Lad. For any other target the tree is dropped
            // before the net is converted, and a failed conversion returns false.
            if (ProgrammingLanguage.Lad != language)
            {
                net.Tree = null;
                if (!net.Convert(language))
                {
                    return false;
                }
            }

            #endregion

            //create xref information for ident convert. xref in part, tabs and reference tabs
            XRefContainerForLanguageConvert xrefContainerConvertFromSTL =
                new XRefContainerForLanguageConvert(CompileUnit, net.Dependency.IdentInfo);
            net.CreateXRefFromReferenceLocations(xrefContainerConvertFromSTL);
            stlStatementListCompiler.DeleteXRefLocations(xrefContainerConvertFromSTL);
            xrefContainerConvertFromSTL.ApplyXRefLocationChanges();

            // Node-level polymorphic attributes are replaced by persistent ones before
            // ConvertFinished writes the XML.
            ChangePolymorphicPartNodeAttributesToPolymorphicPartAttributes(net);

            stlStatementListCompiler.ClearStatements(false, false);
            ((ICompileUnitInternal)CompileUnit).RemoveEmptyElementCommentList();

            //remove stl errors, write new errors for fld conversion
            if (stlStatementListCompiler.ErrorLogger != null)
            {
                {
                    for (int i = 0; i < stlStatementListCompiler.ErrorLogger.ErrorMessages.Length; i++)
                    {
                        //avoid the new compiler log function hits the navigation while the awl logger is cleared.
                        stlStatementListCompiler.ErrorLogger.ErrorMessages[i].Message.LocationNavigator = null;
                    }
                }
                // In the active message list, only messages with id BL_LanguageSwitchNotPossible
                // keep their location navigator. All others lose it, as the error messages above
                // did.
                if (stlStatementListCompiler.ErrorLogger.FeedbackContext != null && stlStatementListCompiler.ErrorLogger.FeedbackContext.ActiveMessageList != null)
                {
                    for (int i = 0; i < stlStatementListCompiler.ErrorLogger.FeedbackContext.ActiveMessageList.Count; i++)
                    {
                        if (stlStatementListCompiler.ErrorLogger.FeedbackContext.ActiveMessageList[i].Id.MessageId != "BL_LanguageSwitchNotPossible")
                        {
                            //avoid the new compiler log function hits the navigation while the awl logger is cleared.
                            // except the logger is used for messages in the output window. Applied fix for FS176270
                            stlStatementListCompiler.ErrorLogger.FeedbackContext.ActiveMessageList[i].LocationNavigator = null;
                        }
                    }
                }
            }
            // A failed final net check does not abort. For each logged error whose UId names a
            // reference in this net, the reference is reset to Normal, its layer is marked as code
            // and drawing, and its wire copies the layer's ElementLayer. Errors with a negative or
            // unknown UId are ignored.
            if (!net.NetCheck.Check())
            {
                LanguageEventArgs[] fld2AwlErrors = net.Dependency.ErrorLogger.ErrorMessages;
                if (fld2AwlErrors != null)
                {
                    for (int i = 0; i < fld2AwlErrors.Length; i++)
                    {
                        int eventUId = fld2AwlErrors[i].UId;
                        if (eventUId >= 0 && net.References.ContainsKey(eventUId))
                        {
                            IFLDReference referenceLogged = net.References[eventUId];
                            referenceLogged.State = OperandState.Normal;
                            referenceLogged.Layer.IsLayerCode = (true);
                            referenceLogged.Layer.IsLayerDrawing = (true);

                            if (referenceLogged.Wire != null)
                            {
                                referenceLogged.Wire.Layer.ElementLayer = referenceLogged.Layer.ElementLayer;
                            }
                        }

                    }
                }
            }

            //write fld to CompileUnit, conversion was successfull
            ConvertFinished(net, language);

            // On a plus PLC, any existing debug unit information is reset after the result has
            // been written. The parent is assumed to implement ITargetInfoProvider.
            if (((ITargetInfoProvider)CompileUnit.Parent).PLC.IsPlusPLC && CompileUnit.DebugUnitInformation != null)
            {
                CompileUnit.DebugUnitInformation.Reset();
            }

            // As in ConvertToSTL, an inconsistency after the rewrite is logged and then thrown.
            if (!CheckXRefLocationsFLD(net))
            {
                throw new NetException(
                    "The XRefInformation is currupted after the language convert from STL.");
            }

            CheckPolymorphicInterface(net);

            return true;
        }

        private IFLDNet GetNewNetInstance(ProgrammingLanguage convertToLanguage)
        {
            // Uses the factory given to the constructor, or the default Net factory.
            return m_NewNetInstanceFactory(CompileUnit, convertToLanguage);
        }

        private bool CheckXRefLocationsSTL(IBaseStatementListCompilerInternal usedStatementListCompiler)
        {
            // The STL check runs with location details turned off. A null or unsuccessful result
            // logs the same message as the FLD check.
            IXRefCheckResult xrefCheckResult = STLXRefCheck.Check(usedStatementListCompiler, new BaseXRefCheckConfiguration(false) { CheckLocationDetails = false });
            if (xrefCheckResult == null || xrefCheckResult.Success == false)
            {
                LogXRefLocationsErrorForLangConvert();
                return false;
            }
            return true;
        }

        private bool ConvertInsideFLD(ProgrammingLanguage language,
            IDebugInformationLangConvInsideFBD debugUnitInformationCreator)
        {
            // Reads the FLD XML, checks XRefs, links the debug creator, checks polymorphic
            // interfaces, and converts with the plus-PLC flag. The net's XRef locations are
            // recorded and applied; no separate removal step runs here. Convert-only natives are
            // then cleared and the result is written.
            IFLDNet net = GetNewNetInstance(language);
            net.DebugUnitInformationCreator = (IDebugUnitInformationCreator)debugUnitInformationCreator;
            if (net.Serialization.TryReadXmlFromCompileUnit().Error)
            {
                net.Serialization.LogMessageForInvalidXml();
                return false;
            }

            if (!CheckXRefLocationsFLD(net))
            {
                return false;
            }

            // Only an InsideFBD creator is linked. If it rejects the net, the conversion fails
            // before anything is converted.
            if ((net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD) &&
                !((IDebugInformationLangConvInsideFBD)net.DebugUnitInformationCreator).SetNet(net))
                return false;

            CheckPolymorphicInterface(net);

            // The plus-PLC flag is read from the parent of the net's compile unit and passed to
            // Convert.
            bool isPlus = ((ITargetInfoProvider)net.Dependency.CompileUnit.Parent).PLC.IsPlusPLC;
            if (!net.Convert(language, isPlus))
                return false;

            XRefContainerForLanguageConvert LadToFBD =
                new XRefContainerForLanguageConvert(CompileUnit, net.Dependency.IdentInfo);
            net.CreateXRefFromReferenceLocations(LadToFBD);
            LadToFBD.ApplyXRefLocationChanges();

            // Convert-only natives are cleared after the XRef changes and before the net is
            // serialized.
            net.TempIdentContainer.ClearNativesConvertOnly();

            ConvertFinished(net, language);
            return true;
        }

        private IAwlStatementCompilerInternal ConvertPrepare()
        {
            // Returns the unit's AWL compiler with MC7 and statements cleared, or null if the unit
            // has none. For a plus compiler, ClearStatements is called once more through a new
            // GetAwlCompiler call.
            IAwlStatementCompilerInternal stlStatementListCompiler = (IAwlStatementCompilerInternal)CompileUnit.GetAwlCompiler();
            if (stlStatementListCompiler != null)
            {
                stlStatementListCompiler.ClearMC7();
                stlStatementListCompiler.ClearStatements();

                if (stlStatementListCompiler is IPlusStatementCompiler)
                    CompileUnit.GetAwlCompiler().ClearStatements();
            }
            return stlStatementListCompiler;
        }

        private void ConvertFinished(IFLDNet net, ProgrammingLanguage convertToLanguage)
        {
            // The unit's language is set before the net writes its XML. An InsideFBD creator is
            // updated with the net and saved; otherwise existing debug unit information is reset.
            CompileUnit.ProgrammingLanguage = convertToLanguage;
            net.Serialization.WriteXmlToCompileUnit(null);
            if (net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                ((IDebugInformationLangConvInsideFBD)net.DebugUnitInformationCreator).UpdateNet(net);
                ((IDebugInformationLangConvInsideFBD)net.DebugUnitInformationCreator).Save();
            }
            else if (CompileUnit.DebugUnitInformation != null)
            {
                CompileUnit.DebugUnitInformation.Reset();
            }
        }

        private void ChangePolymorphicPartNodeAttributesToPolymorphicPartAttributes(IFLDNet net)
        {
            // Only instruction parts whose attributes are PolymorphicPartNodeAttributes are
            // replaced, each with the persistent attribute it creates for that part.
            foreach (var part in net.Parts.Values)
            {
                if (part is IFLDInstructionPart && part.PartAttributes is PolymorphicPartNodeAttributes)
                {
                    IFLDPartAttributes attributes = (part.PartAttributes as PolymorphicPartNodeAttributes).CreatePersistentPolymorphicPartAttribute(part);
                    part.PartAttributes = attributes;
                }
            }
        }

        /// <summary>
        /// This method logs the error that the network is not consistent regarding it's internal references
        /// </summary>
        private void LogXRefLocationsErrorForLangConvert()
        {
            // Nothing is logged without a working context. Otherwise the message is flushed with a
            // popup when it has no navigation.
            if (WorkingContext != null)
            {
                IFeedbackService feedbackService =
                    (IFeedbackService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
                var messageCell = feedbackService.DefaultContext.Log("FeedbackBlocklogic",
                    "BL_LANG_CONVERT_INCONSISTENT_XREF") as IMessageCell;
                feedbackService.DefaultContext.FlushDelayed(messageCell, DisplayStrategy.PopupIfNoNavigation);
            }
        }

        /// <summary>
        /// Get instance of debug unit information creator for language convert.
        /// The debug unit information creator is taken from the debug block information object, 
        /// when there is a valid .debugblock. If the debug unit information is empty, 
        /// debug information cannot be updated and no debug unit information creator is taken.
        /// </summary>
        /// <param name="convertFromLanguage">programming language to convert from</param>
        /// <param name="convertToLanguage">programming language to convert to</param>
        /// <param name="wasAlreadyCreated">if true, the cached .debugblock was reused</param>
        /// <returns>debug unit information creator</returns>
        private IDebugUnitInformationCreator GetDebugUnitInformationCreatorForLanguageConvert(ProgrammingLanguage convertFromLanguage, ProgrammingLanguage convertToLanguage, out bool wasAlreadyCreated)
        {
            // wasAlreadyCreated stays true unless this call creates a block creator itself;
            // ConvertTo uses it to decide whether to finalize and drop the cache entry. Missing or
            // empty debug unit info returns null. If the factory yields nothing, both unit and
            // block debug info are reset and null is returned with wasAlreadyCreated false.
            IDebugUnitInformationCreator result = null;
            wasAlreadyCreated = true;
            if (CompileUnit.DebugUnitInformation != null && !CompileUnit.DebugUnitInformation.IsEmpty)
            {
                IDebugBlockInformationCreator debugBlockInformationCreator =
                    StaticPayLoadCache.GetValue(CompileUnit.Parent) as IDebugBlockInformationCreator;
                if (debugBlockInformationCreator == null)
                {
                    wasAlreadyCreated = false;
                    debugBlockInformationCreator =
                        DebugBlockInformationCreatorFactoryMethod.
                            GetDebugBlockInformationCreatorForLanguageConvert((ICodeBlock)CompileUnit.Parent, convertFromLanguage, convertToLanguage);
                    if (debugBlockInformationCreator == null)
                    {
                        // if debug information was not created, debug unit information must be also reset
                        CompileUnit.DebugUnitInformation.Reset();
                        ((ICodeBlock)CompileUnit.Parent).DebugBlockInformation.Reset();
                    }
                    else
                    {
                        // A new block creator is cached under the parent block, so later calls
                        // find it instead of creating another one.
                        StaticPayLoadCache.AddKeyValue(CompileUnit.Parent, debugBlockInformationCreator);
                        debugBlockInformationCreator.InitForLanguageConvertWithDebugInfo();
                    }
                }

                if (debugBlockInformationCreator != null)
                {
                    // The unit's creator is looked up by RefID. STL/FBD creators are initialized
                    // before being returned.
                    result = debugBlockInformationCreator.DebugUnitInformationCreators[CompileUnit.RefID];
                    if (result is IDebugInformationLangConvStlFbd)
                    {
                        ((IDebugInformationLangConvStlFbd)result).Init();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Convert the fld net of the current given compile unit into given other language.
        /// EN: no fld conversion with this method
        /// FLD: <-> STL, FLD -> FLDPlus
        /// </summary>
        /// <param name="convertToLanguage">programming language to convert co</param>
        /// <returns>language convert state</returns>
        public bool ConvertTo(ProgrammingLanguage convertToLanguage)
        {
            bool success = false;
            // Converting to the current language succeeds at once, without fetching a debug
            // creator or touching any state.
            if (convertToLanguage == CompileUnit.ProgrammingLanguage)
            {
                // Nothing to do, we already are in the correct language (e.g. during paste)
                return true;
            }

            // Get the debug unit information creator for the language convert
            bool debugCreatorWasAlreadyCreated;
            // The debug creator is fetched before the settings and ident manager steps. Each
            // conversion path receives it cast to its own creator interface, which yields null for
            // a creator of another kind.
            IDebugUnitInformationCreator debugUnitInformationCreator =
                GetDebugUnitInformationCreatorForLanguageConvert(CompileUnit.ProgrammingLanguage, convertToLanguage,
                    out debugCreatorWasAlreadyCreated);

            // Check Project Settings
            ICompilerSettingsBlockLogic ideSetting = CompileUnit.Parent.GetCompilerSettingsBlockLogic();
            if (!ideSetting.CheckSettings())
                ideSetting.UpdateSettings();

            // Pre- and post-compile procedures run only when this call is not already inside
            // compile procedures. A nested call leaves both to its caller.
            bool insideCompileProcedures = IdentManager.InsideCompileProcedures;
            if (!insideCompileProcedures)
            {
                // needed for checks before compiling, e.g. operand settings
                IdentManager.DoPreCompileProcedures();
            }
            bool automaticFeedbackContext = false;
            // A default feedback context is assigned only when the parent has none. The flag
            // ensures that only a context set here is removed again in finally.
            if (CompileUnit.Parent.FeedbackContext == null && WorkingContext != null)
            {
                IFeedbackService feedbackService = WorkingContextExtensionFacade.Instance.GetCommonService<IFeedbackService>(WorkingContext);
                CompileUnit.Parent.FeedbackContext = feedbackService.DefaultContext;
                automaticFeedbackContext = true;
            }

            try
            {
            #region language convert
            // Dispatch by language: a target of STL uses ConvertToSTL, a source of STL uses
            // ConvertFromSTL, and anything else converts inside FLD. For example, Lad to STL goes
            // to ConvertToSTL, STL to Fbd to ConvertFromSTL, and Lad to Fbd to ConvertInsideFLD.
            if (ProgrammingLanguage.STL == convertToLanguage)
            {
                //to stl
                success = ConvertToSTL(debugUnitInformationCreator as IDebugInformationLangConvToSTL);
            }
            else if (ProgrammingLanguage.STL == CompileUnit.ProgrammingLanguage)
            {
                //from stl 
                success = ConvertFromSTL(convertToLanguage, debugUnitInformationCreator as IDebugInformationLangConvFromSTL);
            }
            else
            {
                //inside fld
                success = ConvertInsideFLD(convertToLanguage, debugUnitInformationCreator as IDebugInformationLangConvInsideFBD);
            }
            #endregion
            }
            finally
            {
            if (automaticFeedbackContext)
                CompileUnit.Parent.FeedbackContext = null;

            // Finalize debug information. If debug unit information was created temporarily, it should not be finalized.
            if (!debugCreatorWasAlreadyCreated && debugUnitInformationCreator != null)
            {
                if (!success)
                {
                    ((IDebugInformationLangConvStlFbd)debugUnitInformationCreator).Abort();
                }
                (StaticPayLoadCache.GetValue(CompileUnit.Parent) as IDebugBlockInformationCreator).FinalizeLanguageConvert();
                StaticPayLoadCache.DeleteKey(CompileUnit.Parent);
            }

            // clean caches
            if (!insideCompileProcedures)
            {
                // Post-compile procedures, resuming L stack accounting for the user, and purging
                // are done only when this call started the pre-compile procedures.
                IdentManager.DoPostCompileProcedures();
                IdentManager.ResumeLStackAccountingForUser();
                IdentManager.Purge();
            }
            }

            // The debug unit information is fetched without being created, so its supplier is
            // released only when it already exists.
            IDebugUnitInformation debugUnitInformation = CompileUnit.GetDebugUnitInformation(create: false);
            if (debugUnitInformation != null)
            {
                debugUnitInformation.ReleaseDebugUnitSupplier();
            }

            return success;
        }
        #endregion
    }
}
