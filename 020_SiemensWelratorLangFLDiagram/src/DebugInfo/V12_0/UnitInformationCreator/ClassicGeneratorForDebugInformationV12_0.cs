using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using DebugInformationCallParameter=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationCallParameterClassicV12_0;
using DebugInformationConnection=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.DebugInformationConnectionClassicV12_0;
using DebugInformationElementBase=Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper.DebugInformationElementBase;
using DebugInformationFLD=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationFLDClassicV12_0;
using DebugInformationNode=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0.DebugInformationNodeClassicV12_0;
using DebugInformationPart=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.DebugInformationPartClassicV12_0;
using DebugInformationReference=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.DebugInformationReferenceClassicV12_0;
using DebugInformationSTL=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationSTLClassicV12_0;
using DebugInformationStatusFlag=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationFLDClassicV12_0StatusFlag;
using DebugInformationStatusTarget=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationSTLClassicV12_0StatusTarget;
using DebugInformationStatus=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationFLDClassicV12_0.LookAtPoint;
using DebugInformationOperandType=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationOperandTypeV12_0;
using DebugInformationWire=Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.DebugInformationWireV12_0;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
    /// <summary>
    /// Creates S7 classic specific debug information for output devices.
    /// </summary>
    /// <remarks>S7 classic specific debug information contains a higher degree
    /// of information compared to version independant debug information.
    /// These informations are processed by further generator phases and get mierged
    /// into a generated unit.</remarks>
    internal class ClassicGeneratorForDebugInformationV12_0
    {
        #region Constructor

        private ClassicGeneratorForDebugInformationV12_0(IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements, IDebugBlockIdentCache debugBlockIdentCache, IIdentInfo identInfo)
        {
            if (debugBlockIdentCache == null)
            {
                throw new ArgumentNullException("debugBlockIdentCache");
            }
            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }

            m_DebugBlockIdentCache = debugBlockIdentCache;

            m_DIElements = diElements;

            // A null dictionary is replaced by an empty one, so lookups simply find nothing.
            if (m_DIElements == null)
            {
                m_DIElements = new PEDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider>();
            }

            this.m_IdentInfo = identInfo;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the identifier cache that is used by the debug information.
        /// </summary>
        public IDebugBlockIdentCache DebugBlockIdentCache
        {
            get { return m_DebugBlockIdentCache; }
        }

        #endregion

        #region Members

        /// <summary>
        /// Removes all debug information from the tree.
        /// </summary>
        /// <param name="tree">Tree that represents the debug-information.</param>
        /// <returns>If debug information really existed "true" is returned.</returns>
        public static bool RemoveDebugInformationFromTree(DebugInformationTreeClassicV12_0 tree)
        {
            if (tree == null) return false;
            if (tree.Root == null) return false;
            return RemoveDebugInformationFromNode(tree.Root);
        }

        /// <summary>
        /// This is the main method of the generator phase.
        /// 
        /// I get the Debug information against all shareholder of the network.
        /// The root node of the tree is used for the start. If there is an error within the parse-functions, this was
        /// caught's here and returned. After tree-processing I also wrote down the debug information for And.
        /// </summary>
        /// <param name="diElements"></param>
        /// <param name="debugBlockIdentCache">identifier cache for the blocks</param>
        /// <param name="tree">Debug information to write down FLD / S7 Classic.</param>
        /// <param name="net">Network to do the generation phase.</param>
        /// <param name="createDI">Specifies whether debug information should be created.</param>
        /// <param name="writeDI">Specifies whether debug information should be written.</param>
        /// <returns>the tree parsed or not</returns>
        internal static bool ParseTree(
          IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements,
          IDebugBlockIdentCache debugBlockIdentCache,
          DebugInformationTreeClassicV12_0 tree,
          IFLDNet net,
          bool createDI = true,
          bool writeDI = true)
        {
            // check incoming data
            if (tree == null)
            {
                return false;
            }
            if (tree.Root == null)
            {
                return false;
            }
            if (net == null)
            {
                return false;
            }
            if (net.Dependency.CompileUnit == null)
            {
                return false;
            }

            // prepare tree for usage
            tree.Root.IsWireDIValidForKop();  // this check is required imediately after the parsing due to clearing rungconnection data in SimpleCompare
            tree.Root.IsPartDIValidForKop();  // this check is required imediately after the parsing due to clearing rungconnection data in SimpleCompare
            tree.Root.IsOrDependent(); // precalculate
            // get language for debug info
            ProgrammingLanguage debugInfoLanguage = DebugInformationCommonHelper.GetProgrammingLanguageForDebugInfo(net);

            // create visitor
            ClassicGeneratorForDebugInformationV12_0 diw = new ClassicGeneratorForDebugInformationV12_0(diElements, debugBlockIdentCache, net.Dependency.IdentInfo);
            diw.m_ClassicGeneratorWriteDebugInformation = new ClassicGeneratorWriteDebugInformationV12_0(tree);
            diw.m_createDI = createDI;
            diw.m_writeDI = writeDI;
            diw.m_Szenario = diw.GetSzenario(net);
            // A new generator is built per call, so each network starts with an empty AND list and
            // a fresh scenario.
            diw.m_andNodes.Clear();
            // parse tree
            bool success = diw.ParseRoot(tree.Root);
            // A failed parse logs a compile failure and skips the AND post-processing.
            if (!success)
            {
                net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE_FAILED", Siemens.Automation.CommonServices.DisplayStrategy.DlgDelayed);
                return success;
            }
            // Create child DI's for logic And.
            diw.CreateChildDIForLogicAnd(tree.Root, diw.m_andNodes, debugInfoLanguage);
            return success;
        }

        /// <summary>
        /// identifies the tree-elements and calls according functions
        /// </summary>
        /// <param name="node">root node of tree</param>
        private bool ParseNode(DebugInformationNode node)
        {
            // test incoming params
            if (node == null)
            {
                return false;
            }
            // Nodes without valid classic DI are skipped together with their whole subtree, and
            // parsing still succeeds.
            if (!node.ValidForClassicTargets())
            {
                // valid debug info does not exist for classic target
                // continue without creating debug info for all elements of this node
                return true;
            }

            switch (node.GateType)
            {
                case GateTypeInternal.Mux:
                    return true;
                case GateTypeInternal.Coil:        // coil
                case GateTypeInternal.SCoil:       // coil = logic NOT
                case GateTypeInternal.RCoil:       //reset coil target|=0
                    return ParseCoil(node);
                case GateTypeInternal.A:           // logic and
                    // AND nodes are recorded so their child DI can be completed after the whole
                    // tree is parsed.
                    m_andNodes.Add(node); 				// put node into list of nodes
                    return ParseLogic(node);
                case GateTypeInternal.O:           // logic or
                case GateTypeInternal.X:           // logic xor
                    return ParseLogic(node);

                case GateTypeInternal.Contact:    // input pin value
                    return ParseContact(node);

                case GateTypeInternal.EqFlag:        // "result is ==0"
                case GateTypeInternal.NeFlag:        // "result is !=0"
                case GateTypeInternal.GtFlag:        // "result is >0"
                case GateTypeInternal.LtFlag:        // "result is <0"
                case GateTypeInternal.GeFlag:        // "result is >=0"
                case GateTypeInternal.LeFlag:        // "result is <=0"
                case GateTypeInternal.UoFlag:        // "result is UO"
                case GateTypeInternal.BrFlag:        // "BR is TRUE"
                case GateTypeInternal.OvFlag:        // "OV is TRUE"
                case GateTypeInternal.OsFlag:        // "OS is TRUE"
                    return ParseFlag(node);

                case GateTypeInternal.Cud:
                case GateTypeInternal.Cu:
                case GateTypeInternal.Cd:
                    return ParseCounter(node);

                case GateTypeInternal.Sp:
                case GateTypeInternal.Se:
                case GateTypeInternal.Sd:
                case GateTypeInternal.Ss:
                case GateTypeInternal.Sf:
                    return ParseTimer(node);

                case GateTypeInternal.Move:
                case GateTypeInternal.Neg:
                case GateTypeInternal.Inv:
                case GateTypeInternal.Sin:
                case GateTypeInternal.Cos:
                case GateTypeInternal.Tan:
                case GateTypeInternal.Asin:
                case GateTypeInternal.Acos:
                case GateTypeInternal.Atan:
                case GateTypeInternal.Abs:
                case GateTypeInternal.Sqr:
                case GateTypeInternal.Sqrt:
                case GateTypeInternal.Ln:
                case GateTypeInternal.Exp:
                case GateTypeInternal.Frac:
                case GateTypeInternal.Convert:
                case GateTypeInternal.Ceil:
                case GateTypeInternal.Floor:
                case GateTypeInternal.Round:
                case GateTypeInternal.Trunc:
                    return ParseUnary(node);

                case GateTypeInternal.Tab:      // OR for more than 2 inputs
                    return ParseTab(node);

                case GateTypeInternal.TabOperand:     // OR Operanden
                    return ParseTabOperand(node);

                case GateTypeInternal.Eq:        // compare: ==
                case GateTypeInternal.Ne:        // compare: !=
                case GateTypeInternal.Gt:        // compare: >
                case GateTypeInternal.Lt:        // compare: <
                case GateTypeInternal.Ge:        // compare: >=
                case GateTypeInternal.Le:        // compare: <=
                    return ParseCompare(node);

                case GateTypeInternal.Add:       // binary plus
                case GateTypeInternal.Sub:       // binary minus
                case GateTypeInternal.Mul:       // binary multiplication
                case GateTypeInternal.Div:       // binary division
                case GateTypeInternal.Mod:       // binary modulo

                case GateTypeInternal.Rl:        // ald bit-block
                case GateTypeInternal.Rr:        // ald bit-block
                case GateTypeInternal.Rla:       // ald bit-block
                case GateTypeInternal.Rra:       // ald bit-block
                case GateTypeInternal.Shl:       // ald bit-block
                case GateTypeInternal.Shr:       // ald bit-block

                case GateTypeInternal.And:       // Binary And
                case GateTypeInternal.Or:        // Binary Or
                case GateTypeInternal.Xor:       // Binary Exclusive Or
                case GateTypeInternal.Max:       // Binary Maximum
                case GateTypeInternal.Sel:       // Binary Select
                    return ParseBinary(node);

                case GateTypeInternal.PBox:                   // Triggerbox for contact
                case GateTypeInternal.NBox:                   // Triggerbox for contact
                    return ParseTriggerBox(node);
                case GateTypeInternal.PContact:               // P-Contact
                case GateTypeInternal.NContact:               // N-Contact
                    return ParseTriggerContact(node);

                case GateTypeInternal.Sr:
                case GateTypeInternal.Rs:
                    return ParseFlipFlop(node);

                case GateTypeInternal.Jump:
                case GateTypeInternal.JumpNot:
                    return ParseJump(node);

                case GateTypeInternal.TabOpenbranch:
                case GateTypeInternal.MultiRungRoot:
                case GateTypeInternal.Joker:
                    return true;

                case GateTypeInternal.IlCoil:         // Intermediate line coil
                case GateTypeInternal.SvCoil: // save VKE
                case GateTypeInternal.TrCoil: // retrieve VKE
                    return ParseCoil(node);

                case GateTypeInternal.ScCoil:
                case GateTypeInternal.SpCoil:
                case GateTypeInternal.SeCoil:
                case GateTypeInternal.SdCoil:
                case GateTypeInternal.SsCoil:
                case GateTypeInternal.SfCoil:
                    return ParseSuperCoil(node);

                case GateTypeInternal.CuCoil:
                case GateTypeInternal.CdCoil:
                    return ParseCounterCoil(node);

                case GateTypeInternal.Nop:
                    return true;

                case GateTypeInternal.Return:
                    return ParseReturnCoil(node);

                case GateTypeInternal.FcCoil:
                    return ParseFcCoil(node);

                case GateTypeInternal.McrClose://Hornet 83258: DI for MCR are supported in IPE and Hornet DI processing, hence SAC is invalid value for MCR whether or not FB has MCR
                case GateTypeInternal.Mcra:
                case GateTypeInternal.Mcrd:
                case GateTypeInternal.OpenDB:
                case GateTypeInternal.OpenDI:
                    return ParseOpenDB(node);

                case GateTypeInternal.Save://Hornet 83258: DI for MCR are supported in IPE and Hornet DI processing, hence SAC is invalid value for MCR whether or not FB has MCR
                case GateTypeInternal.McrOpen:
                    return ParseSave(node);

                case GateTypeInternal.CallBox:
                    return ParseCallBox(node);

                case GateTypeInternal.PolymorphicCallBoxGate:
                case GateTypeInternal.PolymorphicNoENOCallBoxGate:
                    //Polymorphic Call Box IEC_TIMER or IEC_COUNTER does not create an entry in the awl text. This functionality is needed in DI classic. DocID = EWA2020022426477627                    
                    return node.LREFGate == null || !(node.LREFGate.InnerGate is IFLDCallBoxGate) || ParsePolymorphicCallBox(node); //If the PolymorphicCallBoxGate is not translated to a FC/SFC/FB/SFB, it should return true;                    

                default:
                    // Unknown gates with a gate reference are accepted silently. Only unknown
                    // gates without one fail the parse.
                    if (node.LREFGate != null)
                    {
                        return true;
                    }
                    return false;
            }
        }

        /// <summary>
        /// Gets the FLD status DI target which is stored for the part independent from the number of different debug "version" restrictions.
        /// To understand this, some doc on history is needed:
        ///
        /// This used to be necessary before version restrictions were introduces for debug info, because there was
        /// FLD/STL classic.
        /// In debug info version strorage, the STL classic element is still stored in some cases, but the FLD classic target is not!
        /// Historically we had one common FLD and one common STL target.The FLD target was linked to the STL target.
        /// In the restricted version, both targets are created per restricted version, but they are linked common on generation time.
        /// This method retrieves the right STL classic target (so it can be linked with the FLD classic target).
        /// </summary>
        /// <param name="UId">UId of the part, usually awlStatement.UId</param>
        /// <returns>the right STL classic target or null, if it can not be found</returns>
        private DebugInformationSTLClassicV12_0 GetElementDISTLClassicVersionIndependent(Int32 UId)
        {
            IDebugInformationCollectionKeyProvider element;

            // Classic STL elements are keyed by statement UId together with the element type. A
            // missing entry gives null.
            if (!m_DIElements.TryGetValue(new DIInfoPair(UId, typeof(DebugInformationSTLClassicV12_0)), out element))
            {
                element = null;
            }

            return element as DebugInformationSTLClassicV12_0;
        }

        private Szenario GetSzenario(IFLDNet net)
        {
            Szenario szen = Szenario.Undef;
            // Any target language set on the network means conversion. Otherwise this is a
            // compile.
            if (net == null)
            {
                szen = Szenario.Undef;
            }
            else if (net.ConvertToLanguage != ProgrammingLanguage.Undef)
            {
                szen = Szenario.LanguageConvert;
            }
            else
            {
                szen = Szenario.Compile;
            }
            return szen;
        }

        private static bool RemoveDebugInformationFromNode(DebugInformationNode node)
        {
            // Children are cleared before their parent. A reference keeps a fresh, empty FLD
            // element rather than null, so later writers can fill it in.
            for (DebugInformationNode son = node.First; son != null; son = son.Right)
            {
                RemoveDebugInformationFromNode(son);
            }
            node.ResetDebugInformationStorage();
            if ((node.TreeReference != null) && (node.TreeReference.DebugInformationFLDRef != null))
            {
                node.TreeReference.DebugInformationFLDRef.FldDIElementClassic = new DebugInformationFLD(node.TreeReference.DebugInformationFLDRef.UId);
            }
            return true;
        }

        /// <summary>
        /// check whether the coil-contents are all valid and set the DI        
        /// 
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="coil">Node is a coil.</param>
        private bool ParseCoil(DebugInformationNode coil)
        {
            if (coil.First != null)
            {
                if (!ParseNode(coil.First))
                {
                    return false;
                }
            }

            bool b1 = m_Szenario == Szenario.LanguageConvert;
            // In convert mode, a coil fed directly by an IEC timer/counter without EN gets no coil
            // DI. That box writes the DI for the coil itself.
            bool b2 = IsPolymorphicCallBoxWithoutEN(coil.First) && GetIecTimerOrIecCounterType(coil.First)!=GateTypeInternal.Undef;

            if (!(b1 && b2))
            {
                if (m_createDI)
                {
                    long sac = coil.AwlStatements.GetSAC(StatementsVectorType.Part);
                    if (sac >= 0)
                    {
                        // CheckUp, if SAC is valid.
                        CreateCoilDI(coil, sac);
                    }
                }

                if (m_writeDI)
                {
                    // writing debug informations to proxies
                    WriteDebugInformationToPartWireProxy(coil);
                }
            }
            return true;
        }

        /// <summary>
        /// Logical gate A / O / X
        /// 
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="logic">Node is a logic gate.</param>
        private bool ParseLogic(DebugInformationNode logic)
        {
            DebugInformationNode son;
            if (m_createDI)
            {
                long sac = logic.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac>=0)
                {
                    CreateLogicDI(logic, sac);
                }
                long SacNegation = logic.AwlStatements.GetSAC(StatementsVectorType.Negation);
                if (logic.Negated && (SacNegation >= 0))
                {
                    CreateNotDI(logic, SacNegation);
                }
            }

            for (son = logic.First; son != null; son = son.Right)
            {
                if (!ParseNode(son))
                {
                    return false;
                }
            }
            if (m_writeDI)
            {
                // writing debug informations to proxies
                WriteDebugInformationToPartWireProxy(logic);
            }
            return true;
        }

        /// <summary>
        /// Relay contact with input value. 
        /// 
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="contact">Node is a contact.</param>
        private bool ParseContact(DebugInformationNode contact)
        {
            DebugInformationNode son;

            if (contact == null)
            {
                return false;
            }
            for (son = contact.First; son != null; son = son.Right)
            {
                if (!ParseNode(son))
                {
                    return false;
                }
            }
            if (this.m_createDI)
            {
                long sac = contact.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    CreateBoolInputDI(contact, contact.Negated, sac);
                }
            }
            if (this.m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(contact);
            }
            return true;
        }

        /// <summary>
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="contact">Node is a contact.</param>
        private bool ParseFlag(DebugInformationNode contact)
        {
            if (contact == null)
            {
                return false;
            }
            for (DebugInformationNode son = contact.First; son != null; son = son.Right)
            {
                if (!ParseNode(son))
                {
                    return false;
                }
            }
            if (this.m_createDI)
            {
                long sac = contact.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    CreateFlagDI(contact, contact.Negated, sac);
                }
            }
            if (this.m_writeDI)
            {
                // writing debug informations to proxies
                WriteDebugInformationToPartWireProxy(contact);
            }
            return true;
        }

        /// <summary>
        /// this method call WriteDebugInformation on the FLD proxy, some conditions are checked first
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool WriteDebugInformationToPartWireProxy(DebugInformationNode node)
        {
            if (!m_writeDI)
            {
                return true;
            }

            if (m_ClassicGeneratorWriteDebugInformation != null)
            {
                return m_ClassicGeneratorWriteDebugInformation.WriteDebugInformationToPartWire(node);
            }
            // A missing writer reports failure, but only call boxes act on that result.
            return false; // failed to create the classic generator to write the debug info
        }


        /// <summary>
        /// TriggerBox
        /// 
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="triggerBox">Node is a triggerBox.</param>
        private bool ParseTriggerBox(DebugInformationNode triggerBox)
        {
            if (triggerBox == null)
            {
                return false;
            }

            // An unconnected input is not parsed. A failing input parse here does not stop the
            // box.
            if ((triggerBox.First != null) && (triggerBox.First.IsCodeRelevant()))
            {
                ParseNode(triggerBox.First);
            }
            if (m_createDI)
            {
                // Write the debug-information for the triggerbox
                long sac = triggerBox.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    CreateTriggerBoxDI(triggerBox, sac);
                }
                if (triggerBox.Negated)
                {
                    long SacNegation = triggerBox.AwlStatements.GetSAC(StatementsVectorType.Negation);
                    if (SacNegation >= 0)
                    {
                        CreateNotDI(triggerBox, SacNegation);
                    }
                }
            }
            if (m_writeDI)
            {
                // writing debug informations to proxies
                WriteDebugInformationToPartWireProxy(triggerBox);
            }
            return true;
        }

        /// <summary>
        /// Tabulator (Relay contact)
        /// 
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="tab">Node is a tab.</param>
        private bool ParseTab(DebugInformationNode tab)
        {
            if (tab == null)
            {
                return false;
            }
            // Tab sons are parsed even when one fails. The tab always reports success.
            for (DebugInformationNode son = tab.First; son != null; son = son.Right)
            {
                ParseNode(son);
            }
            if (m_createDI)
            {
                long sac = tab.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    // Checkup if SAC is valid.
                    CreatePartWatchTargetFromAddress(tab, sac, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.RLO | DebugInformationStatusTarget.STA, (tab.IsOrDependent()) ? (DebugInformationStatusFlag.ValidIfNoOR) : ((DebugInformationStatusFlag?)null));
                }
            }

            if (m_writeDI)
            {
                // writing debug informations to proxies
                WriteDebugInformationToPartWireProxy(tab);
            }
            return true;
        }

        /// <summary>
        /// BCD Timer
        /// 
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="timer">Node is a timer.</param>
        private bool ParseTimer(DebugInformationNode timer)
        {
            DebugInformationNode son = null;
            if (timer == null)
            {
                return false;
            }
            son = timer.First;
            //parse all inputs - only parse the webstatements if the input is connected
            for (int i = 0; i < 5 && son != null; i++, son = son.Right)
            {
                // Condition : 
                // - For "COND" the Debuginformation must always be checked
                // - For "L", "PQT" and "R" its only necessary to check the Debuginformation if this are connected,
                //   because the variable is used to initialize the Part.
                if ((i == 0 || i == 2) == true)
                {
                    if (son.IsCodeRelevant() == true)//Fix 82476
                    {
                        ParseNode(son);
                    }                    
                }
                if (i > 2)
                {
                    son.IsCodeRelevant();
                }
            }

            if (m_createDI)
            {
                CreateTimerCounterDI(timer);
                // Last son contains the number web. Debuginformation
                if (timer.First != null && timer.First.Right != null)
                {
                    // Numeric DI for a timer starts at the second son. The helper handles that
                    // son, skips one, then handles the next two.
                    son = timer.First.Right;
                    son = CreateTimerCounterNumericalsDI(son);
                }
            }

            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(timer);
            }
            return true;
        }

        /// <summary>
        /// BCD Counter
        /// 
        /// Write the debug-informationas long as necessary. A overflow in case of operands is not necessary
        /// to show.
        /// </summary>
        /// <param name="counter">Node is a counter.</param>
        private bool ParseCounter(DebugInformationNode counter)
        {
            DebugInformationNode son = null;
            if (counter == null)
            {
                return false;
            }
            son = counter.First;
            GateTypeInternal gateType = counter.GateType;
            //parse all inputs - only parse the webstatements if the input is connected                                
            for (int i = 0; i < 7; i++)
            {
                if (son == null)
                {
                    break;
                }
                // An up counter has no down input at index 1, and a down counter has no up input
                // at index 0, so those are skipped. Indices 2 and 4 are always checked.
                if ((GateTypeInternal.Cd != gateType && i == 0) ||
                  (GateTypeInternal.Cu != gateType && i == 1) ||
                  (i == 2 || i == 4))
                {
                    // check whether the input is wired, Fix 82476
                    if (son.IsCodeRelevant() == true) 
                    {
                        ParseNode(son);
                    }
                }
                // check whether the input is wired
                son.IsCodeRelevant();
                son = son.Right;
            }
            if (m_createDI)
            {
                CreateTimerCounterDI(counter);
                // Last son contains the number web. Debuginformation
                if (counter.First != null && counter.First.Right != null
                 && counter.First.Right.Right != null
                 && counter.First.Right.Right.Right != null)
                {
                    // Counter numeric DI starts at the fourth son.
                    son = counter.First.Right.Right.Right;
                    son = CreateTimerCounterNumericalsDI(son);
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(counter);
            }
            return true;
        }

        /// <summary>
        /// Create Timer and Counter debug information for numerical links
        /// </summary>
        /// <param name="son"></param>
        private DebugInformationNode CreateTimerCounterNumericalsDI(DebugInformationNode son)
        {
            if (son != null)
            {
                //parse numercials
                if (son.IsCodeRelevant() == true)
                {
                    long sac = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                    if (sac >= 0)
                    {
                        CreateNumericConnectionDIFromAddress(son, sac);
                    }
                }

                if (son.Right != null)
                {
                    // The son right after the first numeric son is logic, not numeric, so it is
                    // stepped over.
                    son = son.Right.Right;

                    if (son != null)
                    {
                        if (son.IsCodeRelevant() == true)
                        {
                            long sac = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                            if (sac >= 0)
                            {
                                CreateNumericConnectionDIFromAddress(son, sac);
                            }
                        }

                        son = son.Right;

                        if (son != null)
                        {
                            if (son.IsCodeRelevant() == true)
                            {
                                long sac = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                                if (sac >= 0)
                                {
                                    CreateNumericConnectionDIFromAddress(son, sac);
                                }
                            }
                        }
                    }
                }
            }
            return son;
        }

        /// <summary>
        /// Create Timer and Counter debug information for binary input and outputs
        /// </summary>
        /// <param name="counter">the counter or timer to check</param>
        private void CreateTimerCounterDI(DebugInformationNode counter)
        {
            long sac = counter.AwlStatements.GetSAC(StatementsVectorType.Part);
            long sac2 = counter.AwlStatements.GetSAC(StatementsVectorType.Operand);
            // A root timer or counter shows the status of the timer/counter operand. Inside a
            // network its STA is shown for the following logic.
            if (counter.IsRoot())
            {
                if (sac >= 0)
                {
                    CreatePartWatchTargetFromAddress(counter, sac, DebugInformationStatusTarget.OperandStatus);
                }
            }
            else
            {
                if (sac >= 0)
                {
                    CreatePartWatchTargetFromAddress(counter, sac, DebugInformationStatusTarget.STA);
                }
            }
            if (sac2 >= 0)
            {
                CreateOperandWatchTargetFromAddress(counter, sac2, DebugInformationStatusTarget.OperandValue);
            }
        }

        /// <summary>
        /// unary gate: math, convert...
        /// </summary>
        /// <param name="unary">unary node</param>
        private bool ParseUnary(DebugInformationNode unary)
        {
            if (unary == null)
            {
                return false;
            }

            // if connected, parse the web-statements
            if ((unary.First != null) && (unary.First.IsCodeRelevant()))
            {
                ParseNode(unary.First);
            }

            // write the debug information
            if (m_createDI)
            {
                DebugInformationNode son;
                bool overflowFlagDependsOnNegResult = false;
                bool knownCaseToChangeOverflowFlag = false;
                long sac = unary.AwlStatements.GetSAC(StatementsVectorType.Part); // for part-DIs
                if (sac >= 0)
                {
                    GateTypeInternal type = unary.GateType;

                    // These cases leave the overflow flag unchanged: integer INV, real NEG, ABS,
                    // MOVE and non-WORD CONVERT. The status is then BR, or RLO keyed by age when
                    // the input is unconnected (null, NOP or a contact without ident).
                    if (
                      ((type == GateTypeInternal.Inv) && (unary.DestType != TypeClass.Real)) ||    // unary "inv" is also used to invert an integer -> no DI for overflow flags
                      ((type == GateTypeInternal.Neg) && (unary.DestType == TypeClass.Real)) ||   // unary "neg" is also used to negate a float -> no DI for overflow flags
                      (type == GateTypeInternal.Abs) ||    // special case is absolute value
                      (type == GateTypeInternal.Move) ||   // special case is move
                      ((type == GateTypeInternal.Convert) && (unary.DestType != TypeClass.Word)))    // special case is convert

                    {
                        // check if NegResult dependency
                        son = unary.First;
                        // An empty or constant-true input means the result depends only on the
                        // negated result, so RLO is watched under the age key instead of status.
                        if ((son == null) || (son.GateType == GateTypeInternal.Nop) || ((son.GateType == GateTypeInternal.Contact) && (!son.HasIdent)))
                        {
                            overflowFlagDependsOnNegResult = true;
                        }
                        else
                        {
                            knownCaseToChangeOverflowFlag = true;
                        }
                    }

                    if (knownCaseToChangeOverflowFlag == true)
                    {
                        // c.f. FW065067
                        CreatePartWatchTargetFromAddress(unary, sac, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.BR, null);
                    }
                    else if (overflowFlagDependsOnNegResult == true)
                    {
                        CreatePartWatchTargetFromAddress(unary, sac, GetLookAtKeyArray(new[] { GetLookAtKeyAge() }), DebugInformationStatusTarget.RLO, null);
                    }
                    else
                    {
                        // By default a unary box shows the overflow flag, with NegResult so that a
                        // set overflow displays as a false result.
                        CreatePartWatchTargetFromAddress(unary, sac, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.OverflowFlag, DebugInformationStatusFlag.NegResult);
                    }
                }

                CreateJumpLookAtPointIfJumpTypeExists(unary, DebugInformationStatusTarget.STA, StatementsVectorType.Jump);
                CreateJumpLookAtPointIfJumpTypeExists(unary, DebugInformationStatusTarget.RLO, StatementsVectorType.Jump2);

                if (unary.Negated)
                {
                    long SacNegation = unary.AwlStatements.GetSAC(StatementsVectorType.Negation);
                    if (SacNegation >= 0) 
                    {
                        CreateNotDI(unary, SacNegation);
                    }
                }

                // debug infos for the numeric connections (if connected or not negated externally)

                son = unary.Last;
                if (son != null)
                {
                    // create debug info for last son, if applicable
                    if (son.IsCodeRelevant())
                    {
                        long sacLast = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                        if (sacLast >= 0)
                        {
                            CreateNumericConnectionDIFromAddress(son, sacLast);
                        }
                    }

                    // create debug info for first son, if applicable
                    son = son.Left;
                    if (son != null)
                    {
                        if (son.IsCodeRelevant())
                        {
                            long sacFirst = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                            if (sacFirst >= 0)
                            {
                                CreateNumericConnectionDIFromAddress(son, sacFirst);
                            }
                        }
                    }
                }
            }
            if (m_writeDI)
            {
                // writing debug informations to proxies
                WriteDebugInformationToPartWireProxy(unary);
            }
            return true;
        }

        /// <summary>
        /// Parse tree beginning at root. This function is only to be called for the root node
        /// 
        /// To lessen the risk that any function is missed for some commands,
        /// a return value is only set true in valid situation, false as default
        /// </summary>
        /// <param name="node">Root node</param>
        private bool ParseRoot(DebugInformationNode node)
        {
            // check incoming data
            if (node == null)
            {
                return false;
            }
            //
            if (!ReferenceEquals(node.DebugInformationTree.Root, node))
            {
                throw new ClassicGeneratorException("This method may only be called for the root node of the tree.");
            }
            //       
            if (m_Szenario == Szenario.Undef)
            {
                // The scenario must be known before parsing, since polymorphic call boxes branch
                // on it.
                throw new ClassicGeneratorException("The szenario has to be either compile or convert, but it is undef.");
            }
            // Write the debug-information for the network labels
            if (node.DebugInformationTree.DebugInformationNet.DebugInformationLabels.Count > 0)
            {
                if (m_ClassicGeneratorWriteDebugInformation != null)
                {
                    m_ClassicGeneratorWriteDebugInformation.WriteDebugInformationForNetworkLabel(node);
                }
            }
            return ParseNode(node);
        }

        /// <summary>
        /// Additional debug information for situation "and" (regardless whether polarity reversal) should be completed.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="andNodes">List egal "and" nodes of the tree, every time and-node enters in this list.</param>
        /// <param name="lang"></param>
        private bool CreateChildDIForLogicAnd(DebugInformationNode root, List<DebugInformationNode> andNodes, ProgrammingLanguage lang)
        {
            // Write the debug-informationsinformation if understandably only for ALD - for KOP/FUP the language is parameter 
            // so here "tweaked" - see  CR 7668, [i18796]/[2096]
            if ((andNodes.Count > 0) && (root != null) && (lang == ProgrammingLanguage.Ald))
            {
                for (int i = 0; i < andNodes.Count; ++i)
                {
                    andNodes[i].Visited = false;
                }
                for (int i = 0; i < andNodes.Count; ++i)
                {
                    DebugInformationNode node = andNodes[i];
                    if (node.Visited == false)
                    {
                        // Debuginformation for the tree and-elements should be created first, because within the LogicInformationToChild at first the DI of the real
                        // parent-node are deleted.
                        node.CopyLogicDebugInformationToChild(new DebugInformationFLD(0), m_ClassicGeneratorWriteDebugInformation);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Debug information for S7V5 target Coil.
        /// </summary>
        /// <param name="current">Node must be a Coil or Nop</param>
        /// <param name="sac"> the SAC of the generated node</param>
        private bool CreateCoilDI(DebugInformationNode current, long sac)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentOutOfRangeException("sac");
            }

            // A reset coil on a timer or counter operand shows the operand status, since these
            // operands have no plain bit to watch. Every other coil shows STA on both part and
            // operand.
            if (current.GateType == GateTypeInternal.RCoil)
            {
                TypeClass tc = current.TreeReference.Operand.Type.TypeClass;
                if ((tc == TypeClass.Timer) || (tc == TypeClass.Counter))
                {
                    CreatePartWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.OperandStatus);
                    CreateOperandWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.OperandStatus);
                }
                else
                {
                    CreatePartWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
                    CreateOperandWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
                }
            }
            else
            {
                CreatePartWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
                CreateOperandWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
            }
            return true;
        }

        /// <summary>
        /// Debug information for S7V5 target Contact.
        /// </summary>
        /// <param name="current">Node must be a contact</param>
        /// <param name="negated">true if the contact is negated</param>
        /// <param name="sac"> the SAC of the generated node</param>
        private bool CreateBoolInputDI(DebugInformationNode current, bool negated, long sac)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentOutOfRangeException("sac");
            }

            // OR-dependent contacts mark their RLO wire targets ValidIfNoOR, because the RLO at
            // this statement only matches the wire when no OR is active. Contacts that are not
            // OR-dependent show RLO without that flag.
            if (current.IsOrDependent())
            {
                //new rules due to FW065067, used in simple situation "_" instead of ">" - condition change
                CreateOperandWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);                       // has to be always set

                if (negated == true)
                {
                    CreatePartWatchTargetFromAddress(current, sac, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.STA, DebugInformationStatusFlag.NegResult);

                    // Under a simple OR/XOR the compiled code has no separate RLO step for this
                    // contact, so the wire shows STA instead, negated unless the contact has no
                    // part ID.
                    if ((current.IsSimpleOr() == false) && (current.IsSimpleXor() == false)) // SimpleOR/XOR) => no _ possible in compiled code
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.RLO, DebugInformationStatusFlag.ValidIfNoOR);              // this rule was added in FW065067
                    }
                    else if (current.IsContactWithoutPartID() == true)
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
                    }
                    else
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA, DebugInformationStatusFlag.NegResult); // [Negation = compiler optimization]
                    }
                }
                else
                {
                    CreatePartWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
                    // Contacts wired straight to the power line also fall back to STA on the wire,
                    // because no RLO is formed before them.
                    if ((current.IsSimpleOr() == false) && (current.IsContactConnectedToPowerLine() == false) && (current.IsSimpleXor() == false))    // SimpleOR => no _ possible in compiled code
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.RLO,
                                                            DebugInformationStatusFlag.ValidIfNoOR);  // rule added in FW065067
                    }
                    else
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
                    }
                }
            }

            else
            {
                CreateOperandWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);                          // has to be always set

                if (negated == true)
                {
                    CreatePartWatchTargetFromAddress(current, sac, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.STA, DebugInformationStatusFlag.NegResult);
                    if ((current.IsSimpleOr() == false) && (current.IsSimpleXor() == false)) // SimpleOR => no _ possible in compiled code
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.RLO);                                        // [Toggle RLO shown]
                    }
                    else if (current.IsContactWithoutPartID() == true)
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);                                        // [Toggle RLO shown]
                    }
                    else
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA, DebugInformationStatusFlag.NegResult);  // [Negation = compiler optimization]
                    }
                }
                else
                {
                    CreatePartWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
                    if ((current.IsSimpleOr() == false) && (current.IsSimpleXor() == false)) // SimpleOR => no _ possible in compiled code
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.RLO);                                                // Toggle RLO shown
                    }
                    else
                    {
                        CreateWireWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);                                                // Toggle RLO shown
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Debug information for S7V5 target flag.
        /// </summary>
        /// <param name="flag">Node must be a flag</param>
        /// <param name="negated">true if the contact is negated</param>
        /// <param name="sac"> the SAC of the generated node</param>
        private bool CreateFlagDI(DebugInformationNode flag, bool negated, long sac)
        {
            if (flag == null)
            {
                throw new ArgumentNullException("flag");
            }
            if (sac < 0)
            {
                throw new ArgumentOutOfRangeException("sac");
            }
            CreatePartWatchTargetFromAddress(flag, sac, DebugInformationStatusTarget.STA);

            if (negated == true)
            {
                CreateWireWatchTargetFromAddress(flag, sac, DebugInformationStatusTarget.STA, DebugInformationStatusFlag.NegResult);
            }
            else
            {
                CreateWireWatchTargetFromAddress(flag, sac, DebugInformationStatusTarget.STA);
            }

            // The ID is -1 because this temporary element is used only to build a look-at point
            // and is never stored.
            DebugInformationFLD node = new DebugInformationFLD(-1); //tree not available here, we don't store this key and thus it ID would always be -1 anyway!
            DebugInformationFLD.LookAtPoint lap = node.GetOrCreateLookAtPoint(node.GetLookAtKeyStatus()) as DebugInformationFLD.LookAtPoint;

            lap.ChildKey = DebugInformationFLD.GetChildKeyFlag();
            lap.SAC = sac;
            // This child look-at point watches RLO, while the part and wire targets above watch
            // STA.
            lap.StatusTarget = DebugInformationStatusTarget.RLO; //attention, value is NOT(!) part of express reference on V10 version for child DI
            lap.StatusFlags = DebugInformationStatusFlag.None;

            // Flags under a simple OR/XOR, or OR-dependent flags, cannot be shown on a ladder
            // wire, so the child is marked invalid for ladder display.
            if ((flag.IsSimpleOr() == true) || (flag.IsSimpleXor() == true) || (flag.IsOrDependent() == true))
            {
                lap.StatusFlags |= DebugInformationStatusFlag.DIInvalidForKop;
            }
            if (flag.WireDIValidForKop == false)
            {
                lap.StatusFlags |= DebugInformationStatusFlag.DIInvalidForKop;
            }

            DebugInformationStatus status = flag.DebugInformationTwo.GetOrCreateLookAtPointStatus();
            // Any existing child entry under the same key is replaced, so repeated parsing leaves
            // exactly one flag child.
            if (status.ChildDebugInformation.ContainsKey(lap.ChildKey))
            {
                status.ChildDebugInformation.Remove(lap.ChildKey);
            }
            status.ChildDebugInformation.Add(lap.ChildKey, lap);

            return true;
        }

        /// <summary>
        /// Debug information for S7V5 target Logic and, Logic or and Logic xor.
        /// </summary>
        /// <param name="current">Node must be an and, or or xor</param>
        /// <param name="sac"> the SAC of the generated node</param>
        private bool CreateLogicDI(DebugInformationNode current, long sac)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentOutOfRangeException("sac", "sac < 0");
            }

            bool simpleOr = false;
            //new rules due to FW065067, used in simple situation "_" instead of ">" - condition change
            if (current.Negated == true)
            {
                //the first tree elements are treated as negated - all but the last
                if ((current.GateType == GateTypeInternal.O) || (current.GateType == GateTypeInternal.X))
                {
                    // An O or X gate always has two inputs, so a missing last son is treated as
                    // the OR-dependent case.
                    if (current.Last == null) // O/X operations MUST have two inputs
                    {
                        simpleOr = true;
                    }
                    else
                    {
                        // For negated O/X only the last input decides OR dependency, because the
                        // leading inputs are already treated as negated.
                        simpleOr = current.Last.IsOrDependent();
                    }
                }
                else
                {
                    simpleOr = current.IsOrDependent();   //v80: new definition/rules
                }
            }
            else
            {
                simpleOr = current.IsOrDependent();              //new definition/rules
            }

            if (simpleOr == true)
            {
                CreatePartWatchTargetFromAddress(current, sac, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.RLO, DebugInformationStatusFlag.ValidIfNoOR);
            }
            else
            {
                CreatePartWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.RLO);
            }
            return true;
        }

        /// <summary>
        /// Debug information for S7V5 Negation.
        /// </summary>
        /// <param name="current">Node must be a Negation</param>
        /// <param name="sac"> the SAC of the generated node</param>
        private bool CreateNotDI(DebugInformationNode current, long sac)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentOutOfRangeException("sac", "sac < 0");
            }
            DebugInformationStatus status = current.DebugInformationTwo.GetOrCreateLookAtPoint(current.DebugInformationTwo.GetLookAtKeyStatus());
            status.SAC = sac;
            status.StatusTarget = DebugInformationStatusTarget.RLO;
            if (current.IsOrDependent())
            {
                status.StatusFlags |= DebugInformationStatusFlag.ValidIfNoOR;
            }
            return true;
        }

        /// <summary>
        /// Edge detecting TriggerBox DI generation.
        /// </summary>
        /// <param name="current">Node must be a TriggerBox</param>
        /// <param name="sac">the SAC of the generated node</param>
        private bool CreateTriggerBoxDI(DebugInformationNode current, long sac)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentOutOfRangeException("sac", "sac < 0");
            }
            CreatePartWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.RLO);
            CreateOperandWatchTargetFromAddress(current, sac, DebugInformationStatusTarget.STA);
            return true;
        }

        /// <summary>
        /// Number connections DI generation, shows the AKKU1 value of the given SAC.
        /// </summary>
        /// <param name="current">Node must be a numeric connection</param>
        /// <param name="sac"> the SAC to generated node</param>
        private bool CreateNumericConnectionDIFromAddress(DebugInformationNode current, long sac)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentOutOfRangeException("sac", "sac < 0");
            }

            DebugInformationReference debugInformationRef = current.GetFLDRef();

            if (debugInformationRef != null)
            {
                // for the numeric connection, the user wishes to see the AKKU1 rather than debuginformation
                // of the part to which the connection is attatched (cf. FW097432)
                DebugInformationStatus debugInformationStatus = debugInformationRef.GetOrCreateClassicFldDIVersionIndependent().GetOrCreateLookAtPoint(debugInformationRef.GetOrCreateClassicFldDIVersionIndependent().GetLookAtKeyStatus());
                debugInformationStatus.SAC = sac;
                debugInformationStatus.StatusTarget = DebugInformationStatusTarget.AKKU1;
            }

            return true;
        }


        /// <summary>
        /// Parse conditional coil
        /// </summary>
        /// <param name="node">current node</param>
        private bool ParseSuperCoil(DebugInformationNode node)
        {
            if (node == null)
            {
                return false;
            }
            // This assumes the super coil always has a first son. The second son is the logic
            // input; the first son is the numeric value, handled below as a numeric connection.
            DebugInformationNode son = node.First.Right;
            if (son != null)
            {
                if (son.IsCodeRelevant() == true)
                {
                    ParseNode(son);
                }
            }
            if (m_createDI)
            {
                long sac = node.AwlStatements.GetSAC(StatementsVectorType.Part);
                long sac2 = node.AwlStatements.GetSAC(StatementsVectorType.Part2);
                if (sac >= 0)
                {
                    // Checkup if SAC is valid.
                    CreatePartWatchTargetFromAddress(node, sac, DebugInformationStatusTarget.OperandStatus); //FW102196: change //FW099576: change from RLO to OperandStatus
                }
                if (sac2 >= 0)
                {
                    CreateWireWatchTargetFromAddress(node, sac2, DebugInformationStatusTarget.STA);
                }
                if (sac >= 0)
                {
                    CreateOperandWatchTargetFromAddress(node, sac, DebugInformationStatusTarget.OperandValue);
                }

                DebugInformationNode actualNode = node.First;
                if ((actualNode != null) && (actualNode.IsCodeRelevant() == true))
                {
                    long sac3 = actualNode.AwlStatements.GetSAC(StatementsVectorType.Part);
                    if (sac3 >= 0)
                    {
                        CreateNumericConnectionDIFromAddress(actualNode, sac3);
                    }
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(node);
            }
            return true;
        }

        /// <summary>
        /// Parse jump.
        /// </summary>
        /// <param name="jump">current node</param>
        private bool ParseJump(DebugInformationNode jump)
        {
            DebugInformationNode son;

            if (jump == null)
            {
                return false;
            }
            for (son = jump.First; son != null; son = son.Right)
            {
                if (son.IsCodeRelevant() == true)
                {
                    ParseNode(son);
                }
            }
            if (this.m_createDI)
            {
                // Write the debug-information for the jump language element.
                long sac = jump.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    if (jump.GateType == GateTypeInternal.JumpNot)
                    {
                        CreatePartWatchTargetFromAddress(jump, sac, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.RLO, DebugInformationStatusFlag.NegResult);
                    }
                    else
                    {
                        CreatePartWatchTargetFromAddress(jump, sac, DebugInformationStatusTarget.RLO);
                    }
                }

                // write DI to jump target
                long sac2 = jump.AwlStatements.GetSAC(StatementsVectorType.Jump);
                if (sac2 >= 0)
                {
                    DebugInformationStatus status = jump.DebugInformationOne.GetOrCreateLookAtPointJump() as DebugInformationFLD.LookAtPoint;
                    status.SAC = sac2;
                    status.StatusTarget = DebugInformationStatusTarget.RLO;
                    CreateSingleStepOverAndIntoBreakPointForPart(jump, sac2, DebugInformationFLD.BreakPointLocation.BeforeExecution);
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(jump);
            }

            return true;
        }


        /// <summary>
        /// Debug information for S7V5 target flipflop.
        /// </summary>
        /// <param name="flipFlop">current node</param>
        private bool ParseFlipFlop(DebugInformationNode flipFlop)
        {
            DebugInformationNode son;

            if (flipFlop == null)
            {
                return false;
            }
            for (son = flipFlop.First; son != null; son = son.Right)
            {
                if (son.IsCodeRelevant() == true)
                {
                    ParseNode(son);
                }
            }
            if (m_createDI)
            {
                long sac = flipFlop.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (flipFlop.IsRoot())
                {
                    if (sac >= 0 )
                    {
                        // A root flip-flop writing to a timer or counter shows the operand status.
                        // Otherwise it shows STA, the same as a coil.
                        TypeClass tc = flipFlop.TreeReference.Operand.Type.TypeClass;
                        if ((tc == TypeClass.Timer) || (tc == TypeClass.Counter))
                        {
                            CreatePartWatchTargetFromAddress(flipFlop, sac, DebugInformationStatusTarget.OperandStatus);
                            CreateOperandWatchTargetFromAddress(flipFlop, sac, DebugInformationStatusTarget.OperandStatus);
                        }
                        else
                        {
                            CreatePartWatchTargetFromAddress(flipFlop, sac, DebugInformationStatusTarget.STA);
                            CreateOperandWatchTargetFromAddress(flipFlop, sac, DebugInformationStatusTarget.STA);
                        }
                    }
                }
                else
                {
                    if (sac >= 0)
                    {
                        CreatePartWatchTargetFromAddress(flipFlop, sac, DebugInformationStatusTarget.STA);
                        CreateOperandWatchTargetFromAddress(flipFlop, sac, DebugInformationStatusTarget.STA);
                    }
                }

                long SacNegation = flipFlop.AwlStatements.GetSAC(StatementsVectorType.Negation);
                if (flipFlop.Negated)
                {
                    if(SacNegation >= 0)
                    {
                        CreateNotDI(flipFlop, SacNegation);
                    }                    
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(flipFlop);
            }

            return true;
        }

        /// <summary>
        /// Debug information for S7V5 target TriggerContact.
        /// </summary>
        /// <param name="triggerContact">current node</param>
        private bool ParseTriggerContact(DebugInformationNode triggerContact)
        {
            if (triggerContact == null)
            {
                return false;
            }
            if (this.m_createDI)
            {
                CreatePartWatchTargetFromAddress(triggerContact, triggerContact.AwlStatements.GetSAC(StatementsVectorType.Part), DebugInformationStatusTarget.STA);
                    CreateWireWatchTargetFromAddress(triggerContact, triggerContact.AwlStatements.GetSAC(StatementsVectorType.Operand), DebugInformationStatusTarget.RLO);
                    CreateOperandWatchTargetFromAddress(triggerContact, triggerContact.AwlStatements.GetSAC(StatementsVectorType.Part), DebugInformationStatusTarget.OperandStatus);
                    DebugInformationNode node = triggerContact.First;
                    long sac = node.AwlStatements.GetSAC(StatementsVectorType.Part);
                    CreatePartWatchTargetFromAddress(node, sac, DebugInformationStatusTarget.STA);
                    CreateWireWatchTargetFromAddress(node, sac, DebugInformationStatusTarget.STA);
                if (node.TreeReference != null)//28524: As first child under P or N Contact is not mandatory ( only P or N with no child also can be drawn)
                {
                    CreateOperandWatchTargetFromAddress(node, sac, DebugInformationStatusTarget.STA);
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(triggerContact);
            }

            return true;
        }

        /// <summary>
        /// Debug information for S7V5 target Binary.
        /// </summary>
        /// <param name="binary">current node</param>
        private bool ParseBinary(DebugInformationNode binary)
        {
            if (binary == null)
            {
                return false;
            }
            if ((binary.First != null) && (binary.First.IsCodeRelevant()))
            {
                ParseNode(binary.First);
            }
            if (this.m_createDI)
            {
                // Non-root binary boxes feed a following gate, so their RLO is shown. Roots end
                // the network and show the box outcome instead.
                if (!binary.IsRoot())
                {
                    // Write the debug-information for the binary language element.
                    CreatePartWatchTargetFromAddress(binary, binary.AwlStatements.GetSAC(StatementsVectorType.Part), DebugInformationStatusTarget.RLO);
                }
                else
                {
                    GateTypeInternal gtype = binary.GateType;
                    if ((gtype == GateTypeInternal.Add) ||
                      (gtype == GateTypeInternal.Sub) ||
                      (gtype == GateTypeInternal.Mul) ||
                      (gtype == GateTypeInternal.Div) ||
                      (gtype == GateTypeInternal.Mod))
                    {
                        // Root arithmetic boxes report through the overflow flag, negated. Other
                        // root binary boxes report BR under the age key.
                        CreatePartWatchTargetFromAddress(binary, binary.AwlStatements.GetSAC(StatementsVectorType.Part), GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), DebugInformationStatusTarget.OverflowFlag, DebugInformationStatusFlag.NegResult);
                    }
                    else
                    {
                        CreatePartWatchTargetFromAddress(binary, binary.AwlStatements.GetSAC(StatementsVectorType.Part), GetLookAtKeyArray(new[] { GetLookAtKeyAge() }), DebugInformationStatusTarget.BR, null);
                    }
                }

                if (binary.Negated)
                {
                    long SacNegation = binary.AwlStatements.GetSAC(StatementsVectorType.Negation);
                    if (SacNegation >= 0 )
                    {
                        CreateNotDI(binary, SacNegation);
                    }                    
                }

                // The last three sons, walked right to left, are the numeric connections:
                // typically the output and two inputs. Each one shows accumulator 1 at its own
                // statement.
                DebugInformationNode son = binary.Last;
                if (son != null)
                {
                    if (son.IsCodeRelevant() == true)
                    {
                        long sac = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                        if (sac >= 0)
                        {
                            CreateNumericConnectionDIFromAddress(son, sac);
                        }
                    }
                    son = son.Left;
                    if (son != null)
                    {
                        if (son.IsCodeRelevant())
                        {
                            long sac = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                            if (sac >= 0)
                            {
                                CreateNumericConnectionDIFromAddress(son, sac);
                            }
                        }
                        son = son.Left;
                        if (son != null)
                        {
                            if (son.IsCodeRelevant() == true)
                            {
                                long sac = son.AwlStatements.GetSAC(StatementsVectorType.Part);
                                if (sac >= 0)
                                {
                                    CreateNumericConnectionDIFromAddress(son, sac);
                                }
                            }
                        }
                    }
                }


                CreateJumpLookAtPointIfJumpTypeExists(binary);
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(binary);
            }
            return true;
        }

        /// <summary>
        /// Debug information for S7V5 target compare.
        /// </summary>
        /// <param name="compare">current node</param>        
        private bool ParseCompare(DebugInformationNode compare)
        {
            if (compare == null)
            {
                return false;
            }

            if (m_createDI)
            {
                // Write the debug-information for the compare/Contact language element.
                long sac = compare.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    CreatePartWatchTargetFromAddress(compare, sac, DebugInformationStatusTarget.RLO);

                    // Compare wires are always marked invalid for ladder display, because only one
                    // internal wire of a compare is connected to power. Negation is added on top
                    // of that.
                    DebugInformationStatusFlag flags = DebugInformationStatusFlag.DIInvalidForKop; //DIInvalidForKop: For a given contact or compare only one of the internal wire is connected to power , this flags says that the debug information will not shown in KOP editor.
                    if (compare.Negated)
                    {
                        flags |= DebugInformationStatusFlag.NegResult;
                    }
                    CreateWireWatchTargetFromAddress(compare, sac, DebugInformationStatusTarget.RLO, flags);
                }

                if ((compare.First != null) && (compare.First.IsCodeRelevant()))
                {
                    long sac2 = compare.First.AwlStatements.GetSAC(StatementsVectorType.Part);
                    if (sac2 >= 0)
                    {
                        // Checkup if SAC is valid.
                        CreateNumericConnectionDIFromAddress(compare.First, sac2);
                    }
                }

                if ((compare.Last != null) && (compare.Last.IsCodeRelevant()))
                {

                    long sac2 = compare.Last.AwlStatements.GetSAC(StatementsVectorType.Part);
                    if (sac2 >= 0)
                    {
                        // Checkup if SAC is valid.
                        CreateNumericConnectionDIFromAddress(compare.Last, sac2);
                    }
                }

            }
            if (m_writeDI)
            {
                // writing debug informations to proxies
                WriteDebugInformationToPartWireProxy(compare);
            }
            return true;
        }


        /// <summary>
        /// Debug information for S7V5 target TabOperand.
        /// </summary>
        /// <param name="tabOperand">current node</param>                
        private bool ParseTabOperand(DebugInformationNode tabOperand)
        {
            if (tabOperand == null)
            {
                return false;
            }
            if (tabOperand.Negated)
            {
                //DI for the Operand
                if (this.m_createDI)
                {
                    long sac = tabOperand.AwlStatements.GetSAC(StatementsVectorType.Negation);
                    if (sac >= 0)
                    {
                        CreateNotDI(tabOperand, sac);
                    }
                }
                if (m_writeDI)
                {
                    // writing debug informations to proxies
                    WriteDebugInformationToPartWireProxy(tabOperand);
                }
            }
            return true;
        }

        /// <summary>
        /// Create debug info for logic part
        /// 
        /// Create a single watch target from address of the specified <see cref="StatementsVectorType.Part"/> with fixed
        /// key of type: <see cref="DebugInformationFLD.LookAtKeyEnum.Status"/> and the given status target.
        /// </summary>
        /// <param name="current">node for which to create debug informations</param>
        /// <param name="address">address to use</param>
        /// <param name="watchTarget">value to show</param>
        /// <returns>returned with result</returns>
        private bool CreatePartWatchTargetFromAddress(DebugInformationNode current, long address, DebugInformationStatusTarget watchTarget)
        {
            return CreatePartWatchTargetFromAddress(current, address, GetLookAtKeyArray(new[] { GetLookAtKeyStatus() }), watchTarget, DebugInformationStatusFlag.None);
        }

        /// <summary>
        /// Create debug info for logic part
        /// 
        /// Create a single watch target from address of the specified <see cref="StatementsVectorType.Part"/> with the
        /// given key and status target.
        /// </summary>
        /// <param name="current">node for which to create debug informations</param>
        /// <param name="address">address to use</param>
        /// <param name="lookAtKeys">keys to use</param>
        /// <param name="watchTarget">value to show</param>
        /// <param name="flag">possibly additional flags</param>
        /// <returns>returned with result</returns>
        private bool CreatePartWatchTargetFromAddress(DebugInformationNode current, long address, DebugInformationFLD.LookAtKeyBase[] lookAtKeys, DebugInformationStatusTarget watchTarget, DebugInformationStatusFlag? flag)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            DebugInformationStatus status = current.DebugInformationOne.GetOrCreateLookAtPoint(lookAtKeys);
            status.SAC = address;
            status.StatusTarget = watchTarget;
            // A null flag keeps any flags already on the look-at point. A value overwrites them.
            if (flag != null) status.StatusFlags = (DebugInformationStatusFlag)flag;

            // A reference ID is attached only for operand watches, and only when the identifier
            // has a positive reference ID.
            if (((watchTarget & DebugInformationStatusTarget.OperandStatus) == DebugInformationStatusTarget.OperandStatus) || ((watchTarget & DebugInformationStatusTarget.OperandValue) == DebugInformationStatusTarget.OperandValue) )
            {
                if ((current.HasIdent) && (current.TreeReference.Ident.RefId > 0))
                {
                    status.RefId = current.TreeReference.Ident.RefId;
                }
            }
            return true;
        }


        /// <summary>
        /// A helper method to inline a parameter of DebugInformationFLD.LookAtKeyBase[] type
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        private static DebugInformationFLD.LookAtKeyBase[] GetLookAtKeyArray(params DebugInformationFLD.LookAtKeyBase[] keys)
        {
          return keys;
        }

        /// <summary>
        /// A helper method to simplify code by having a function declaration
        /// </summary>
        /// <returns></returns>
        private static DebugInformationFLD.LookAtKeyBase GetLookAtKeyStatus()
        {
            return DebugInformationFLD.GetLookAtKey(DebugInformationFLD.LookAtKeyEnum.Status) as DebugInformationFLD.LookAtKeyBase;
        }

        /// <summary>
        /// A helper method to simplify code by having a function declaration
        /// </summary>
        /// <returns></returns>
        private static DebugInformationFLD.LookAtKeyBase GetLookAtKeyAge()
        {
            return (DebugInformationFLD.GetLookAtKey(DebugInformationFLD.LookAtKeyEnum.Age) as DebugInformationFLD.LookAtKeyBase);
        }

        /// <summary>
        /// Create a wire watch target for debug informations.
        /// </summary>
        /// <param name="current">node for which to create debug informations</param>
        /// <param name="sac">address to use</param>
        /// <param name="watchTarget">value to show</param>
        /// <returns>returned with result</returns>
        private bool CreateWireWatchTargetFromAddress(DebugInformationNode current, long sac, DebugInformationStatusTarget watchTarget)
        {
            return CreateWireWatchTargetFromAddress(current, sac, watchTarget, DebugInformationStatusFlag.None);
        }

        /// <summary>
        /// Create a wire watch target for debug informations.
        /// </summary>
        /// <param name="current">node for which to create debug informations</param>
        /// <param name="sac">address to use</param>
        /// <param name="watchTarget">value to show</param>
        /// <param name="flag">possibly adtional flags</param>
        /// <returns>returned with result</returns>
        private bool CreateWireWatchTargetFromAddress(DebugInformationNode current, long sac, DebugInformationStatusTarget watchTarget, DebugInformationStatusFlag flag)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            // The wire look-at point is stored in the second DI element, keyed by the first
            // element's status key.
            DebugInformationStatus status = current.DebugInformationTwo.GetOrCreateLookAtPoint(current.DebugInformationOne.GetLookAtKeyStatus());
            status.SAC = sac;
            status.StatusTarget = watchTarget;
            status.StatusFlags = flag;
            bool? wireDIValidForKop = current.WireDIValidForKop;
            // Only an explicit false marks the wire invalid for ladder display. Null, meaning
            // unknown, leaves it valid.
            if (wireDIValidForKop == false)
            {
                status.StatusFlags |= DebugInformationStatusFlag.DIInvalidForKop;
            }
            return true;
        }

        /// <summary>
        /// Create an operand watch target for debug informations.
        /// </summary>
        /// <param name="current">node for which to create debug informations</param>
        /// <param name="sac">address to use</param>
        /// <param name="watchTarget">value to show</param>
        /// <returns>returned with result</returns>
        private bool CreateOperandWatchTargetFromAddress(DebugInformationNode current, long sac, DebugInformationStatusTarget watchTarget)
        {
            return CreateOperandWatchTargetFromAddress(current, sac, watchTarget, DebugInformationStatusFlag.None);
        }

        /// <summary>
        /// Create an operand watch target for debug informations.
        /// </summary>
        /// <param name="current">node for which to create debug informations</param>
        /// <param name="sac">address to use</param>
        /// <param name="watchTarget">value to show</param>
        /// <param name="flag">possibly additional flags</param>
        /// <returns>returned with result</returns>
        private bool CreateOperandWatchTargetFromAddress(DebugInformationNode current, long sac, DebugInformationStatusTarget watchTarget, DebugInformationStatusFlag flag)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            DebugInformationReference reference = current.GetFLDRef();
            if (reference != null)
            {
                DebugInformationStatus status = reference.GetOrCreateClassicFldDIVersionIndependent().GetOrCreateLookAtPoint(reference.GetOrCreateClassicFldDIVersionIndependent().GetLookAtKeyStatus());

                status.SAC = sac;
                status.StatusTarget = watchTarget;
                status.StatusFlags = flag;
                if (((watchTarget & DebugInformationStatusTarget.OperandStatus) == DebugInformationStatusTarget.OperandStatus) || ((watchTarget & DebugInformationStatusTarget.OperandValue) == DebugInformationStatusTarget.OperandValue) )
                {
                    if ((current.HasIdent) && (current.TreeReference.Ident.RefId > 0))
                    {
                        status.RefId = reference.Ident.RefId;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// create LookAt for SingleStepOver and SingleStepInto part breakpoints of DebugInformationForLogicEvaluation
        /// </summary>
        /// <param name="current"></param>
        /// <param name="sac"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        private bool CreateSingleStepOverAndIntoBreakPointForPart(DebugInformationNode current, long sac, DebugInformationFLD.BreakPointLocation location)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentException("sac has to be zero or bigger", "sac");
            }
            if (location == DebugInformationFLD.BreakPointLocation.Undef)
            {
                throw new ArgumentException("location can not be undef", "location");
            }
            // One look-at point serves both step-into and step-over breakpoints.
            DebugInformationStatus status = current.DebugInformationOne.GetOrCreateLookAtPoint(new DebugInformationFLD.LookAtKeyBase[] { current.DebugInformationOne.GetLookAtKeySingleStepIntoBreakPoint(), current.DebugInformationOne.GetLookAtKeySingleStepOverBreakPoint() }) as DebugInformationFLD.LookAtPoint;
            status.SAC = sac;
            status.BreakPointLocation = location;
            return true;
        }

        /// <summary>
        /// create LookAt for SingleStepInto part breakpoints of DebugInformationForLogicEvaluation
        /// </summary>
        /// <param name="current"></param>
        /// <param name="sac"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        private bool CreateSingleStepIntoBreakPointForPart(DebugInformationNode current, long sac, DebugInformationFLD.BreakPointLocation location)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (sac < 0)
            {
                throw new ArgumentException("sac has to be zero or bigger", "sac");
            }
            if (location == DebugInformationFLD.BreakPointLocation.Undef)
            {
                throw new ArgumentException("location can not be undef", "location");
            }
            DebugInformationStatus status = current.DebugInformationOne.GetOrCreateLookAtPointSingleStepIntoBreakPoint() as DebugInformationFLD.LookAtPoint;
            status.SAC = sac;
            status.BreakPointLocation = location;
            return true;
        }

        #endregion

        #region Variables and constants

        /// <summary>
        /// nodes of type "and" should retrieve additional debug information, that is handled in this phase
        /// </summary>
        private List<DebugInformationNode> m_andNodes = new List<DebugInformationNode>(16);

        /// <summary>
        /// overall wether to create debug information
        /// </summary>
        private bool m_createDI = true;

        /// <summary>
        /// overall wether to write debug information
        /// </summary>
        private bool m_writeDI = true;


        private ClassicGeneratorWriteDebugInformationV12_0 m_ClassicGeneratorWriteDebugInformation;

        /// <summary>
        /// szenario for use: compile or convert
        /// </summary>
        private Szenario m_Szenario = Szenario.Undef;

        /// <summary>
        /// The block identifier cache of FLD blocks
        /// </summary>
        private IDebugBlockIdentCache m_DebugBlockIdentCache;

        /// <summary>
        /// Variables of classic STL generator framework to access FLD debug information
        /// </summary>
        private IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> m_DIElements;

        #endregion
        #region Szenario type

        /// <summary>
        /// Controls whether the generator creates debug information for compile,
        /// convert or both targets.
        /// </summary>
        private enum Szenario
        {
            /// <summary>
            /// undef State. Fail
            /// </summary>
            Undef,

            /// <summary>
            /// create debug informaion only for compile target
            /// </summary>
            Compile,

            /// <summary>
            /// create debug informaion only for conversion target
            /// </summary>
            LanguageConvert
        }

        /// <summary>
        /// Reference to the B&amp;D common identifier information.
        /// </summary>
        private readonly IIdentInfo m_IdentInfo;

        #endregion

        #region Parse Timer and Counter Elements

        /// <summary>
        /// Parses an open DB, MCR or similar node.
        /// </summary>
        /// <param name="node">current node</param>
        private bool ParseOpenDB(DebugInformationNode node)
        {
            if (node == null)
            {
                return false;
            }

            DebugInformationNode son = node.First;
            if (son != null)
            {
                // With two sons, the first one is EN/ENO, so the logic input is the second son.
                if (node.CountSons() == 2) // EN/ENO handling
                {
                    son = son.Right;
                }
                if (son.IsCodeRelevant())
                {
                    ParseNode(son);
                }
            }
            if (m_createDI)
            {
                long sac = node.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    CreatePartWatchTargetFromAddress(node, sac, GetLookAtKeyArray(new[] { GetLookAtKeyAge() }), DebugInformationStatusTarget.RLO, DebugInformationStatusFlag.None);
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(node);
            }
            return true;
        }

        /// <summary>
        /// Parses a save or MCR open node.
        /// </summary>
        /// <param name="node">current node</param>
        private bool ParseSave(DebugInformationNode node)
        {
            if (node == null)
            {
                return false;
            }

            DebugInformationNode son = node.First;
            // Same EN/ENO rule: with two sons, the logic input is the second. If no first son
            // exists and the count is 2, son.Right throws.
            if (node.CountSons() == 2) // EN/ENO handling
            {
                son = son.Right;
            }
            if (son != null && son.IsCodeRelevant())
            {
                ParseNode(son);
            }
            if (m_createDI)
            {
                long sac = node.AwlStatements.GetSAC(StatementsVectorType.Part);
                if (sac >= 0)
                {
                    CreatePartWatchTargetFromAddress(node, sac, DebugInformationStatusTarget.RLO);
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(node);
            }
            return true;
        }

        /// <summary>
        /// Checks whether the node is a polymorphic call box whose EN connection is disabled.
        /// </summary>
        /// <param name="node">The FLD node</param>
        /// <returns></returns>
        private bool IsPolymorphicCallBoxWithoutEN(DebugInformationNode node)
        {
            if (node == null)
            {
                return false;
            }
            if (node.PartAttributes.EN.HasValue)
            {
                if (!node.PartAttributes.EN.Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the Polymorphic IEC Timer or IEC Counter Box
        /// </summary>
        /// <param name="node">The FLD node</param>
        /// <returns></returns>
        private bool ParsePolymorphicCallBox(DebugInformationNode node)
        {
            var result = false;
            if (node.First != null)
            {
                if (node.First.IsCodeRelevant())
                {
                    result = ParseNode(node.First);
                }
                else
                {
                    result = true;
                }
            }
            // We need to do this, because the EN connection may be unconnected.
            if (result && !CreateCallDI(node, false)) result = false;

            if (result)
            {
                // create DI for CallParams
                if (IsPolymorphicCallBoxWithoutEN(node)) // ENO does not exist
                {
                    //In Compile: new numbering for formaler parameters (remove EN and retain IN, PT; result: IEC_TIMER (1:=IN,2:=PT)
                    //In Convert: new numbering for formal parameters by calling CreatecallParameterDI method.
                    // Parameter IN, PT (result: IEC_TIMER (1:=IN,2:=PT)
                    switch (m_Szenario)
                    {
                        case Szenario.Compile:
                            if ((node != null) && (node.First != null) && (node.First.Right != null))
                            {
                                var callParameterNode = node.First.Right;
                                CreateCallParameterDI(node, callParameterNode, 0);
                            }
                            break;
                        case Szenario.LanguageConvert:
                            if ((node != null) && (node.First != null))
                            {
                                var callParameterNode = node.First;
                                var childParameters = new List<DebugInformationNode>();

                                while (callParameterNode != null)
                                {
                                    childParameters.Add(callParameterNode);
                                    callParameterNode = callParameterNode.Right;
                                }
                                if (node.Parent != null)
                                {
                                    var number = node.GetOutPinID().PinNumber;

                                    // in hornet the count is 1 based, intern however 0 based
                                    int index = number.Value - 1;

                                    // This throws if the pin index lies outside the gathered
                                    // children, or if the pin number has no value.
                                    childParameters.RemoveAt(index);
                                    childParameters.Insert(index, node.Parent);
                                }

                                CreateCallParameterDI(node, childParameters, 0);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    if ((node != null) && (node.First != null) && (node.First.Right != null))
                    {
                        var callParameterNode = node.First.Right;
                        CreateCallParameterDI(node, callParameterNode);
                    }
                }
            }
            // Write available DIs to tree and treenet for hornet
            if (IsPolymorphicCallBoxWithoutEN(node))
            {
                // ENO does not exist
                var type = GetIecTimerOrIecCounterType(node);
                switch (type)
                {
                    // Task: 65959-09. Timer and Counter
                    case GateTypeInternal.CTU:  // IEC counter with upcounting only
                    case GateTypeInternal.CTD:  // IEC counter with downcounting only
                    case GateTypeInternal.CTUD:  // IEC counter with upcounting and downcounting
                    case GateTypeInternal.TP:
                    case GateTypeInternal.TON:
                    case GateTypeInternal.TOF:
                        // For timer and the counter we need to do some special handling.                        
                        return result && CreateAndWriteCallDIForPolymorphicCallBoxWithoutEnEno(node, type);
                    default:
                        return result;
                }
            }
            else
            {
                if (result && !WriteCallDI(node)) result = false;
            }
            return result;
        }

        /// <summary>
        /// Retrieve the TIMER or COUNTER type for a TIA call box type IEC_TIMER or IEC_COUNTER.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private GateTypeInternal GetIecTimerOrIecCounterType(DebugInformationNode node)
        {
            var result = GateTypeInternal.Undef;
            if (node != null && node.PartAttributes != null)
            {
                if (node.PartAttributes.BlockIF == null)
                {
                    var part = node.Part as IFLDInstructionPart;
                    if (part != null)
                    {
                        // Creating the block interface ident fills BlockIF, so the lookup below
                        // can proceed.
                        part.CreateBlockInterfaceIdent();
                    }
                }
                if (node.PartAttributes.BlockIF != null)
                {
                    var blockIfInfo = node.PartAttributes.BlockIF;
                    result = GetIecTimerOrIecCounterType(m_IdentInfo.GetCalleeType(blockIfInfo), (int)m_IdentInfo.GetCalleeNumber(blockIfInfo));
                }
            }
            return result;
        }

        /// <summary>
        /// Retrieve the TIMER or COUNTER type for a TIA call box type IEC_TIMER or IEC_COUNTER.
        /// </summary>
        /// <param name="calleeType"></param>
        /// <param name="calleeNumber"></param>
        /// <returns></returns>
        private static GateTypeInternal GetIecTimerOrIecCounterType(TypeClass calleeType, Int32 calleeNumber)
        {
            var result = GateTypeInternal.Undef;

            if (calleeType == TypeClass.TimerIec || calleeType == TypeClass.CounterIec)
            {
                // Maps the callee number of an IEC timer/counter type to its gate. Numbers outside
                // the mapped set give Undef.
                switch (calleeNumber)
                {
                    case 0:
                        result = GateTypeInternal.CTU;
                        break;
                    case 1:
                        result = GateTypeInternal.CTD;
                        break;
                    case 2:
                        result = GateTypeInternal.CTUD;
                        break;
                    case 3:
                        result = GateTypeInternal.TP;
                        break;
                    case 4:
                        result = GateTypeInternal.TON;
                        break;
                    case 5:
                        result = GateTypeInternal.TOF;
                        break;
                    default:
                        break;
                }
            }
            // This type class uses its own number range for the same six gates.
            if (calleeType == TypeClass.Test4Data)
            {
                switch (calleeNumber)
                {
                    case 181:
                        result = GateTypeInternal.CTU;
                        break;
                    case 182:
                        result = GateTypeInternal.CTD;
                        break;
                    case 183:
                        result = GateTypeInternal.CTUD;
                        break;
                    case 184:
                        result = GateTypeInternal.TP;
                        break;
                    case 185:
                        result = GateTypeInternal.TON;
                        break;
                    case 186:
                        result = GateTypeInternal.TOF;
                        break;
                    default:
                        break;
                }
            }

            return result;
        }


        /// <summary>
        /// Create and write call DI for IEC timer and IEC counter instructions in the special call box format that IPE requires to see for callbox DI.
        /// </summary>
        /// <param name="node">call box node of either IEC_TIMER or IEC_COUNTER</param>
        /// <param name="timerOrCounterType">type of the generic timer or counter</param>
        /// <returns></returns>
        private bool CreateAndWriteCallDIForPolymorphicCallBoxWithoutEnEno(DebugInformationNode node, GateTypeInternal timerOrCounterType)
        {
            var result = true;

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // this method is called from ParsePolymorphicCallBox, with a check for ENO==false.
            // m_Szenario holds the context of this run, whether compiling or converting.
            // In each of these cases, the node structure is different:
            // for m_Szenario=Convert the call box is the son of a coil,
            // for m_Szenario=Compile the call box may be the son of a tab.
            // This difference is accounted for in the following code:
            switch (m_Szenario)
            {
                case Szenario.Compile:
                    // In compile mode an IEC timer/counter without EN/ENO is split into several
                    // code parts joined by a tab, so any parent other than a tab is rejected.
                    if (node.Parent != null && node.Parent.GateType != GateTypeInternal.Tab)
                    {
                        // If there is a parent, it must be a tab, because a generic IEC_COUNTER is separated into different parts
                        // when it is translated and it has multiple lines of code and the tab symbol is there to bind these parts
                        // into one result for the calling code.
                        throw new ClassicGeneratorException("IEC* without EN/ENO can not have a parent that's not a TAB. But the parent was of type: " + node.Parent.GateType.ToString());
                    }
                    break;
                case Szenario.LanguageConvert:
                    // In convert mode, a non-coil parent that itself has a parent means the box is
                    // folded into a connection box. No call DI is written for it, and the method
                    // reports success.
                    if (node.Parent != null && node.Parent.GateType != GateTypeInternal.Coil && node.Parent.Parent != null)
                    {
                        // If there is a parent and if the parent is not a FBD coil, the call box must be folded to a connection warning box
                        return true;
                    }
                    break;
                default:
                    break;
            }

            // get outpin id of call instruction output
            var outPinID = node.GetOutPinID();

            // get other results from tab: actualNode holds the node belonging to the output connector that is driven. statementsDIofRightVerticalWire contains the data to look up
            // the actual value, which is needed for the call box DI later
            DebugInformationNode actualNode = null;
            DebugInformationFLD statementsDIofRightVerticalWire = null;
            switch (m_Szenario)
            {
                case Szenario.Compile:
                    // In compile mode the driven output node sits one son past the pin number. For
                    // output pin 1 this is son 2.
                    actualNode = node.GetSon(outPinID.PinNumber.Value + 1);
                    statementsDIofRightVerticalWire = node.AwlStatements.GetFldStatusDI(StatementsVectorType.Part2);
                    break;
                case Szenario.LanguageConvert:
                    if (node.Parent != null)
                    {
                        actualNode = node.Parent;
                        statementsDIofRightVerticalWire = node.AwlStatements.GetFldStatusDI(StatementsVectorType.Part2);
                    }
                    else
                    {
                        // Without a parent in convert mode, the driven node is the son at the pin
                        // number itself, with no offset.
                        actualNode = node.GetSon(outPinID.PinNumber.Value);
                        statementsDIofRightVerticalWire = node.AwlStatements.GetFldStatusDI(StatementsVectorType.Part);
                    }
                    break;
                default:
                    break;
            }

            // process DI
            if (statementsDIofRightVerticalWire != null)
            {
                // case when IEC_XX timer/counter is connected
                foreach (var otherPart in node.FldParts.PartList)
                {
                    otherPart.FldDIElementClassic = new DebugInformationFLD(otherPart.UId);
                    statementsDIofRightVerticalWire.CopyDIInfoTo(otherPart.FldDIElementClassic, true);
                }
                // handle output reference
                if (actualNode != null && actualNode.TreeReference != null && actualNode.TreeReference.Operand != null)
                {
                    var actualReference = actualNode.TreeReference.DebugInformationFLDRef;
                    var onlyReferenceDI = actualReference.FldDIElementClassic;

                    foreach (var otherPart in actualNode.FldParts.Parts)
                    {
                        if (otherPart != actualReference)
                        {
                            if (otherPart is DebugInformationPart)
                            {
                                var otherPartDIPart = otherPart as DebugInformationPart;
                                otherPartDIPart.FldDIElementClassic = new DebugInformationFLD(otherPartDIPart.UId);
                                onlyReferenceDI.CopyDIInfoTo(otherPartDIPart.FldDIElementClassic, false);
                            }
                            else if (otherPart is DebugInformationWire)
                            {
                                var otherPartDIWire = otherPart as DebugInformationWire;
                                otherPartDIWire.FldDIElementClassic = new DebugInformationFLD(otherPartDIWire.UId);
                                onlyReferenceDI.CopyDIInfoTo(otherPartDIWire.FldDIElementClassic, false);
                            }
                            else if (otherPart is DebugInformationReference)
                            {
                                var otherPartDIReference = otherPart as DebugInformationReference;
                                otherPartDIReference.FldDIElementClassic = new DebugInformationFLD(otherPartDIReference.UId);
                                onlyReferenceDI.CopyDIInfoTo(otherPartDIReference.FldDIElementClassic, false);
                            }
                            else
                            {
                                // Only part, wire and reference objects are expected in a part
                                // list. Anything else stops generation.
                                throw new System.NotImplementedException("unknown object type");
                            }
                        }
                    }
                    var wire = node.FldParts.WireSelector(FldPartsVectorType.PartWire);
                    if (wire != null)
                    {
                        wire.FldDIElementClassic = new DebugInformationFLD(wire.UId);
                        onlyReferenceDI.CopyDIInfoTo(wire.FldDIElementClassic, false);
                    }
                }
            }
            else
            {
                // case when no IEC_XX timer/counter is connected
                DebugInformationCallParameter[] paramDIForUnconnectedCallBoxes = null;
                if (node.DebugInformationOne != null)
                {
                    if (node.DebugInformationOne.GetLookAtPointStatus() != null)
                    {
                        paramDIForUnconnectedCallBoxes = node.DebugInformationOne.GetLookAtPointStatus().ParamDI;
                    }
                }

                // First case: node is connected on the output-power wire of the next upper contact dependency chain (typically a contact, i.e. "A" or "O")
                // so its value needs to be copied to the contact dependency chain
                if (actualNode != null && actualNode.GateType == GateTypeInternal.Contact && actualNode.TreeReference != null && actualNode.TreeReference.Operand != null)
                {
                    // only process operands that come from the FBD parser. if an False and an True Powerline hint are combined with an "and" (A), for 
                    // example due to disabled en/eno connections, the operand is null, since the parser has no data for that.
                    var refDI = actualNode.TreeReference.DebugInformationFLDRef;
                    var contactDI = refDI.FldDIElementClassic;

                    foreach (var branchFldPart in actualNode.FldParts.Parts)
                    {
                        if (branchFldPart != refDI)
                        {
                            if (branchFldPart is DebugInformationPart)
                            {
                                var branchDiPart = branchFldPart as DebugInformationPart;
                                branchDiPart.FldDIElementClassic = new DebugInformationFLD(branchDiPart.UId);
                                contactDI.CopyDIInfoTo(branchDiPart.FldDIElementClassic, false);
                            }
                            else if (branchFldPart is DebugInformationWire)
                            {
                                var branchDiWire = branchFldPart as DebugInformationWire;
                                branchDiWire.FldDIElementClassic = new DebugInformationFLD(branchDiWire.UId);
                                contactDI.CopyDIInfoTo(branchDiWire.FldDIElementClassic, false);
                            }
                            else if (branchFldPart is DebugInformationReference)
                            {
                                var branchDiRef = branchFldPart as DebugInformationReference;
                                branchDiRef.FldDIElementClassic = new DebugInformationFLD(branchDiRef.UId);
                                contactDI.CopyDIInfoTo(branchDiRef.FldDIElementClassic, false);
                            }
                            else
                            {
                                throw new System.NotImplementedException("unknown object type");
                            }
                        }
                    }

                    foreach (var curr in node.FldParts.PartList)
                    {
                        contactDI.CopyDIInfoTo(curr.GetOrCreateClassicFldDIVersionIndependent(), false);
                    }
                }
                else if ((node.TreeReference != null) && (node.TreeReference.Operand is IDBBlock))
                {
                    // here, the operand is an IDB, the output member of the instance data block is watched.
                    string operandName = null;
                    // An unconnected IEC box in an instance DB watches its output member instead:
                    // Q, or QU for an up/down counter.
                    switch (timerOrCounterType)
                    {
                        case GateTypeInternal.TP:
                        case GateTypeInternal.TON:
                        case GateTypeInternal.TOF:
                        case GateTypeInternal.TONR:
                        case GateTypeInternal.CTU:
                        case GateTypeInternal.CTD:
                            operandName = "Q";
                            break;
                        case GateTypeInternal.CTUD:
                            operandName = "QU";
                            break;
                        default:
                            break;
                    }
                    if (!String.IsNullOrEmpty(operandName))
                    {
                        var member = m_IdentInfo.GetTempMemberAccess(node.TreeReference.Operand, operandName);
                        if (member != null)
                        {
                            int refID = DebugBlockIdentCache.GetRefIdForIdent(member);
                            DebugInformationFLD fldInfo = new DebugInformationFLD(node.TreeReference.DebugInformationFLDRef.UId);
                            DebugInformationStatus status = fldInfo.GetOrCreateLookAtPointStatus();
                            status.RefId = refID;
                            status.StatusTarget = DebugInformationStatusTarget.OperandValue;

                            // also retrieve SAC for Parameter - especially interesting for OUT and INOUT
                            var stmt = node.AwlStatements.GetAwlStatement(StatementsVectorType.Part);
                            if (stmt != null)
                            {
                                var part2DI = GetElementDISTLClassicVersionIndependent(stmt.UId);
                                var lap = part2DI == null ? null : part2DI.GetLookAtPointStatus();
                                if (lap != null && lap.ParamDI != null)
                                {
                                    int length = lap.ParamDI.Length;
                                    int? requestedPinNumber = outPinID.PinNumber - 1; // Pin Number is 1-based, Index should be 0-based.

                                    if (length > requestedPinNumber && requestedPinNumber != null)
                                    {
                                        // The pin number is 1-based and the parameter table is
                                        // 0-based, so pin 3 reads entry 2. Only the first copy
                                        // address is used, and its copy-out address becomes the
                                        // watched statement.
                                        status.SAC = lap.ParamDI[(int)requestedPinNumber].CopyAddress[0].CopyOutSAC;
                                    }
                                }
                            }

                            foreach (var curr in node.FldParts.PartList)
                            {
                                fldInfo.CopyDIInfoTo(curr.GetOrCreateClassicFldDIVersionIndependent(), false);
                            }
                        }
                    }
                }

                // Unconnected boxes keep the call's parameter DI only on parts that have none yet,
                // so existing parameter DI is not overwritten.
                if (paramDIForUnconnectedCallBoxes != null)
                {
                    foreach (var curr in node.FldParts.PartList)
                    {
                        if (curr != null && curr.FldDIElementClassic != null)
                        {
                            DebugInformationStatus status = curr.FldDIElementClassic.GetLookAtPointStatus();
                            if (status != null && status.ParamDI == null)
                            {
                                status.ParamDI = paramDIForUnconnectedCallBoxes;
                            }
                        }
                    }
                }
            }
            // value reference
            DebugInformationReference reference = node.FldParts.ReferenceList[0];
            DebugInformationFLD fldStatementsDI = node.AwlStatements.GetFldStatusDI(StatementsVectorType.Operand);
            if (fldStatementsDI != null)
            {
                fldStatementsDI.CopyDIInfoTo(reference.FldDIElementClassic, false);
            }
            else
            {
                var number = node.GetOutPinID() as NumberedPinID; // initial number, not corrected by tab
                DebugInformationNode calledRefNode = null;
                switch (timerOrCounterType)
                {
                    case GateTypeInternal.TP:
                    case GateTypeInternal.TON:
                    case GateTypeInternal.TOF:
                    case GateTypeInternal.TONR:
                        // Timer outputs sit two sons past the output pin number, counting from the
                        // pin ID before any tab correction. For pin 1 this is son 3. Up/down
                        // counters use an offset of 3 because they have one more output ahead of
                        // the value.
                        calledRefNode = node.GetSon(number.PinNumber.Value + 2);
                        break;
                    case GateTypeInternal.CTU:
                    case GateTypeInternal.CTD: // Fix 82665: [Hornet integration] EN_CTD is shown in grey color despite being connected correctly in editor.
                        calledRefNode = node.GetSon(number.PinNumber.Value + 2);
                        break;
                    case GateTypeInternal.CTUD:
                        calledRefNode = node.GetSon(number.PinNumber.Value + 3);
                        break;
                }
                if (calledRefNode != null && calledRefNode.TreeReference != null && calledRefNode.TreeReference.Operand != null)
                {
                    // this is probably the most common case: a reference to a real metric value - e.g. I 1.0, #cvtest
                    var coilReference = calledRefNode.TreeReference.DebugInformationFLDRef.FldDIElementClassic;
                    reference.FldDIElementClassic = new DebugInformationFLD(reference.UId);
                    coilReference.CopyDIInfoTo(reference.FldDIElementClassic, false);

                    // force correct lvar format 
                    switch (timerOrCounterType)
                    {
                        case GateTypeInternal.TP:
                        case GateTypeInternal.TON:
                        case GateTypeInternal.TOF:
                        case GateTypeInternal.TONR:
                                reference.FldDIElementClassic.GetOrCreateLookAtPointStatus().OperandType = DebugInformationOperandType.Time;
                            break;
                        case GateTypeInternal.CTU:
                        case GateTypeInternal.CTD:
                        case GateTypeInternal.CTUD:
                                reference.FldDIElementClassic.GetOrCreateLookAtPointStatus().OperandType = DebugInformationOperandType.Int;
                            break;

                    }

                }
                else if ((node.TreeReference != null) && (node.TreeReference.Operand is IDBBlock))
                {
                    // when it is a IDB access member operation, like "DB_Vars.CV", where it is called a second time (this may happen, because
                    // regular th compilation is applied again for converted blocks). 
                    string operandName = null;
                    // A second pass over an instance DB member watches ET for timers and CV for
                    // counters.
                    switch (timerOrCounterType)
                    {
                        case GateTypeInternal.TP:
                        case GateTypeInternal.TON:
                        case GateTypeInternal.TOF:
                        case GateTypeInternal.TONR:
                            operandName = "ET";
                            break;
                        case GateTypeInternal.CTU:
                        case GateTypeInternal.CTD:
                        case GateTypeInternal.CTUD:
                            operandName = "CV";
                            break;
                        default:
                            break;
                    }
                    if (!String.IsNullOrEmpty(operandName))
                    {
                        {
                            var member = m_IdentInfo.GetTempMemberAccess(node.TreeReference.Operand, operandName);
                            // Unlike the Q/QU path above, a null member is not checked here before
                            // the reference ID is requested.
                            int refID = DebugBlockIdentCache.GetRefIdForIdent(member);
                            DebugInformationFLD fldInfo = new DebugInformationFLD(node.TreeReference.DebugInformationFLDRef.UId);
                            DebugInformationStatus status = fldInfo.GetOrCreateLookAtPointStatus();
                            status.RefId = refID;
                            status.StatusTarget = DebugInformationStatusTarget.OperandValue;

                            // also retrieve SAC for Parameter - especially interesting for OUT and INOUT
                            var stmt = node.AwlStatements.GetAwlStatement(StatementsVectorType.Part);
                            var part2DI = stmt == null ? null : GetElementDISTLClassicVersionIndependent(stmt.UId);
                            var lap = part2DI == null ? null : part2DI.GetLookAtPointStatus();
                            if (lap != null && lap.ParamDI != null)
                            {
                                int length = lap.ParamDI.Length;
                                if (length > number.PinNumber)
                                {
                                    // Here the pin number from the output pin ID is used as the
                                    // index without subtracting 1. For pin 2 this reads entry 2,
                                    // which is the parameter after that pin's 0-based slot.
                                    status.SAC = lap.ParamDI[(int)number.PinNumber].CopyAddress[0].CopyOutSAC;
                                }
                            }

                            // check if needed for Timer (TON, TOF, TP, TONR) and Counter (CTU, CTD, CTUD, ...)
                            if (timerOrCounterType == GateTypeInternal.TP || 
                                timerOrCounterType == GateTypeInternal.TON || 
                                timerOrCounterType == GateTypeInternal.TOF || 
                                timerOrCounterType == GateTypeInternal.TONR)
                            {
                                status.OperandType = DebugInformationOperandType.Time;
                            }
                            else if (timerOrCounterType == GateTypeInternal.CTU || 
                                timerOrCounterType == GateTypeInternal.CTD || 
                                timerOrCounterType == GateTypeInternal.CTUD)
                            {
                                status.OperandType = DebugInformationOperandType.Int;
                            }

                            // The reference's DI is replaced wholesale by the freshly built
                            // element.
                            reference.FldDIElementClassic = fldInfo;
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #region Parse CallMC

        /// <summary>
        /// Parse FCCoil
        /// 
        /// Not possible to set any DI, generation of the right assembler code follows
        /// </summary>
        /// <param name="node">FCCoil</param>
        private bool ParseFcCoil(DebugInformationNode node)
        {
            if (node == null)
            {
                return false;
            }

            //If call to another function, then as expected to display light/dark colour. Else if call to unmarked function (but function ahead is connected to next function), then generate 'J SAC;' for next function
            long sacJump = node.AwlStatements.GetSAC(StatementsVectorType.Jump);
            // A negative jump address means no jump statement exists, and then no DI is set.
            if (sacJump>=0)
            {                
                bool foundChildCode = false;
                if (node.First != null)
                {
                    if (node.First.IsCodeRelevant())
                        foundChildCode = true;
                }

                // Without connected child code the jump is keyed by age. With child code it
                // becomes a jump look-at point.
                if (!foundChildCode)  //SAC Checkup not req. Not setting TSAC for below statement in order to display Dark grey for "Jump" instruction
                {
                    DebugInformationStatus debugInformation = node.DebugInformationOne.GetOrCreateLookAtPoint(node.DebugInformationOne.GetLookAtKeyAge()) as DebugInformationStatus;
                    debugInformation.SAC = sacJump;
                    debugInformation.StatusTarget = DebugInformationStatusTarget.RLO;
                }
                else
                {
                    DebugInformationStatus debugInformation = node.DebugInformationOne.GetOrCreateLookAtPointJump() as DebugInformationStatus; //Show as <> for jumpcall
                    debugInformation.SAC = sacJump;
                    debugInformation.StatusTarget = DebugInformationStatusTarget.RLO;
                }
            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(node);
            }

            DebugInformationNode son = node.First;
            if (son != null)
            {
                // The child is parsed after this node's DI is written, unlike the other parsers,
                // which parse children first.
                if (node.CountSons() == 2) // EN/ENO handling
                {
                    son = son.Right;
                }
                if (son.IsCodeRelevant())
                {
                    ParseNode(son);
                }
            }

            return true;
        }

        /// <summary>
        /// Parse Return Coil
        /// 
        /// </summary>
        /// <param name="node">return coil</param>
        /// <returns></returns>
        private bool ParseReturnCoil(DebugInformationNode node)
        {
            if (node == null)
            {
                return false;
            }

            DebugInformationNode returnParam = node.First;
            if (returnParam != null)
            {
                ParseNode(returnParam);
            }

            if (m_createDI)
            {
                long sac = node.AwlStatements.GetSAC(StatementsVectorType.Part);
                long sac2 = node.AwlStatements.GetSAC(StatementsVectorType.Part2);
                if (sac >= 0)
                {
                    CreatePartWatchTargetFromAddress(node, sac, DebugInformationStatusTarget.RLO);
                }
                if (sac2 >= 0)
                {
                    CreateSingleStepOverAndIntoBreakPointForPart(node, sac2, DebugInformationFLD.BreakPointLocation.BeforeExecution);
                }

            }
            if (m_writeDI)
            {
                WriteDebugInformationToPartWireProxy(node);
            }
            return true;
        }

        /// <summary>
        /// Parse CallBox version two
        /// 
        /// Last son is final child. start index = 0
        /// </summary>
        /// <param name="node">current node</param>
        private bool ParseCallBox(DebugInformationNode node)
        {
            if (node.PartAttributes == null)
            {
                return false;
            }

            if (node.PartAttributes.BlockIfIsFcOrSFc() == true)
            {
                return ParseCallBoxForFCCall(node);
            }
            else
            {
                if (node.PartAttributes.BlockIF != null)
                {
                    return ParseCallBoxForFBCall(node);//FB
                }
            }
            return false;
        }

        /// <summary>
        /// Parse callbox for FC
        /// 
        /// </summary>
        /// <param name="node"></param>
        private bool ParseCallBoxForFCCall(DebugInformationNode node)
        {
            bool result = false;
            if (node.First == null)
            {
                return false;
            }

            // An FC box needs at least EN and one more son. Its parameters start at the third son.
            if (node.First.Right == null)
            {
                return false;
            }

            if (node.First.Right != null)
            {
                if (node.First.Right.IsCodeRelevant())
                {
                    result = ParseNode(node.First.Right);
                }
                else
                {
                    result = true;
                }
            }

            //We dont need to check, if the any parameters are connected or not. The only case, where the call box
            //is not executed, is when the call box is unconnected at all next to it's EN connector. This is checked, when
            //the list of son gets iterated.
            if (result && !CreateCallDI(node, false)) result = false;

            if (result)
            {
                DebugInformationNode actnode = node.First.Right.Right; //3rd child starts the param list
                if (!CreateCallParameterDI(node, actnode)) result = false;
            }

            if (result && !WriteCallDI(node)) result = false;
            return result;
        }

        /// <summary>
        /// Parse callbox FB
        /// 
        /// </summary>
        /// <param name="node"></param>
        private bool ParseCallBoxForFBCall(DebugInformationNode node)
        {
            bool result = false;

            if (node.First == null)
            {
                return false;
            }

            if (node.First.Right == null)
            {
                return false;
            }

            // An FB box has an additional instance son, so its parameters start at the fourth son.
            if (node.First.Right.Right == null)
            {
                return false;
            }

            if (node.First.Right.Right != null)
            {
                if (node.First.Right.Right.IsCodeRelevant())
                {
                    result = ParseNode(node.First.Right.Right);
                }
                else
                {
                    result = true;
                }
            }

            //We dont need to check, if the any parameters are connected or not. The only case, where the call box
            //is not executed, is when the call box is unconnected at all next to it's EN connector. This is checked, when
            //the list of son gets iterated.
            if (result && !CreateCallDI(node, true)) result = false;

            if (result)
            {
                DebugInformationNode actnode = node.First.Right.Right.Right; //4th child starts the param list
                if (!CreateCallParameterDI(node, actnode)) result = false;
            }

            if (result && !WriteCallDI(node)) result = false;
            return result;
        }

        /// <summary>
        /// create DI for call parameter
        /// </summary>
        /// <param name="callNode">the node of the call</param>
        /// <param name="firstParameterSonNode">the first son node of type call-parameter</param>
        /// <param name="pinOffset">null or the offset of pin index</param>
        private bool CreateCallParameterDI(DebugInformationNode callNode, DebugInformationNode firstParameterSonNode, int? pinOffset = null)
        {
            // gather parameters in gateconnector.son
            List<DebugInformationNode> sonNodes = new List<DebugInformationNode>();
            for (DebugInformationNode son = firstParameterSonNode; son != null; son = son.Right)
            {
                sonNodes.Add(son);
            }

            // create debug info for the paramters
            return CreateCallParameterDI(callNode, sonNodes, pinOffset);
        }

        /// <summary>
        /// create DI for all sons
        /// </summary>
        /// <param name="callNode">the node of the call</param>
        /// <param name="sonNodes">a list of children</param>
        /// <param name="pinOffset">the offset of pin index</param>
        private bool CreateCallParameterDI(DebugInformationNode callNode, IList<DebugInformationNode> sonNodes, int? pinOffset)
        {
            //prepare
            DebugInformationConnection[] debugInformationParamterWire = callNode.FldParts.PartSelector(FldPartsVectorType.PartWire).DebugInformationConnections;

            IFLDPinInstance pin = null;
            if (!pinOffset.HasValue)
            {
                // Two connections ahead of the first parameter are skipped by default. The
                // polymorphic no-EN path passes 0 instead, because its son list already starts at
                // the first parameter.
                pinOffset = 2;
            }
            int sonIndex = 0;

            // precache some info for the loop below
            DebugInformationPart debugInformationPartWire = callNode.FldParts.PartSelector(FldPartsVectorType.PartWire);
            DebugInformationFLD di = callNode.DebugInformationOne;
            DebugInformationFLD.LookAtPoint dilp = di == null ? null : di.GetLookAtPointStatus();

            foreach (var son in sonNodes)
            {
                // get pin description
                pin = debugInformationParamterWire[sonIndex + pinOffset.Value].Pin;

                // BOOL inputs that carry code are parsed like ordinary logic, so their contact or
                // box gets normal status DI.
                if ((pin.Dir == PinDirection.In) && (pin.Type == TypeClass.Bool) && (son.IsCodeRelevant()))
                {
                    // BOOL input parameters are parsed like regular logic, the debug info
                    // is written for the connected binary box or contact
                    ParseNode(son);
                }
                else
                {
                    // Non-BOOL inputs, outputs and in/out pins, as well as unconnected BOOL
                    // inputs, get operand DI copied from the call's parameter table rather than
                    // being parsed as logic.
                    DebugInformationFLD onlyReferenceDI;
                    DebugInformationReference callparam = son.GetFLDRef();

                    if (callparam != null)
                    {
                        onlyReferenceDI = callparam.GetOrCreateClassicFldDIVersionIndependent();

                        if (dilp != null)
                        {
                            // Parameter DI numbers are 1-based, so son index 0 asks for parameter
                            // 1.
                            DebugInformationCallParameter dicallp = dilp.GetParamDI((uint)(sonIndex + 1));
                            if (dicallp != null)
                            {
                                if ((dicallp.CopyAddress != null) && (dicallp.CopyAddress.Length > 0))
                                {
                                    if (dicallp.CopyAddress.Length == 1)
                                    {
                                        DebugInformationStatus status = onlyReferenceDI.GetOrCreateLookAtPoint(onlyReferenceDI.GetLookAtKeyStatus());

                                        // Pointer parameters with an operand-value look-at keep
                                        // the full parameter info and drop the reference ID, so
                                        // the value is read through the parameter.
                                        if ((dicallp.CopyAddress[0].LookAt == DebugInformationStatusTarget.OperandValue) &&
                                            (dicallp.ParamRefAddress != null) &&
                                            (dicallp.Type == DebugInformationOperandType.Pointer))
                                        {
                                            status.OperandParamInfo = new DebugInformationCallParameter(dicallp);
                                            status.RefId = 0;
                                        }
                                        else if (son.TreeReference != null && son.TreeReference.Ident is ITypeOperand)
                                        {
                                            // Task: 116330 #1 [115135] Some Functions are not Marked While Debugging.
                                            status.OperandParamInfo = null;
                                            // Type operands get no watch address at all. SAC -1
                                            // disables the watch for them.
                                            status.SAC = -1;
                                            status.RefId = 0;
                                        }
                                        else
                                        {
                                            status.OperandParamInfo = new DebugInformationCallParameter(dicallp);
                                            switch (pin.Dir)
                                            {
                                                case PinDirection.Out:
                                                    {
                                                        if (dicallp.CopyAddress[0].CopyOutSAC >= 0)
                                                        {
                                                            status.SAC = dicallp.CopyAddress[0].CopyOutSAC;
                                                        }
                                                        if (status.OperandParamInfo.CopyAddress[0].CopyInSAC >= 0)
                                                        {
                                                            // For an output parameter only the copy-out address
                                                            // stays meaningful, so the copy-in address on the
                                                            // parameter copy is cleared to -1. The input case
                                                            // below does the opposite.
                                                            status.OperandParamInfo.CopyAddress[0].CopyInSAC = -1;
                                                        }
                                                    }
                                                    break;
                                                case PinDirection.In:
                                                    {
                                                        if (dicallp.CopyAddress[0].CopyInSAC >= 0)
                                                        {
                                                            status.SAC = dicallp.CopyAddress[0].CopyInSAC;
                                                        }
                                                        if (status.OperandParamInfo.CopyAddress[0].CopyOutSAC >= 0)
                                                        {
                                                            status.OperandParamInfo.CopyAddress[0].CopyOutSAC = -1;
                                                        }
                                                    }
                                                    break;
                                                case PinDirection.Inout:
                                                    {
                                                        if (dicallp.CopyAddress[0].CopyInSAC >= 0)
                                                        {
                                                            status.SAC = dicallp.CopyAddress[0].CopyInSAC;
                                                        }
                                                    }
                                                    break;
                                                case PinDirection.Undef:
                                                default:
                                                    throw new DebugInformationException("Failed to integrate DebugInfo for Parameter.");
                                            }

                                            // A target of None, or an operand target without a
                                            // positive reference ID, resets the status to "nothing
                                            // to watch": SAC -1, reference 0, target None.
                                            if (status.SAC >= 0)
                                            {
                                                status.StatusTarget = dicallp.CopyAddress[0].LookAt;
                                                if (status.StatusTarget == DebugInformationStatusTarget.None)
                                                {
                                                    status.RefId = 0;
                                                    status.SAC = -1;
                                                    status.StatusTarget = DebugInformationStatusTarget.None;
                                                }
                                                else if (((status.StatusTarget & DebugInformationStatusTarget.OperandValue) != 0) || ((status.StatusTarget & DebugInformationStatusTarget.OperandStatus) != 0))
                                                {
                                                    // If the target is OperandValue or OperandStatus but
                                                    // no positive reference ID exists, there is no
                                                    // operand to show, so the watch is disabled.
                                                    if (dicallp.ParamRefAddress.RefId > 0)
                                                    {
                                                        status.RefId = dicallp.ParamRefAddress.RefId;
                                                    }
                                                    else
                                                    {
                                                        status.RefId = 0;
                                                        status.SAC = -1;
                                                        status.StatusTarget = DebugInformationStatusTarget.None;
                                                    }
                                                }
                                                else
                                                {
                                                    status.RefId = 0;
                                                }
                                            }
                                        }

                                        // In/out parameters also get a one-entry ParamDI numbered
                                        // 1 so that the output side can be shown. The reference ID
                                        // is copied into it only for non-pointer, non-ANY types.
                                        if (pin.Dir == PinDirection.Inout)
                                        {
                                            // create paramDI for out parameter
                                            status.ParamDI = new DebugInformationCallParameter[1];
                                            status.ParamDI[0] = new DebugInformationCallParameter(dicallp);
                                            status.ParamDI[0].ParamNo = 1;
                                            if (status.ParamDI[0].ParamRefAddress == null)
                                            {
                                                status.ParamDI[0].ParamRefAddress = new CallParameterClassicRefAddressV12_0();
                                            }
                                            if (status.ParamDI[0].Type != DebugInformationOperandType.Pointer && status.ParamDI[0].Type != DebugInformationOperandType.Any)
                                            {
                                                status.ParamDI[0].ParamRefAddress.RefId = status.RefId;
                                            }
                                            // create watch entry for wire if available
                                            if (callparam.DebugInformationWire != null)
                                            {
                                                onlyReferenceDI.CopyDIInfoTo(callparam.DebugInformationWire.GetOrCreateClassicFldDIVersionIndependent(), false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        DebugInformationFLD.LookAtPoint status = onlyReferenceDI.GetOrCreateLookAtPoint(onlyReferenceDI.GetLookAtKeyStatus());

                                        status.OperandParamInfo = new DebugInformationCallParameter(dicallp);
                                        if (pin.Dir == PinDirection.Inout)
                                        {
                                            // create paramDI for out parameter
                                            status.ParamDI = new DebugInformationCallParameter[1];
                                            status.ParamDI[0] = new DebugInformationCallParameter(dicallp);
                                            status.ParamDI[0].ParamNo = 1;
                                        }

                                        if (status.ParamDI != null && status.ParamDI[0].Type != DebugInformationOperandType.Pointer && status.ParamDI[0].Type != DebugInformationOperandType.Any)
                                        {
                                            // ParamDI is set only for in/out pins. When it comes
                                            // from the paramDI copy, its ParamRefAddress is not
                                            // created here, so this dereference depends on the
                                            // source entry already carrying one.
                                            status.ParamDI[0].ParamRefAddress.RefId = status.RefId;
                                        }

                                        // create watch entry for wire if available
                                        if (callparam.DebugInformationWire != null)
                                        {
                                            onlyReferenceDI.CopyDIInfoTo(callparam.DebugInformationWire.GetOrCreateClassicFldDIVersionIndependent(), false);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // the call parameter was not found
                                if (onlyReferenceDI != null && debugInformationPartWire != null && debugInformationPartWire.DebugInformationNet != null)
                                {
                                    // A missing parameter entry clears DI left over from earlier
                                    // runs, so no stale address is shown.
                                    onlyReferenceDI.Reset(); // remove previously generated DI
                                }
                            }
                        }
                    }
                }
                sonIndex++;
            }

            return true;
        }

        /// <summary>
        /// Create Debug informations for callbox
        /// 
        /// This code block is common to FC/FB callbox
        /// </summary>
        /// <param name="node">current node</param>
        /// <param name="isFBUserBlockCall">true if the call box calls a function block</param>
        private bool CreateCallDI(DebugInformationNode node, bool isFBUserBlockCall)
        {
            bool result = true;

            if (m_createDI)
            {
                IAwlStatement part1Stmt = node.AwlStatements.GetAwlStatement(StatementsVectorType.Part);
                DebugInformationFLD statusDi = node.DebugInformationOne;
                DebugInformationStatus status = statusDi.GetOrCreateLookAtPointStatus();

                // Parameter DI is copied only once. The copy comes from the STL element of the
                // CALL statement, or from the statement's own DI element when no dictionary entry
                // exists.
                if (status.ParamDI == null)
                {
                    // attempt to find Part2 Di information for CALL
                    if (part1Stmt != null)
                    {
                        DebugInformationSTL stlInfo = GetElementDISTLClassicVersionIndependent(part1Stmt.UId);

                        // attempt to directly gather part-info
                        if (stlInfo == null && ((IDebugInfoSTLStatement)part1Stmt).DIElement != null)
                        {
                            stlInfo = (DebugInformationSTL)((IDebugInfoSTLStatement)part1Stmt).DIElement;
                        }

                        // only the comlete part is interesting for us
                        if (stlInfo != null)
                        {
                            DebugInformationSTL.LookAtPoint part1stlInfoStatus = stlInfo.GetLookAtPointStatus();
                            if (part1stlInfoStatus != null)
                            {
                                node.DebugInformationOne.GetOrCreateLookAtPoint(node.DebugInformationOne.GetLookAtKeyStatus()).ParamDI = part1stlInfoStatus.ParamDI;

                                if (part1stlInfoStatus.ParamDI == null || part1stlInfoStatus.ParamDI.Length == 0)
                                {
                                    status.ParamDI = null;
                                }
                                else
                                {
                                    status.ParamDI = new DebugInformationCallParameter[part1stlInfoStatus.ParamDI.Length];

                                    // we create the inidices of the formaL parameters for IPE here, if the source was not already
                                    // created by the ParamCallParser
                                    for (int i = 0; i < part1stlInfoStatus.ParamDI.Length; ++i)
                                    {
                                        DebugInformationCallParameter sourcdParam = part1stlInfoStatus.ParamDI[i];

                                        // Missing source entries get a blank parameter numbered
                                        // from 1, so indices stay aligned with the pins.
                                        if (sourcdParam == null)
                                        {
                                            status.ParamDI[i] = new DebugInformationCallParameter((UInt32)(i + 1));
                                        }
                                        else
                                        {
                                            status.ParamDI[i] = new DebugInformationCallParameter(sourcdParam);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // sometimes part 1 is not availalbe - for unchanged virtual FCs, e.g.
                        StatementsVectorType statementsType;
                        // Without a CALL statement, a root reads DI from Part and a nested box
                        // reads it from Part2.
                        if (node.IsRoot())
                        {
                            statementsType = StatementsVectorType.Part;
                        }
                        else
                        {
                            statementsType = StatementsVectorType.Part2;
                        }
                        DebugInformationFLD part1srcStatus = node.AwlStatements.GetFldStatusDI(statementsType);
                        if (part1srcStatus != null)
                        {
                            part1srcStatus.CopyDIInfoTo(statusDi, false);

                            status = statusDi.GetLookAtPointStatus();

                            part1srcStatus.CopyDIInfoTo(node.DebugInformationOne, false);
                            part1srcStatus.CopyDIInfoTo(node.DebugInformationTwo, false);

                            // remove the call parameters from logical state, not needed and not understoon by IPE/PLCSim
                            DebugInformationStatus logicalLayerDebugInformation = node.DebugInformationTwo.GetLookAtPointStatus();
                            if (logicalLayerDebugInformation != null)
                            {
                                // The logical-state copy drops parameter DI, which is only needed
                                // on the first element.
                                logicalLayerDebugInformation.ParamDI = null;
                            }
                        }
                    }
                }

                // part debug info is created from part 1, if available or part 2, if not. In the case of a root, part1 is the
                // correct type
                if (node.IsRoot())
                {
                    long? requestedSac = null;

                    // get last call parameter sac from SAC-Start CAll
                    // NOTE: in FBD, this is the last call parameter. However, if called in LAD, the sac remains
                    //       to be that of CALL - not the trailing jump-only operations. Thus, if available, 
                    //       the more accurate SAC (from SAC start call) is retrieved here.
                    IAwlStatement part1Stmt2 = node.AwlStatements.GetAwlStatement(StatementsVectorType.Part);
                    if (part1Stmt2 != null)
                    {
                        DebugInformationSTL stlInfo = GetElementDISTLClassicVersionIndependent(part1Stmt2.UId);
                        DebugInformationSTL.LookAtPoint stlInfoStatus = null;
                        if (stlInfo != null)
                        {
                            stlInfoStatus = stlInfo.GetLookAtPointStatementAfterCall();
                        }
                        if (stlInfoStatus != null)
                        {
                            requestedSac = stlInfoStatus.SAC;
                        }
                    }

                    // create debug information on requested sac, if no sac was found, here the "old" sac status target is written
                    if (!requestedSac.HasValue)
                    {
                        requestedSac = node.AwlStatements.GetSAC(StatementsVectorType.Part);
                    }

                    // create debug info
                    if (requestedSac.HasValue && requestedSac.Value >= 0)
                    {
                        CreatePartWatchTargetFromAddress(node, requestedSac.Value, DebugInformationStatusTarget.BR);
                    }
                }
                else
                {
                    long sac2 = node.AwlStatements.GetSAC(StatementsVectorType.Part2);
                    if (sac2 >= 0)
                    {
                        CreatePartWatchTargetFromAddress(node, sac2, DebugInformationStatusTarget.STA);
                    }
                }

                // Create SAC for Operand, if not already filled
                if (!node.AwlStatements.ContainsTag(StatementsVectorType.Operand) && node.GateType == GateTypeInternal.CallBox)
                {
                    // Retrieve technology object ident
                    IAwlStatement awlStatement = node.AwlStatements.GetAwlStatement(StatementsVectorType.Part);
                    if (awlStatement != null && awlStatement.Operands != null && awlStatement.Operands.Length >= 1 && awlStatement.Operands[0] != null)
                    {
                        node.AwlStatements.AddAwlReference(StatementsVectorType.Operand, awlStatement.Operands[0]);
                    }
                }

                // set operand debug information  (used in "OPN" and "CALL" for instance) and
                // create breakpoint for trace support
                long sac1 = node.AwlStatements.GetSAC(StatementsVectorType.Operand);
                if (node.TreeReference != null && node.TreeReference.DebugInformationFLDRef != null && sac1 >= 0)
                {
                    CreateOperandWatchTargetFromAddress(node, sac1, DebugInformationStatusTarget.None);
                    CreateSingleStepIntoBreakPointForPart(node, sac1, DebugInformationFLD.BreakPointLocation.AfterExecution);

                    if (node.TreeReference.DebugInformationFLDRef.FldDIElementClassic != null
                        && node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetLookAtPointStatus() != null)
                    {
                        // instead of the (inside the CPU used) FC SAC we set the call path trigger to the SAC of a
                        // special symbolic label, because the FC may be called several times.
                        var lapSAC = node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetLookAtPointStatus().SAC;
                        if(lapSAC>=0)
                        {
                            // The call path trigger is searched in this order: the operand's own
                            // STL DI, then any STL element with the same status SAC, and finally
                            // this SAC plus the statement length. If the statement length is 0, no
                            // trigger is set.
                            var foundOrNot = false;

                            if (!foundOrNot)
                            {
                                // look up the call path trigger of the operand reference
                                var op = node.AwlStatements.GetAwlReference(StatementsVectorType.Operand);
                                if (op != null)
                                {
                                    var diOp = GetElementDISTLClassicVersionIndependent(op.UId);
                                    DebugInformationSTL.LookAtPoint nfo;
                                    if (diOp != null)
                                    {
                                        if (diOp.LookAtPoints.TryGetValue(diOp.GetLookAtKeyCallPathTrigger(), out nfo))
                                        {
                                            node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetOrCreateLookAtPoint(node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetLookAtKeyCallPathTrigger()).SAC = nfo.SAC; //05027-04
                                            foundOrNot = true;
                                        }
                                    }
                                }
                            }

                            if (!foundOrNot)
                            {
                                // Just search in STL classic Debug Info parts
                                foreach (var vli in m_DIElements.Values)
                                {
                                    var x = vli as DebugInformationSTL;
                                    if (x != null)
                                    {
                                        var nfo = x.GetLookAtPointStatus();                                        
                                        DebugInformationSTL.LookAtPoint outp;
                                        if (nfo != null && nfo.SAC == lapSAC)
                                        {
                                            if (x.LookAtPoints.TryGetValue(x.GetLookAtKeyCallPathTrigger(), out outp))
                                            {
                                                node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetOrCreateLookAtPoint(node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetLookAtKeyCallPathTrigger()).SAC = outp.SAC; //05027-04
                                                foundOrNot = true;
                                            }                                            
                                        }
                                    }
                                }                                
                            }
                            if (!foundOrNot)
                            {
                                // Until here there is no DI for the FC knowns, so we just add the length of the FC statement to the SAC
                                var length = node.DebugInformationTree.DebugBlockInformation.GetStatementLength(lapSAC);
                                if(length>0)
                                {
                                    node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetOrCreateLookAtPoint(node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.GetLookAtKeyCallPathTrigger()).SAC = lapSAC + length; //05027-04
                                }
                            }

                            // 05027-04: the instance of a function block gets the same call path trigger as its type
                            if(isFBUserBlockCall & foundOrNot)
                            {
                                var sfInstLapStatus = node?.TreeReference?.DebugInformationFLDRef?.FldDIElementClassic?.GetLookAtPointCallPathTrigger();
                                var sfTypeLapCAPSACStatus = node?.First?.Right?.TreeReference?.DebugInformationFLDRef;

                                if (sfInstLapStatus!=null && sfTypeLapCAPSACStatus!=null)
                                {
                                    if (sfTypeLapCAPSACStatus.FldDIElementClassic == null) sfTypeLapCAPSACStatus.FldDIElementClassic = new DebugInformationFLD(sfTypeLapCAPSACStatus.UId);
                                    sfTypeLapCAPSACStatus.FldDIElementClassic.GetOrCreateLookAtPoint(sfTypeLapCAPSACStatus.FldDIElementClassic.GetLookAtKeyCallPathTrigger()).SAC = sfInstLapStatus.SAC;
                                }
                            }
                        }
                    }
                }

                // copy debug info
                if (part1Stmt != null)
                {
                    DebugInformationSTL part1stlInfo = GetElementDISTLClassicVersionIndependent(part1Stmt.UId);
                    if (part1stlInfo != null)
                    {
                        DebugInformationSTL.LookAtPoint srcInfoStatus = part1stlInfo.GetLookAtPointStatus();
                        if (srcInfoStatus != null)
                        {
                            node.DebugInformationOne.GetOrCreateLookAtPoint(node.DebugInformationOne.GetLookAtKeyStatus()).ParamDI = srcInfoStatus.ParamDI;
                        }
                    }
                }

                long sac3 = node.AwlStatements.GetSAC(StatementsVectorType.Negation);
                if (node.Negated && sac3 >= 0)
                {
                    // Checkup if SAC is valid.
                    if (!CreateNotDI(node, sac3))
                    {
                        result = false;
                    }
                }

                CreateJumpLookAtPointIfJumpTypeExists(node);
            }

            return result;
        }

        /// <summary>
        /// Create a watch target for a jump statement if a statement of the given type exists.
        /// </summary>
        private static void CreateJumpLookAtPointIfJumpTypeExists(DebugInformationNode node, DebugInformationStatusTarget watchedStatusTarget = DebugInformationStatusTarget.RLO, StatementsVectorType type = StatementsVectorType.Jump)
        {
            // Create debug info for jump statements ("call jump" or "jump")
            long sac = node.AwlStatements.GetSAC(type);
            if (sac >= 0)
            {
                DebugInformationStatus status;
                // Only Jump and Jump2 are supported. Jump2 uses the second jump look-at point.
                switch (type)
                {
                    case StatementsVectorType.Jump:
                        status = node.DebugInformationOne.GetOrCreateLookAtPointJump();
                        break;
                    case StatementsVectorType.Jump2:
                        status = node.DebugInformationOne.GetOrCreateLookAtPointJump(2);
                        break;
                    default:
                        throw new NotImplementedException(string.Format("unhandled type: {0}", type));
                }
                
                status.SAC = sac;
                status.StatusTarget = watchedStatusTarget;
            }
        }

        /// <summary>
        /// Insert the created DI in the PKW.
        /// </summary>
        /// <param name="node">node at which to write debug information</param>
        private bool WriteCallDI(DebugInformationNode node)
        {
            bool result = true;

            // writing debug informations to proxies
            if (m_writeDI)
            {
                if (!WriteDebugInformationToPartWireProxy(node))
                {
                    result = false;
                }
            }

            return result;
        }




        /// <summary>
        /// The debug information for counter coils
        /// </summary>
        /// <param name="counterCoil">Node must be a counter coil</param>
        private bool ParseCounterCoil(DebugInformationNode counterCoil)
        {
            DebugInformationNode son;
            if (counterCoil == null)
            {
                return false;
            }
            son = counterCoil.First;
            // With two sons, the first is EN/ENO and is skipped.
            if (counterCoil.CountSons() == 2) // EN/ENO handling
            {
                son = son.Right;
            }
            if (son != null)
            {
                // Checkup if son is a Coil or has GateType Undef.
                if (son.IsCodeRelevant())
                {
                    ParseNode(son);
                }
            }
            if (m_createDI)
            {
                long sac = counterCoil.AwlStatements.GetSAC(StatementsVectorType.Part);
                long sac2 = counterCoil.AwlStatements.GetSAC(StatementsVectorType.Part2);
                if (sac >= 0)
                {
                    CreatePartWatchTargetFromAddress(counterCoil, sac, DebugInformationStatusTarget.OperandStatus);
                }
                if (sac2 >= 0)
                {
                    CreateWireWatchTargetFromAddress(counterCoil, sac2, DebugInformationStatusTarget.STA);
                }
                if (sac >= 0)
                {
                    CreateOperandWatchTargetFromAddress(counterCoil, sac, DebugInformationStatusTarget.OperandValue);
                }
            }
            if (m_writeDI)
            {
                // writing debug informations to proxies
                WriteDebugInformationToPartWireProxy(counterCoil);
            }
            return true;
        }

        #endregion
    }
}
