/*
 * Runs safety-program semantic checks on F communication block calls, and on the nodes wired to
 * them, for the current node of an ISemanticContext, collecting errors and warnings. Check first
 * finds or creates the SemanticNetworkInfo for the current network in the context's shared
 * NetworkInfos list, so later nodes of the same network reuse it. For call nodes it also
 * classifies that network as send, receive, caller or simple. The other checks read this network
 * info, the analyzer's call infos and wirings, and the CPU and library-version services, and each
 * appends entries to one result list that is rebuilt on every Check call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Analyzers;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Plain;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Handles True/False Plausibility of outputs of communication block instructions
    /// </summary>
    internal class CheckFComBlocks : ISemanticRule
    {
        /// <summary>
        /// Answers whether a LADDR value addresses a GSD IO device, and whether a service pack
        /// feature is installed.
        /// </summary>
        private readonly IFCpuInfo m_CpuInfo;
        /// <summary>
        /// Replaced on every Check call, so an instance can only collect results for one node at a
        /// time.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
        /// <summary>
        /// Provides display version strings such as "V3.0" for library blocks;
        /// IsDisplayVersionGreaterOrEqual30 parses them.
        /// </summary>
        private readonly ILibraryDisplayVersionSerivce m_LibraryDisplayVersionService;

        /// <summary>
        /// Information about the network in which the current node is located
        /// </summary>
        private SemanticNetworkInfo m_NetworkInfoCurrentNode;

        /// <summary>
        /// Name of the source block parameter DP_DP_ID
        /// </summary>
        private const string SendRcvDpId = "DP_DP_ID";

        /// <summary>
        /// Name of the source block parameter LADDR
        /// </summary>
        private const string SendRcvDpLaddr = "LADDR";

        /// <summary>
        /// Name of the source block parameter ID
        /// </summary>
        private const string SendRcvS7Id = "ID";

        /// <summary>
        /// Name of the source block parameter R_ID
        /// </summary>
        private const string SendRcvS7Rid = "R_ID";

        /// <summary>
        /// Returns the network type of the caller of <see cref="Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFLibraryBlock"/>
        /// </summary>
        private readonly IDictionary<FBlockExtensions.BlockName, NetworkType> m_CommBlockCallerNetworkTypes =
            new Dictionary<FBlockExtensions.BlockName, NetworkType>
            {
                { FBlockExtensions.BlockName.FSendDp, NetworkType.SendDpCaller },
                { FBlockExtensions.BlockName.FRcvDp, NetworkType.RcvDpCaller }
            };

        /// <summary>
        /// CheckINS3: FCom block gets special treatment
        /// </summary>
        /// <param name="cpuInfo"></param>
        /// <param name="libraryDisplayVersionSerivce">The <see cref="ILibraryDisplayVersionSerivce"/>.</param>
        public CheckFComBlocks(IFCpuInfo cpuInfo, ILibraryDisplayVersionSerivce libraryDisplayVersionSerivce)
        {
            // Both dependencies are only stored; a null value would fail later in the hardware
            // identifier or version checks.
            m_CpuInfo = cpuInfo;
            m_LibraryDisplayVersionService = libraryDisplayVersionSerivce;
        }

        /// <summary>
        /// The steps run in a fixed order. The network info must be updated first, because the
        /// comm-block and send checks read m_NetworkInfoCurrentNode.
        /// </summary>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            // A fresh list per call, so entries from a previous node never leak into this result.
            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            UpdateNetworkInfo();

            // The IDB and hardware-identifier checks need a call node whose network is a direct
            // comm block call; other nodes skip both.
            if (context.CurrentNode.IsCall && m_NetworkInfoCurrentNode.IsCommBlockDirectCall())
            {
                // 1065
                CheckIdbOfCommBlock();

                // 1066
                CheckHwIdentifier();
            }

            // 949
            CheckSendAfterReturn();

            // Wiring checks apply to operand nodes wired into a block, not to the call nodes
            // themselves.
            if (!context.CurrentNode.IsCall)
            {
                // 1521
                CheckFSendRcv();
            }

            // Unlike the first block, this has no IsCall test; CheckPlainOutputForEqualDataType
            // does nothing if the current node has no call info.
            if (m_NetworkInfoCurrentNode.IsCommBlockDirectCall())
            {
                // 1522
                CheckPlainOutputForEqualDataType();
            }

            // Runs for every node, call or not, and scans the node's outputs, inputs and in-outs.
            CheckAccessConstraintsToDpDpId();

            return m_Result;
        }

        /// <summary>
        /// Warns when the call has no LADDR input. A constant LADDR that is only read goes to the
        /// configuration checks. Any other LADDR wiring gets no message here.
        /// </summary>
        private void CheckHwIdentifier()
        {
            var callNode = m_Context.CurrentNode;

            var laddrInput = GetLaddrInput(callNode);

            SemanticCallInfo callInfo;
            // Without call info there is no block name for the message, so nothing is reported.
            if (!m_Context.Analyzer.CallInfos.TryGetValue(callNode, out callInfo))
            {
                return;
            }

            if (laddrInput != null)
            {
                if (laddrInput.HasIdent && laddrInput.Ident.IsAnyKindContaining(IdentKind.Constant) &&
                    laddrInput.XRefLocation.AccessKind == CrossRefAccessKind.Read)
                {
                    // Only a read constant is evaluated, because only then is the hardware
                    // identifier known at compile time.
                    var laddrValue = ((IConstantWrapper)laddrInput.Ident).ConstantValue.DintVal;
                    CheckForFaultyConfigurations(laddrValue, callNode, callInfo);
                }
            }
            else
            {
                AddHwIdentifierEntry(callNode, callInfo);
            }
        }

        private void CheckAccessConstraintsToDpDpId()
        {
            var node = m_Context.CurrentNode;

            // Outputs come first, then inputs and in-outs, so feedback for a node appears in that
            // order.
            foreach (var child in node.Connections.Outputs.Concat(node.Connections.InputsAndInOuts))
            {
                CheckAccessContraintsToDpDpIdInOuts(child);
            }
        }

        private void CheckAccessContraintsToDpDpIdInOuts(IFNode node)
        {
            IFInstanceDataBlock instanceDataBlockOfAccessedCommBlock;
            // The analyzer decides whether the node reads or writes the DP_DP_ID member of a comm
            // block's instance DB, and returns that DB for the message text.
            if (m_Context.Analyzer.IsAccessToDpDpIdOfCommBlock(node, out instanceDataBlockOfAccessedCommBlock))
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                        m_Context.Section,
                                        MessageClass.Error,
                                        FeedbackMessage.WRONG_ACCESS_TO_DP_DP_ID_MEMBER,
                                        m_Context.CurrentFBlock,
                                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                        instanceDataBlockOfAccessedCommBlock.BlockName,
                                        node.Ident.Member.Name);
                m_Result.Add(feedback);
            }
        }

        /// <summary>
        /// Only addresses of GSD IO devices are checked further; the ushort cast keeps just the low
        /// 16 bits, so 65537 would be looked up as 1.
        /// </summary>
        private void CheckForFaultyConfigurations(int laddr, IFNode node, SemanticCallInfo callInfo)
        {
            if (!m_CpuInfo.IsGsdIoDevice(m_Context.CurrentCpu.ExtractEncapsulatedCoreObject(), (ushort)laddr))
            {
                return;
            }

            // If the cover cache maps the address to itself, a warning says the hardware
            // identifier does not exist. Otherwise the service-pack check decides whether to
            // report an error.
            var area = m_Context.CurrentPlainTree.CoverCache.GetAssociatedHwIdentifier(laddr);

            if (area == laddr)
            {
                AddHwIdentifierEntry(node, callInfo);
                return;
            }

            CheckV14GsdDevice(node, callInfo);
        }

        private void CheckV14GsdDevice(IFNode node, SemanticCallInfo callInfo)
        {
            if (IsDeviceInV14())
            {
                AddV14Message(node, callInfo);
            }
        }

        /// <summary>
        /// True when the given service pack feature is not installed; only then is the
        /// NO_GSD_DEVICE_INSIDE_S7_1500 error added.
        /// </summary>
        private bool IsDeviceInV14()
        {
            return !m_CpuInfo.IsServicePackFeatureInstalled("14.0.1.0", "2.0.0.0.0");
        }

        private static IFNode GetLaddrInput(IFNode node)
        {
            // SingleOrDefault returns null when no input is LADDR, and throws if more than one
            // input carries that destination type.
            return node.Connections.Inputs.SingleOrDefault(t => t.DestType == PlainDestInfo.Laddr);
        }

        private void AddV14Message(IFNode node, SemanticCallInfo callInfo)
        {
            var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                    m_Context.Section,
                                    MessageClass.Error,
                                    FeedbackMessage.NO_GSD_DEVICE_INSIDE_S7_1500,
                                    m_Context.CurrentFBlock,
                                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                    MessageParameters(callInfo));
            m_Result.Add(feedback);
        }

        private void AddHwIdentifierEntry(IFNode node, SemanticCallInfo callInfo)
        {
            var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                    m_Context.Section,
                                    MessageClass.Warning,
                                    FeedbackMessage.HARDWARE_IDENTIFIER_NOT_EXISTING,
                                    m_Context.CurrentFBlock,
                                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                    MessageParameters(callInfo));
            m_Result.Add(feedback);
        }

        /// <summary>
        /// The instance DB name is preferred, so a call with IDB "DB5" reports "DB5"; without an
        /// IDB, the called block's name is used.
        /// </summary>
        private static string MessageParameters(SemanticCallInfo callInfo)
        {
            return callInfo.IdbOfCalledBlock != null ? callInfo.IdbOfCalledBlock.Name : callInfo.CalledBlock.Name;
        }


        /// <summary>
        /// INS 32
        /// Check if for each output of FSend_S/FRcv_S the correct output type is used
        /// </summary>
        private void CheckPlainOutputForEqualDataType()
        {
            var callNode = m_Context.CurrentNode;

            SemanticCallInfo callInfo;
            // The TryGetValue result is ignored; a missing entry leaves callInfo null, and the
            // null test below handles that.
            m_Context.Analyzer.CallInfos.TryGetValue(callNode, out callInfo);

            if (callInfo != null)
            {
                CheckOutputs(callNode, callInfo);
            }
        }

        /// <summary>
        /// Get data type of output parameter Done/Valid
        /// </summary>
        /// <param name="callNode">Call node of FSend_S/FRcv_S</param>
        /// <param name="callInfo">Information about the call node</param>
        private void CheckOutputs(IFNode callNode, SemanticCallInfo callInfo)
        {
            // Outputs are paired with interface output members by position, so the call's outputs
            // must be in interface order and must not outnumber the members.
            var outSection = callInfo.CalledBlock.BlockInterface.GetInterfaceSection(Section.Output);
            for (var index = 0; index < callNode.Connections.Outputs.Count(); index++)
            {
                var outputNode = callNode.Connections.Outputs.ElementAt(index);
                var outputMember = outSection.Children.ElementAt(index);
                if (outputNode.HasIdent)
                {
                    // The data types are compared as strings with case ignored, so type names that
                    // differ only in case count as equal.
                    var isEqual = String.Equals(outputMember.TypeData.ToString(), outputNode.Ident.OperandType.ToString(), StringComparison.InvariantCultureIgnoreCase);

                    // Outputs named in StandardParameters are exempt, so a mismatch there is never
                    // reported.
                    if (!isEqual && !IsIrrelevantMember(callInfo.StandardParameters, outputMember))
                    {
                        var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                                m_Context.Section,
                                                MessageClass.Error,
                                                FeedbackMessage.PARAM_IDENT_SYMBOL_UNEQUAL,
                                                m_Context.CurrentFBlock,
                                                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(outputNode),
                                                outputMember.Name,
                                                callInfo.CalledBlock.BlockName,
                                                Convert.ToString(outputMember.TypeData));

                        m_Result.Add(feedback);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the intersection of standard parameter and interface member is not empty.
        /// </summary>
        /// <param name="standardMemberNames">Where DB_NO is only allowed for fail safe IDB</param>
        /// <param name="interfaceMemberByNode">Name of terminal node</param>
        /// <returns>True if the intersection is not empty, false otherwise.</returns>
        private bool IsIrrelevantMember(IEnumerable<string> standardMemberNames, IFDataMember interfaceMemberByNode)
        {
            // Matches the member name exactly against the standard parameter names; an empty list
            // exempts nothing.
            return standardMemberNames.Contains(interfaceMemberByNode.Name);
        }

        /// <summary>
        /// Check if an instance data block is not defined in call section
        /// </summary>
        private void CheckIdbOfCommBlock()
        {
            SemanticCallInfo callInfo;
            // An error is raised only when the comm block is called as a multi-instance; a call
            // with its own instance DB passes.
            if(m_Context.Analyzer.CallInfos.TryGetValue(m_Context.CurrentNode, out callInfo) && callInfo.IsMultiInstance )
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                        m_Context.Section,
                                        MessageClass.Error,
                                        FeedbackMessage.FCT_NO_IDB_OF_COMMBLOCK_CALL,
                                        m_Context.CurrentFBlock,
                                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                                            m_Context.CurrentNode),
                                        callInfo.MultiInstanceName);

                m_Result.Add(feedback);
            }
        }

        /// <summary>
        /// Updates the network type of the current node
        /// </summary>
        private void UpdateNetworkInfo()
        {
            // First node must not be a network node if its a multi instance node.
            if (m_Context.NetworkInfos.Count > 0 && 
                m_Context.NetworkInfos[m_Context.NetworkInfos.Count - 1].NetworkDisplayNumber == m_Context.CurrentNetworksDisplayNumber)
            {
                // A matching display number on the last entry means this node is in the same
                // network as the previous node, so that entry is reused rather than duplicated.
                m_NetworkInfoCurrentNode = m_Context.NetworkInfos[m_Context.NetworkInfos.Count - 1];
            }
            else
            {
                // Within analyzer, node are processed one after another
                m_NetworkInfoCurrentNode = new SemanticNetworkInfo(m_Context);
                // The new entry is appended to the shared context list, and later nodes of this
                // network find it as the last entry.
                m_Context.NetworkInfos.Add(m_NetworkInfoCurrentNode);
            }

            // Only call nodes set the type; operand nodes keep the type already stored for their
            // network.
            if (m_Context.CurrentNode.IsCall)
            {
                m_NetworkInfoCurrentNode.NetworkType = GetNetworkType();
            }
        }

        /// <summary>
        /// Get the NetworkType of the current node
        /// </summary>
        /// <returns>The NetworkType of the current node</returns>
        private NetworkType GetNetworkType()
        {
            SemanticCallInfo callInfo;

            // Without call info or a called block, the network counts as Simple.
            if (m_Context.Analyzer.CallInfos.TryGetValue(m_Context.CurrentNode, out callInfo) &&
                callInfo.CalledBlock != null)
            {
                if (callInfo.CalledBlock.FBlockExtension.Group == BlockGroup.FailSafe)
                {
                    // F-blocks other than FSendDp and FRcvDp do not return here; they fall through
                    // to the caller test.
                    switch (callInfo.CalledBlock.FBlockExtension.BlockName)
                    {
                        case BlockName.FSendDp:
                            return NetworkType.SendDp;
                        case BlockName.FRcvDp:
                            return NetworkType.RcvDp;
                    }
                }

                if (m_Context.IsExplicitCommBlockCaller(callInfo.CalledBlock))
                {
                    // Throws KeyNotFoundException unless the returned caller name is FSendDp or
                    // FRcvDp, the only two keys in the map.
                    return m_CommBlockCallerNetworkTypes[m_Context.GetExplicitCommBlockCallerBlockName(callInfo.CalledBlock)];
                }
            }

            return NetworkType.Simple;
        }

        /// <summary>
        /// INR 31
        /// </summary>
        private void CheckSendAfterReturn()
        {
            // Reports a send network that lies after the block's first return, as judged by the
            // analyzer's IsBeforeFirstReturn state.
            if(m_NetworkInfoCurrentNode.IsAnySend() &&
                         !m_Context.Analyzer.IsBeforeFirstReturn)
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                        m_Context.Section,
                                        MessageClass.Error,
                                        FeedbackMessage.FCT_SEND_MSG_AFTER_RETURN,
                                        m_Context.CurrentFBlock,
                                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                                            m_Context.CurrentNode));
                m_Result.Add(feedback);
            }
        }

        private void CheckFSendRcv()
        {
            var node = m_Context.CurrentNode;
            var wirings = m_Context.Analyzer.GetWirings(node);
            // An operand with no wirings has nothing to validate.
            if (wirings.Count <= 0)
            {
                return;
            }
            foreach (var wiring in wirings)
            {
                CheckWiring(node, wiring);
            }
        }

        private void CheckWiring(IFNode node, WiringInfo wiring)
        {
            // In-out wirings are never checked here.
            if (wiring.Section == Section.InOut)
            {
                return;
            }
            // Only the DP_DP_ID, LADDR, ID and R_ID parameters are checked; wirings to other
            // parameters are ignored.
            if ((wiring.Name != SendRcvDpId) &&
                (wiring.Name != SendRcvDpLaddr) &&
                (wiring.Name != SendRcvS7Id) &&
                (wiring.Name != SendRcvS7Rid))
            {
                return;
            }
            // The target must be a call of an F-block; wirings into standard block calls are
            // skipped.
            if (!wiring.CallNode.IsCall || wiring.CallNode.Connections.Callable.CalledCodeBlock.FBlockExtension.Group != BlockGroup.FailSafe)
            {
                return;
            }
            if (!node.HasIdent)
            {
                // A node without an ident is treated as an unwired parameter, and the read-access
                // test below is skipped.
                CheckUnwired(node, wiring);
                return;
            }
            else if (IsDisplayVersionGreaterOrEqual30(wiring) && wiring.Name == SendRcvDpId)
            {
                // For DP_DP_ID on a block version of 3 or higher, a constant is accepted unless
                // its value is 0. Either way the method returns, so the read-access test below
                // does not run.
                if (node.Ident is IConstantWrapper)
                {
                    if (((IConstantWrapper)node.Ident).ConstantValue.S7IntVal == 0)
                    {
                        var feedback = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Error,
                            FeedbackMessage.WRONG_DP_DP_ID_FB30_SIMPLE_VARIABLE, m_Context.CurrentFBlock,
                            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node), GetInstanceDBNameOfSendRcv(wiring), wiring.Name);
                        m_Result.Add(feedback);
                    }
                    return;
                }
                else
                {
                    // A non-constant DP_DP_ID on version 3 or higher goes to the
                    // variable-communication rules, and then on to the read-access test.
                    CheckRule91ForDpDpId(node, wiring);
                }
            }
            else if (!node.Ident.IsAnyKindContaining(IdentKind.Constant))
            {

                // For lower versions, and for the other three parameters, anything that is not a
                // constant is an error.
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                                m_Context.Section,
                                                MessageClass.Error,
                                                FeedbackMessage.INPUT_FOR_FSEND_RCV_MUST_BE_PLAIN,
                                                    m_Context.CurrentFBlock,
                                                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                                    wiring.Name);
                m_Result.Add(feedback);
            }

            // The parameter must only be read; any other access kind adds a further error located
            // at the current node.
            if (node.XRefLocation.AccessKind != CrossRefAccessKind.Read)
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                        m_Context.Section,
                                        MessageClass.Error,
                                        FeedbackMessage.FCT_PARAM_OUTPUT_IS_NOT_ALLOWED,
                                        m_Context.CurrentFBlock,
                                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                                            m_Context.CurrentNode),
                                            wiring.Name);
                m_Result.Add(feedback);
            }
        }

        private void CheckRule91ForDpDpId(IFNode node, WiringInfo wiring)
        {
            // Two cases exist. If the ident is not an allowed variable and the SAE setting is off,
            // two errors are added. If the ident is allowed and the setting is off, only the
            // variable-access error is added. An allowed ident with the setting on passes.
            if (!IsAllowedIdentWrapperForVariableCommunication(node.Ident))
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Error,
                    FeedbackMessage.DP_DP_ID_NOT_STRUCTURED_OR_FAILSAFE_TAG, m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node), wiring.Name);
                m_Result.Add(feedback);

                if (!IsVariableFCommunicationSettingInSaeEnabled())
                {
                    feedback = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Error,
                       FeedbackMessage.DP_DP_ID_IS_ACCESSED_VIA_VARIABLE, m_Context.CurrentFBlock,
                       FeedbackEditorDefinitionFactory.CreateSAEDefinition(m_Context.CurrentCpu,
                           FailsafeLeaf.SafetyProgram), wiring.Name);
                    m_Result.Add(feedback);
                }
            }
            // Together with the nested test above, this adds the variable-access error whenever
            // the setting is disabled, whatever the ident kind.
            if (IsAllowedIdentWrapperForVariableCommunication(node.Ident) && !IsVariableFCommunicationSettingInSaeEnabled())
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Error,
                    FeedbackMessage.DP_DP_ID_IS_ACCESSED_VIA_VARIABLE, m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateSAEDefinition(m_Context.CurrentCpu,
                        FailsafeLeaf.SafetyProgram), wiring.Name);
                m_Result.Add(feedback);
            }
        }

        private string GetInstanceDBNameOfSendRcv(WiringInfo wiring)
        {
            // A fixed placeholder name is used when the call has no instance DB.
            var instanceDBName = "[Instanz-DB]";
            if (wiring.CallNode.Connections.Callable.HasInstanceDataBlock)
            {
                instanceDBName = wiring.CallNode.Connections.Callable.InstanceDataBlock.BlockName;
            }
            return instanceDBName;
        }

        private bool IsAllowedIdentWrapperForVariableCommunication(IIdentWrapper identWrapper)
        {
            // Allowed are global, fail-safe accesses whose data block is not an F instance DB.
            return identWrapper is IGlobalAccessWrapper && !(identWrapper.DataBlockBase is IFInstanceDataBlock) &&
                   identWrapper.IsFailSafe;
        }

        private bool IsVariableFCommunicationSettingInSaeEnabled()
        {
            return m_Context.CurrentCpu.FProgramSettings.VariableCommunicationEnabled;
        }

        private bool IsDisplayVersionGreaterOrEqual30(WiringInfo wiring)
        {
            // The cast throws InvalidCastException unless the wiring's call node is an
            // FLibraryCallNode.
            return IsDisplayVersionGreaterOrEqual30(((FLibraryCallNode)wiring.CallNode).CalledLibBlock);
        }

        private bool IsDisplayVersionGreaterOrEqual30(IFBlock calledLibBlock)
        {
            const double displayVersionValue = 3;

            var isGreaterOrEqual = false;
            // Only fail-safe blocks from a system file are versioned here; any other block yields
            // false.
            if (calledLibBlock.HasBlockExtension &&
                calledLibBlock.FBlockExtension.Origin == BlockOrigin.SystemFile &&
                calledLibBlock.FBlockExtension.Group == BlockGroup.FailSafe)
            {
                var displayVersionStr =
                        m_LibraryDisplayVersionService.GetDisplayVersion((IFLibraryBlock)calledLibBlock.FBlockExtension).Remove(0, 1); // Remove leading V
                // Invariant culture keeps the dot as the decimal separator: "3.0" parses to 3.0,
                // which passes, and "2.1" gives 2.1, which fails. Text that is not numeric throws
                // FormatException.
                double displayVersion = double.Parse(displayVersionStr, CultureInfo.InvariantCulture);
                isGreaterOrEqual = displayVersion >= displayVersionValue;
            }
            return isGreaterOrEqual;
        }

        private void CheckUnwired(IFNode node, WiringInfo wiring)
        {
            // An error is raised only when the wiring has no node name; a named wiring to a node
            // without an ident passes.
            if (string.IsNullOrEmpty(wiring.NodeName))
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                        m_Context.Section,
                                        MessageClass.Error,
                                        FeedbackMessage.FCT_UNWIRED_FOR_DP_DP_ID,
                                        m_Context.CurrentFBlock,
                                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                        wiring.Name);
                m_Result.Add(feedback);
            }
        }
    }
}
