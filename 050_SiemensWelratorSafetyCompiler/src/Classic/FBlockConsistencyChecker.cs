/*
 * Runs the safety-compile consistency checks for one failsafe code block (through its proxy) or
 * for one failsafe data block, and reports errors and warnings through the feedback context
 * returned when the check hint is logged. The proxy overload stores the block and runtime group in
 * fields, builds an instruction checker, then runs checks in a fixed order: language, interface,
 * library proxy, instructions, FC output initialisation and communication calling sequence. The
 * data-block overload runs only the interface check and the communication-DB layout check. Most
 * private checks read the shared fields instead of taking arguments, so a Check overload must set
 * those fields before any check runs.
 */
namespace Siemens.Welrator.Safety.Compiler.Classic
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.ReleaseCompanion;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// The <see cref="FBlockConsistencyChecker"/> class.
    /// </summary>
    internal class FBlockConsistencyChecker
    {
        /// <summary>
        /// The F runtime group.
        /// </summary>
        private FailsafeRuntimegroup m_CurFAlg;

        /// <summary>
        /// The Proxy block.
        /// </summary>
        private F_ProxyBlock m_ProxyBlk;

        /// <summary>
        /// The user data block checked by the data-block Check overload; the proxy overload leaves
        /// it unchanged, and CheckParamInterfaceFRestrictions uses it only when m_ProxyBlk is null.
        /// </summary>
        private Siemens.Welrator.Safety.Interface.FOM.IFDataBlock m_DataBlock;

        /// <summary>
        /// Consistency check singleton
        /// </summary>
        private readonly FConsistencyCheck m_ConsistencyCheck;

        /// <summary>
        /// The instruction checker.
        /// </summary>
        private FInstructionConsistencyChecker m_InstructionChecker;

        /// <summary>
        /// The RTG checker.
        /// </summary>
        private readonly FAlgConsistencyChecker m_RtgChecker;

        /// <summary>
        /// Feedback context returned by LogHint in either Check overload; every message the checks
        /// log goes to it, so it must be set before any check method runs. It is null when the
        /// returned context does not implement IFeedbackContext.
        /// </summary>
        private IFeedbackContext m_Feedback;
        /// <summary>
        /// Initializes a new instance of the <see cref="FBlockConsistencyChecker" /> class.
        /// </summary>
        /// <param name="consistencyCheck">The consistency check.</param>
        /// <param name="rtgChecker">The ALG checker.</param>
        internal FBlockConsistencyChecker(FConsistencyCheck consistencyCheck, FAlgConsistencyChecker rtgChecker)
        {
            // Both collaborators are injected once and kept for the instance's lifetime, whereas
            // the instruction checker is rebuilt on each proxy check because it needs that check's
            // feedback context.
            this.m_ConsistencyCheck = consistencyCheck;
            this.m_RtgChecker = rtgChecker;
        }

        /// <summary>
        /// Checks the specified proxy block.
        /// </summary>
        /// <param name="proxyBlk">The proxy block.</param>
        /// <param name="curFAlg">The F runtime group.</param>
        internal void Check(F_ProxyBlock proxyBlk, FailsafeRuntimegroup curFAlg, IMessageCell parentMessageCell)
        {
            // Kept in fields because the private checks below read the block and runtime group
            // instead of taking them as parameters.
            this.m_ProxyBlk = proxyBlk;
            this.m_CurFAlg = curFAlg;

            IFProgFeedbackContext context;
            IFCodeBlock block = proxyBlk.BlockWithoutShadow;
            // Paired with Unregister at the end of this method, so the proxy stays registered for
            // the whole check sequence.
            proxyBlk.Register();

            // Logging the hint also yields the feedback context under which all of this block's
            // following messages are grouped.
            this.m_ConsistencyCheck.LogHint("S7FCO_HINT_CONSISTENCY_CHECK", block.Name, block, block, parentMessageCell, out context);

            this.m_Feedback = context as IFeedbackContext;
            // Later messages from the shared consistency check nest under this block's message
            // cell instead of the caller's cell.
            m_ConsistencyCheck.ParentMessageCell = context.ParentMessageCell;

            // Created only after m_Feedback is known, so instruction-level messages land in the
            // same context; CheckFInstructions depends on this instance.
            this.m_InstructionChecker = new FInstructionConsistencyChecker(this.m_ConsistencyCheck, this.m_RtgChecker, m_Feedback);
            // Each check logs its own findings and none returns a result, so an error found by one
            // check does not stop the checks after it.
            this.CheckFLanguage(proxyBlk);
            this.CheckInterfaceFRestrictions(proxyBlk);
            this.CheckFPBInterfaceFRestrictions();
            this.CheckClassicLibProxy();
            this.CheckFInstructions();
            this.CheckFCOutputInitialisations();
            this.CheckCommunicationBlocksCallingSequence();
            proxyBlk.Unregister();
        }

        /// <summary>
        /// Data-block variant: it clears m_ProxyBlk so interface messages are reported against the
        /// data block, and the multi-instance send/receive check cannot resolve a proxy program. No
        /// instruction checker is built here because no networks are examined.
        /// </summary>
        internal void Check(IFDataBlock userDB, FailsafeRuntimegroup curFAlg, IMessageCell parentMessageCell)
        {
            this.m_ProxyBlk = null;
            this.m_DataBlock = userDB;
            m_CurFAlg = curFAlg;
            IFProgFeedbackContext context;
            m_ConsistencyCheck.LogHint("S7FCO_HINT_CONSISTENCY_CHECK", userDB.Name, userDB, userDB, parentMessageCell, out context);
            this.m_Feedback = context as IFeedbackContext;
            this.CheckInterfaceFRestrictions(userDB);
            // Acts only when the program reports this DB as a communication DB.
            this.CheckPBKComDBInterfaceRestrictions(userDB);
        }

        /// <summary>
        /// Runs the library signature comparison only for a library proxy whose library description
        /// requests the specific check tested in CheckForSpecificTest. It also requires the block's
        /// extension to be a library block carrying a version GUID.
        /// </summary>
        private void CheckClassicLibProxy()
        {
            if (m_ProxyBlk != null && m_ProxyBlk.Block != null)
            {
                if (m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().IsFLibProxy(m_ProxyBlk.Block))
                {
                    if (CheckForSpecificTest())
                    {
                        IFLibraryBlock libraryblock = m_ProxyBlk.Block.FBlockExtension as IFLibraryBlock;
                        if (libraryblock != null)
                        {
                            this.CheckLibInstruction(libraryblock.VersionGuid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the library description by the block's header author, then the block
        /// description by block name and the upper-case form of the extension's version GUID, and
        /// returns whether that description has the specific check named S7CodeblockNumber. A
        /// missing know-how, block, author entry or block entry yields false. A block without a
        /// library extension is looked up with a null checksum.
        /// </summary>
        private bool CheckForSpecificTest()
        {
            ILibraryKnowHow knowHow = m_ConsistencyCheck.KnowHow;
            if (knowHow != null)
            {
                if (m_ProxyBlk != null && m_ProxyBlk.BlockWithoutShadow != null)
                {
                    IFCodeBlock block = m_ProxyBlk.BlockWithoutShadow;

                    string author = block.HeaderAuthor;
                    string fBlockNameInProg = block.Name;
                    string fBlockCrcInProg = null;
                    if (block.IsValid && block.HasBlockExtension)
                    {
                        IFLibraryBlock ifThis = block.FBlockExtension as IFLibraryBlock;
                        if (ifThis != null)
                        {
                            // Upper-casing with the invariant culture keeps the GUID text
                            // independent of the current culture.
                            fBlockCrcInProg = ifThis.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture);
                        }
                    }

                    IFailsafeLibDescr failsafeLibDescr = knowHow.GetFLibDescrByAuthor(author);
                    if (failsafeLibDescr != null)
                    {
                        IFailsafeLibBlkDescr fsLibBlkDescr = failsafeLibDescr.GetFLibBlkDescrByName(fBlockNameInProg, fBlockCrcInProg);
                        if (fsLibBlkDescr != null)
                        {
                            return fsLibBlkDescr.IsSpecificCheck("S7CodeblockNumber");
                        }
                    }
                }
            }

            return false;
        }        

        /// <summary>
        /// The comparison is attempted only when the library service finds a PLC type for this GUID
        /// on the proxy block's CPU; otherwise nothing is reported.
        /// </summary>
        private void CheckLibInstruction(System.Guid versionGuid)
        {
            if (m_ConsistencyCheck.CompileFactory.FailsafeLibraryService.ClassicService.FindPlcTypeByVersionGuid(versionGuid, m_ProxyBlk.Block.FCpu) != null)
            {
                // check compliance with expected signature
                this.CheckComplianceBetweenBlockAndDescr(versionGuid);
            }
        }

        /// <summary>
        /// Fetches the library copy of the block by version GUID for the controller target and
        /// finds the program block with the same block type and name. It logs
        /// S7FCO_FLIBBLK_CALLED_BLK_DOESNT_EXIST when their block numbers differ or their checksums
        /// fail ComplySignatures. Nothing is compared when the program block is missing, invalid or
        /// not an F block.
        /// </summary>
        private void CheckComplianceBetweenBlockAndDescr(System.Guid versionGuid)
        {
            IFCpu fCpu = m_ConsistencyCheck.Program.GetControllerTarget();
            ILibraryKnowHow knowHow = m_ConsistencyCheck.KnowHow;

            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject plBlock = m_ConsistencyCheck.CompileFactory.FailsafeLibraryService.ClassicService.GetBlockWithTypeOfCompiler(
                versionGuid.ToString(),
                fCpu, 
                "Siemens.Simatic.IECPL",
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcOthers,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcOthers);

            IOfflineBlockBase offBlock = m_ConsistencyCheck.CompileFactory.FailsafeObjectFactory.Create<IOfflineBlockBase>(plBlock.CoreObject);
            // The expected signature is keyed by the library block's header author and name, not
            // by the proxy's. It may be null, and then only an exact checksum match is accepted.
            IFailsafeKnowHowBlockSignatures expectedSignature = this.GetExpectedSignature(versionGuid, knowHow, offBlock.HeaderAuthor, offBlock.HeaderName);
            // A missing program block leaves inProgBlock null, and the type tests below then skip
            // the comparison.
            IOfflineBlockBase inProgBlock = m_ConsistencyCheck.Program.GetBlock(offBlock.BlockType, offBlock.Name);
            if (                 
                    (inProgBlock is IFBlock) &&
                    inProgBlock.IsValid &&
                    (offBlock is IFBlock)                  
                    )
            {
                int blockNumberLibrary = offBlock.BlockNumber;
                int blockNumberProg = inProgBlock.BlockNumber;
                
                // The two defaults differ, so a side without a loadable binary never equals the
                // other by default. For example, if neither side has a binary, "1" is compared
                // with "0" and the result must come from the signature comparison.
                string crcInLib = "0";
                string crcInProg = "1";

                ILoadableBinary loadableblock = (offBlock as IFBlock).LoadableBlockBinary as ILoadableBinary;

                // Only a program block that has a loadable binary replaces the default program
                // checksum.
                if (inProgBlock.HasBlockLoadableBinary)
                {  
                    crcInProg = inProgBlock.Checksum;
                }

                if (loadableblock != null)
                {
                    crcInLib = (loadableblock as IClassicLoadableBinary).Checksum;
                }


                // Either condition alone is enough: a block number of 5 in the library against 6
                // in the program fails even when the checksums agree.
                if ((blockNumberLibrary != blockNumberProg) ||
                     !ComplySignatures(crcInProg, crcInLib, expectedSignature)                     
                    )
                {
                    // The message names the proxy block and the library block.
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_FLIBBLK_CALLED_BLK_DOESNT_EXIST", m_ProxyBlk.Block, new object[] { m_ProxyBlk.BlockWithoutShadow.Name, offBlock.Name });
                }
            }
        }

        /// <summary>
        /// Returns the signatures recorded in the library know-how for the given author and block
        /// name, using the GUID's default string form as the key. Returns null when the author
        /// entry or the block entry is not found.
        /// </summary>
        private IFailsafeKnowHowBlockSignatures GetExpectedSignature(System.Guid versionGuid, ILibraryKnowHow libKnowhow, string author, string name)
        {
            IFailsafeKnowHowBlockSignatures signatures = null;

            IFailsafeLibDescr libdescr = libKnowhow.GetFLibDescrByAuthor(author);
            if (libdescr != null)
            {
                IFailsafeLibBlkDescr libblockdescr = libdescr.GetFLibBlkDescrByName(name, versionGuid.ToString());
                if (libblockdescr != null)
                {
                    signatures = libblockdescr.Signatures;                    
                }               
            }

            return signatures;
        }

        /// <summary>
        /// Accepts the program checksum if it equals the library checksum, or if it equals either
        /// expected signature written as "0x" followed by upper-case hex digits padded to at least
        /// four. For an integer signature of 171 the text is "0x00AB", so a program checksum of
        /// "0x00AB" complies. Without an expected signature, only the direct equality counts.
        /// </summary>
        private bool ComplySignatures(string crcInProg, string crcInLib, IFailsafeKnowHowBlockSignatures expectedSig)
        {
            if (crcInProg == crcInLib)
            {
                return true;
            }

            if (expectedSig != null)
            {
                // Both formatted signatures are compared only against the program checksum, never
                // against the library checksum.
                string SigProgWithoutF = string.Format("0x{0:X04}", expectedSig.BlockSignatureWithF);
                string SigLibWithoutF = string.Format("0x{0:X04}", expectedSig.BlockSignatureWithoutF);
                if (crcInProg == SigProgWithoutF || crcInProg == SigLibWithoutF)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the F language.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        private void CheckFLanguage(IFailsafeProxyBlock proxy)
        {
            // The classic block helper must recognise the block as an F proxy; otherwise an
            // invalid-block-call error naming the block is logged.
            if (!m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().IsFProxy(proxy.BlockWithoutShadow))
            {
                string Fname = proxy.BlockWithoutShadow.Name;
                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_NO_VALID_BLOCK_CALL", proxy.BlockWithoutShadow, new object[] { Fname });
            }
        }

        /// <summary>
        /// Checks the F instructions.
        /// </summary>
        private void CheckFInstructions()
        {
            if (m_ProxyBlk != null)
            {
                foreach (FNet network in m_ProxyBlk.Nets)
                {
                    // One-channel networks are checked only for parameter-range restrictions, and
                    // only while the library-proxy check is active. Every other network gets the
                    // full per-instruction check.
                    if (network.IsOneChannelNW() && m_ConsistencyCheck.GetFLibProxyCheckActive())                    
                    {
                        this.CheckNotRelevantNetworkRestrictions(network);
                    }
                    else
                    {
                        // The visited list is created anew for each network, so a node that occurs
                        // twice in one network's node collection is checked only once.
                        var alreadyChecked = new List<FNode>();

                        foreach (FNode node in network.Nodes)
                        {
                            var check = true;

                            if (alreadyChecked.Contains(node))
                            {
                                check = false;
                            }
                            else
                            {
                                alreadyChecked.Add(node);
                            }

                            if (check)
                            {
                                // Each node is checked against the runtime group passed to Check,
                                // which may be null.
                                m_InstructionChecker.Check(node, this.GetCurFAlg());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the F communication blocks calling sequence
        /// First Real F-Send then Real F-Receive have to called
        /// </summary>
        private void CheckCommunicationBlocksCallingSequence()
        {
            // sndNetNumber is the network number of the latest F-Send call. beforeRcvBlockCall
            // marks a non-empty network in which no F-Receive has appeared yet. checkRcvOrder
            // stays true only while receives are still allowed. It becomes false at the first
            // F-Send, at the first other node IsPinPreConnected accepts, or at the end of a
            // non-empty network without a receive. rcvOrderError makes the receive-order error
            // appear only once. sndOrderError marks a send-order error waiting to be reported.
            int sndNetNumber = 0;
            bool beforeRcvBlockCall = false;
            bool checkRcvOrder = true;
            bool rcvOrderError = false;
            bool sndOrderError = false;
            // Instance DB names seen in F-Send or F-Receive calls across the whole block, used to
            // detect one instance DB serving two calls.
            Dictionary<string, IFDataBlock> communicationDbs = new Dictionary<string, IFDataBlock>();
            if (m_ProxyBlk != null)
            {
                foreach (FNet network in m_ProxyBlk.Nets)
                {
                    if (network.Nodes.Count > 0)
                    {
                        beforeRcvBlockCall = true;
                    }

                    foreach (FNode fNode in network.Nodes)
                    {
                        bool processedInstruction = false;
                        if (fNode.IsCallOperation())
                        {
                            bool isDbCall;
                            IFBlock calledBlock = fNode.GetCalledBlock(out isDbCall);
                            if (calledBlock != null)
                            {
                                FailsafeBlockType calledBlockType = m_ConsistencyCheck.GetS7FBlkType(calledBlock);
                                if (calledBlockType == FailsafeBlockType.FSend || calledBlockType == FailsafeBlockType.FReceive)
                                {
                                    // only add none multiinstance db
                                    if (!isDbCall)
                                    {
                                        IFDataBlock idb = fNode.GetIDB();
                                        if (idb != null)
                                        {
                                            string dbName = idb.Name;
                                            IFDataBlock alreadyUsed;
                                            // The first use of a name is kept; each later call
                                            // with the same DB name logs an error naming the
                                            // called block and the DB.
                                            if (communicationDbs.TryGetValue(dbName, out alreadyUsed))
                                            {
                                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_FCOMMUNICATION_IDB_MULTIPLE_USED", network, 0, new object[] { calledBlock.Name, dbName });
                                            }
                                            else
                                            {
                                                communicationDbs[dbName] = idb;
                                            }                                            
                                        }
                                    }
                                    
                                    // A receive ends this network's before-receive state and is
                                    // excluded from the IsPinPreConnected test below, so it cannot
                                    // itself close the receive section.
                                    if (calledBlockType == FailsafeBlockType.FReceive)
                                    {
                                        beforeRcvBlockCall = false;
                                        processedInstruction = true;
                                    }

                                    // Once the section is closed, the first late receive logs the
                                    // receive-order error, and a waiting send-order error is
                                    // logged at the same network. For example, an F-Send in
                                    // network 1 and an F-Receive in network 2 log both
                                    // S7FCO_ERR_RCV_ORDER and S7FCO_ERR_SEND_ORDER at network 2.
                                    if (calledBlockType == FailsafeBlockType.FReceive && !checkRcvOrder)
                                    {
                                        if (!rcvOrderError)
                                        {
                                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_RCV_ORDER", network, 0);
                                            rcvOrderError = true;
                                        }
                                        
                                        if (sndOrderError)
                                        {
                                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_SEND_ORDER", network, 0);
                                            sndOrderError = false;
                                        }
                                    }
                                    else if (calledBlockType == FailsafeBlockType.FSend)
                                    {
                                        // A send closes the receive section and sets a send-order
                                        // error that is reported once a later non-empty network
                                        // follows.
                                        sndNetNumber = network.NetNum;
                                        sndOrderError = true;
                                        checkRcvOrder = false;
                                    }
                                }
                            }
                        }

                        // Any other node, including calls to non-communication blocks, closes the
                        // receive section unless IsPinPreConnected returns false for it. Only
                        // unnegated Bool constants and negated operands may therefore appear in
                        // the receive section without closing it.
                        if (!processedInstruction && IsPinPreConnected(fNode))
                        {
                            checkRcvOrder = false;
                        }
                    }

                    // A non-empty network that held no receive ends the receive section. For
                    // example, a receive in network 1, only logic in network 2 and a receive in
                    // network 3 report the receive-order error at network 3.
                    if (checkRcvOrder && beforeRcvBlockCall)
                    {
                        checkRcvOrder = false;
                    }

                    // Sends must sit in the last non-empty network. A send in network 3 followed
                    // by a non-empty network 4 reports the send-order error at network 4, while
                    // empty later networks are ignored and the send's own network is excluded by
                    // the number comparison.
                    if (sndOrderError && network.Nodes.Count > 0 && network.NetNum > sndNetNumber)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_SEND_ORDER", network, 0);
                        sndOrderError = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for null, for a Bool constant that is not negated, and for a
        /// negated-operand gate, because &amp;&amp; binds before ||. Returns true for every other
        /// node, and the calling-sequence check treats true as a node that ends the receive
        /// section.
        /// </summary>
        private bool IsPinPreConnected(FNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (node.Node.GateType == GateType.TConstantBool && !node.Node.Negated ||
                            node.Node.GateType == GateType.TNegOperand)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Checks the F-P&B interface F restrictions.
        /// </summary>
        private void CheckFPBInterfaceFRestrictions()
        {
            // Only the global check type applies this rule.
            if (m_ConsistencyCheck.GetCheckType() == FConsistencyCheck.CheckType.Global)
            {
                // Check only for Main Safety (because OB calls are global restricted)
                if (m_ProxyBlk != null)
                {
                    // Applies to the program proxy of the current runtime group, or to any proxy
                    // when no runtime group is given.
                    if (m_CurFAlg == null || m_ProxyBlk == m_CurFAlg.ProgramProxy)
                    {
                        // Any input, output or in/out member, or for an FC any non-void return
                        // member, counts as an interface and leads to one error for the block.
                        var intrfIsExist = false;

                        IMemberView view = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetMemberView(m_ProxyBlk.Block);
                        IMemberContainer container = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(view, Section.Input);
                        if (container.Children.Count != 0)
                        {
                            intrfIsExist = true;
                        }

                        container = m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(view, Section.Output);
                        if (container.Children.Count != 0)
                        {
                            intrfIsExist = true;
                        }

                        container = m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(view, Section.InOut);
                        if (container.Children.Count != 0)
                        {
                            intrfIsExist = true;
                        }

                        // Return members of type Void do not count, so an FC that returns Void and
                        // has no other parameters passes.
                        if (m_ProxyBlk.Block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.BcFunc)
                        {
                            container = m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(view, Section.Return);
                            if (container != null && container.Children != null)
                            {
                                foreach (IMember param in container.Children)
                                {
                                    if (param.TypeData.OperandType != TypeClass.TcVoid)
                                    {
                                        intrfIsExist = true;
                                    }
                                }
                            }
                        }

                        if (intrfIsExist)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_NO_INTERFACE_FOR_UPPER_FPROXY_ALLOWED", m_ProxyBlk.BlockWithoutShadow, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the f related interface restrictions.
        /// </summary>
        /// <param name="proxyBlk">The proxy BLK.</param>
        private void CheckInterfaceFRestrictions(F_ProxyBlock proxyBlk)
        {
            // Walks the top-level members of the proxy block's interface view;
            // CheckParamInterfaceFRestrictions then recurses into sections and nested members.
            var view = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetMemberView(proxyBlk.Block);
            foreach (IMember param in view.Children)
            {
                if (param != null)
                {
                    this.CheckParamInterfaceFRestrictions(param);
                }
            }
        }

        /// <summary>
        /// Checks the F related interface restrictions.
        /// </summary>
        /// <param name="dataBlk">The BLK.</param>
        private void CheckInterfaceFRestrictions(IFDataBlock dataBlk)
        {
            // Same walk over the data block's member view, reported against the data block because
            // m_ProxyBlk is null in that path.
            var view = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetMemberView(dataBlk);

            foreach (IMember param in view.Children)
            {
                if (param != null)
                {
                    this.CheckParamInterfaceFRestrictions(param);
                }
            }
        }

        /// <summary>
        /// Logs an error when a multi-instance member is an F-Send or F-Receive block. The block
        /// type is found by resolving the member's external block logic to an offline block and
        /// asking the consistency check for its F block type.
        /// </summary>
        private void CheckParamInterfaceSendRcvMInst(IMember param)
        {
            var paramName = param.Name;
            if (param.TypeData.OperandType == TypeClass.TcMInstance)
            {
                IIECPLObject complPlObject;
                IFailsafeProgram failsafeProgram = m_ProxyBlk != null ? m_ProxyBlk.Program : null;
                // Keeps its default value when no proxy program exists or the block logic cannot
                // be resolved.
                FailsafeBlockType fBlkType = 0;
                if (failsafeProgram != null)
                {
                    complPlObject = param.TypeData.GetExternalBlockLogic();
                    if (complPlObject != null && complPlObject.CoreObject != null)
                    {
                        var classicService = m_ConsistencyCheck.FailsafeObjFactory;
                        IOfflineBlockBase proxyBlk = classicService.Create<IOfflineBlockBase>(complPlObject.CoreObject);
                        if (proxyBlk != null)
                        {
                            fBlkType = m_ConsistencyCheck.GetS7FBlkType(proxyBlk);
                        }
                    }
                }

                if (fBlkType == FailsafeBlockType.FSend || fBlkType == FailsafeBlockType.FReceive)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_FCOM_BLKS_MUSTNT_BE_DECLARED_MULTIINST", m_ProxyBlk.BlockWithoutShadow, paramName);
                }
            }
        }


        /// <summary>
        /// Checks the f related interface restrictions.
        /// </summary>
        /// <param name="param">The Param.</param>
        private void CheckParamInterfaceFRestrictions(IMember param)
        {
            if (param != null)
            {
                // Sections and the root are not checked themselves, since they only hold members,
                // but the recursion below still descends into them.
                if (!param.IsSection && !(param is IMemberRoot))
                {
                    var paramName = param.Name;
                    this.CheckParamInterfaceSendRcvMInst(param);
                    IFBlock checkBlock = null;
                    if (m_ProxyBlk != null)
                    {
                        checkBlock = m_ProxyBlk.BlockWithoutShadow;
                    }
                    else if (m_DataBlock != null)
                    {
                        checkBlock = m_DataBlock;
                    }
                    // A data type that is not allowed is tolerated in a library proxy's interface.
                    // In any other block it logs an error with the member name and the type's
                    // display name.
                    if (!m_ConsistencyCheck.CanUseDataType(param.TypeData.OperandType) && !m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().IsFLibProxy(checkBlock))
                    {
                        string typeName = param.TypeData.DisplayName;
                        string paramNameForErr = param.Name;
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_INVALID_DATATYPE_IN_BLK_INTERFACE", checkBlock, new object[] { paramNameForErr, typeName });
                    }

                    // Names of up to 127 characters pass; a 128-character name logs an error.
                    if (paramName.Length > 127)
                    {
                        string paramNameForErrMsg = paramName;
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_INTERFACE_VARIABLE_NAME_TOO_LONG", checkBlock, new object[] { paramNameForErrMsg });
                    }
                }

                // check structures, arrays and FBs
                if (param.Children != null && param.Children.Count > 0)
                {
                    // Descends into sections and into structures or arrays, but not into
                    // multi-instance members. For a section, the short-circuit skips reading
                    // TypeData.
                    if (param.IsSection || (param != null && param.TypeData.OperandType != TypeClass.TcMInstance))
                    {
                        foreach (IMember member in param.Children)
                        {
                            this.CheckParamInterfaceFRestrictions(member);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Layout check for a DB used as a communication DB. Static members must be declared with
        /// Bool first, then Byte or Word, then DWord, DInt or Real, and any other type logs a
        /// not-allowed-type error. The check also caps the Bool count at 128, requires it to be a
        /// multiple of 16, and caps the total size at 100 bytes.
        /// </summary>
        private void CheckPBKComDBInterfaceRestrictions(IFDataBlock dataBlk)
        {
            IFailsafeInternProgram intProg = m_ConsistencyCheck.Program as IFailsafeInternProgram;
            if (intProg != null)
            {
                if (intProg.IsDBUsedAsCommunicationDB(dataBlk))
                {
                    var view = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetMemberView(dataBlk);
                    IMemberContainer container = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(view, Section.Static);
                    // bytes accumulates each member's BitSize, so it holds bits and is divided by
                    // 8 below. The three counters record how many members of each type group have
                    // been seen so far.
                    int bytes = 0;
                    int boolCount = 0;
                    int integerWyteCount = 0;
                    int stringCharCount = 0;
                    if (container != null && container.Children != null)
                    {
                        foreach (IMember member in container.Children)
                        {
                            string typeName = member.TypeData.DisplayName;
                            string memberName = member.Name;

                            // A positive value means a member of an earlier group follows one of a
                            // later group. For example, Bool, Word, Bool gives 1 at the second
                            // Bool, because integerWyteCount is already 1.
                            int tripleDataBlocker = 0;
                            switch (member.TypeData.OperandType)

                            {
                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcBool:
                                    boolCount++;
                                    tripleDataBlocker = integerWyteCount + stringCharCount;
                                    break;
                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcByte:
                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcWord:
                                    integerWyteCount++;
                                    tripleDataBlocker = stringCharCount;
                                    break;
                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcDWord:
                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcDInt:
                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TcReal:
                                    stringCharCount++;
                                    break;
                                // Types that are not allowed are reported but leave the order
                                // check untouched, and their size is still added.
                                default:
                                    string paramid = memberName + " " + member.Name;
                                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE", dataBlk, new object[] { paramid, typeName });
                                    break;
                            }

                            // The loop stops at the first order error, so later members are
                            // neither counted nor sized, and the limit checks below run on the
                            // partial totals.
                            if (tripleDataBlocker > 0)
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER", dataBlk, new object[] { memberName, member.Name });
                                break;
                            }

                            bytes += (int)member.TypeData.BitSize;
                        }

                        // 130 Bools exceed this limit and, because 130 is not a multiple of 16,
                        // also fail the next check.
                        if (boolCount > 128)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_PBK_DB_BOOL_COUNT_LIMIT_EXCEEDED", dataBlk, null);
                        }

                        // Zero Bools pass, since 0 is a multiple of 16, while 20 Bools fail.
                        if (boolCount % 16 != 0)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_PBK_DB_BOOL_DECLARATION_COUNT_NO_MULTIPLE_OF_WORD", dataBlk, null);
                        }
                    }

                    // 808 bits give 101 bytes and log the error, while 800 bits give exactly 100
                    // and pass. This check also runs when the static section is missing, with
                    // bytes still 0.
                    if ((float)(bytes / 8f) > 100)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_PBK_DB_100_BYTE_DECLARATION_LIMIT_EXCEEDED", dataBlk, null);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the F-C output initialisations.
        /// </summary>
        private void CheckFCOutputInitialisations()
        {
            // -2 means no limit found yet. It becomes the network number of the first network
            // containing a set flip-flop, a reset flip-flop or a move, or the network count when
            // no network contains one.
            var const_LAST_NW_REACH_OUTPUT_INITIALIZATION = -2;
            if (m_ProxyBlk != null)
            {
                // Only FCs are checked.
                if (m_ProxyBlk.Block.BlockType == BlockClass.BcFunc)
                {
                    List<IFailsafeNet> netList = m_ProxyBlk.Nets;
                    int lastNetwork = netList.Count;

                    foreach (FNet parsedNetwork in netList)
                    {
                        if (parsedNetwork.ContainsInstrType(GateType.TFlipFlopS)
                           || parsedNetwork.ContainsInstrType(GateType.TFlipFlopR)
                          || parsedNetwork.ContainsInstrType(GateType.TMoveOperand))
                        {
                            const_LAST_NW_REACH_OUTPUT_INITIALIZATION = parsedNetwork.NetNum;
                            break;
                        }
                    }

                    if (const_LAST_NW_REACH_OUTPUT_INITIALIZATION < 0)
                    {
                        const_LAST_NW_REACH_OUTPUT_INITIALIZATION = lastNetwork;
                    }

                    var view = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetMemberView(m_ProxyBlk.Block);
                    IMemberContainer container = this.m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(view, Section.Output);
                    if (container != null && container.Children != null)
                    {
                        foreach (IMember outParam in container.Children)
                        {
                            // Each output must first be initialised at or before the limit, and 0
                            // means it is never initialised. If the first move is in network 3, an
                            // output first written in network 4 warns and one first written in
                            // network 3 passes. With no such network and five networks, any
                            // initialisation in networks 1 to 5 passes.
                            int networkInit = this.GetNetworkNrOfFirstParamInitialisation(outParam);
                            if (networkInit == 0 || networkInit > const_LAST_NW_REACH_OUTPUT_INITIALIZATION)
                            {
                                string paramName = outParam.Name;
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning, "S7FCO_WARN_FC_OUTPARAM_NOT_INITIALISED", m_ProxyBlk.BlockWithoutShadow, paramName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the 1-based position of the first network containing a node that initialises the
        /// parameter, or 0 when no network does. Static and temp input nodes with a CompileRun of 1
        /// or more are skipped. Positions follow enumeration order and include empty networks.
        /// </summary>
        private int GetNetworkNrOfFirstParamInitialisation(IMember param)
        {
            int netCount = 0;
            if (m_ProxyBlk != null)
            {
                foreach (FNet network in m_ProxyBlk.Nets)
                {
                    foreach (FNode fNode in network.Nodes)
                    {
                        bool parseNode = true;
                        if (fNode.Node.GateType == GateType.TStaticInput || fNode.Node.GateType == GateType.TTempInput)
                        {
                            if (fNode.CompileRun >= 1)
                            {
                                parseNode = false;
                            }
                        }

                        if (parseNode && fNode.IsParamInitialized(param))
                        {
                            // Networks starting with 1
                            return netCount + 1;
                        }
                    }
                    netCount++;
                }
            }

            return 0;
        }

        /// <summary>
        /// Get current runtime group
        /// </summary>
        /// <returns>current runtime group</returns>
        private FailsafeRuntimegroup GetCurFAlg()
        {
            return this.m_CurFAlg;
        }

        /// <summary>
        /// Logs a programming error for the parameter's standard identifier when its operand range
        /// is one of the four Q ranges listed, or when the proxy reports the identifier as used in
        /// a relevant network. Parameters without a standard identifier are ignored.
        /// </summary>
        private void CheckNotRelevantNetworkParam(FNet network, F_Param param)
        {
            IIdent szIdent = null;
            if (param!= null && param.StdParam != null)
            {
                szIdent = param.StdParam;
            }

            if (szIdent!= null)
            {                
                OperandRange range = F_Param.GetRange(szIdent);

                var paramIsUsedInLoadVersionPart = (range == OperandRange.QInputRange ||
                    range == OperandRange.QOutputRange ||
                    range == OperandRange.QRangeAReDW ||
                    range == OperandRange.QRangeIReDW);

                // && binds before ||, so a Q-range operand logs the error even when there is no
                // proxy.
                if (paramIsUsedInLoadVersionPart || m_ProxyBlk != null && m_ProxyBlk.IsParamUsedInRelevantNetwork(szIdent))                
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_FLIBPROXY_PROGRAMMING_ERROR", network, 0, szIdent.Display());
                }
            }
        }

        /// <summary>
        /// Used for one-channel networks: every in, out, operand and in/out parameter of each node
        /// goes to CheckNotRelevantNetworkParam. As in GetNetworkNrOfFirstParamInitialisation,
        /// static and temp input nodes with a CompileRun of 1 or more are skipped.
        /// </summary>
        private void CheckNotRelevantNetworkRestrictions(FNet network)
        {
            foreach (FNode fNode in network.Nodes)
            {
                bool parseNode = true;
                if (fNode.Node.GateType == GateType.TStaticInput || fNode.Node.GateType == GateType.TTempInput)
                {
                    if (fNode.CompileRun >= 1)
                    {
                        parseNode = false;
                    }
                }

                if (parseNode)
                {
                    int count;
                    F_Param param;

                    //Get In Params and CheckRangeCondition
                    count = fNode.GetInParamCount();
                    for (int i = 0; i < count; i++)
                    {
                        param = fNode.GetInParam(i);
                        this.CheckNotRelevantNetworkParam(network, param);
                    }

                    //Get Out Params and CheckRangeCondition
                    count = fNode.GetOutParamCount();
                    for (int i = 0; i < count; i++)
                    {
                        param = fNode.GetOutParam(i);
                        this.CheckNotRelevantNetworkParam(network, param);
                    }

                    //Get Op Params and CheckRangeCondition
                    count = fNode.GetOpParamCount();
                    for (int i = 0; i < count; i++)
                    {
                        param = fNode.GetOpParam(i);
                        this.CheckNotRelevantNetworkParam(network, param);
                    }

                    //Get InOut Params and CheckRangeCondition
                    count = fNode.GetInoutParamCount();
                    for (int i = 0; i < count; i++)
                    {
                        param = fNode.GetInOutParam(i);
                        this.CheckNotRelevantNetworkParam(network, param);
                    }
                }
            }
        }
    }
}
