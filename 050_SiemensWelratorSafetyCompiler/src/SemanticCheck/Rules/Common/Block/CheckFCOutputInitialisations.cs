using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Initializing all output/temp variables 
    /// of a FC block at network one.
    /// Reason: Uninitialized variables can lead to unexpected  
    /// exceptions during validation of failsafe data.
    /// </summary>
    // SP-?.? Output variables of FC-blocks need to be initialized 
    internal class CheckFCOutputInitialisations : ISemanticRule
    {
        /// <summary>
        /// Check stores per-call state here, so one instance must not run Check for two blocks at
        /// the same time.
        /// </summary>
        private ISemanticContext m_Context;
        private List<IFeedbackEntry> m_Result;

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException(@"context.CurrentFBlock must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            // Only unprotected FCs with the original-block role are checked; all other blocks
            // yield an empty result, not an error.
            if (BlockNeedsToBeChecked(m_Context.CurrentFBlock))
            {
                IList<IFNet> networks = m_Context.GetKopFupContent().Nets.ToList();
                // Networks are numbered from 1, so the count of leading networks without jump,
                // label or return, plus one, is the last allowed number. Example: if network 3 is
                // the first with a jump, two networks precede it and writes up to network 3 are
                // accepted.
                var lastNetworkNumberToCheck = GetLastNetworkNumberToCheck(networks);

                // get all data members of output and temp sections and all their children
                IEnumerable<IFDataMember> allMembersToInitialize =
                    new List<Section> { Section.Output, Section.Temp }
                        .Where
                        (
                            x => (m_Context.CurrentFBlock as IOfflineBlockBase).BlockInterface.HasSection(x)
                        )
                        .SelectMany
                        (
                            x => (m_Context.CurrentFBlock as IOfflineBlockBase).BlockInterface.GetInterfaceSection(x).Children
                        );

                // Members of type TypeNone are skipped, and every remaining member is expanded to
                // all its nested members so each struct element is judged on its own.
                IEnumerable<IFDataMember> datamembersToCheck =
                    allMembersToInitialize
                        .Where
                        (
                            datamember => datamember.TypeData.OperandType != TypeClass.TypeNone
                        )
                        .SelectMany
                        (
                            x => x.AllMembers
                        ).ToList();
                
                // map all data member to the lowest network number where they are initialized
                IDictionary<IFDataMember, int> datamemberNwIndexes =
                    GetNetworkNumberOfFirstInitialisation(networks, out var rOrSOutputVariableNames);

                // get all datamembers that are not initialized or 
                // are initialized later than the last accepted network
                var badlyInitializedMembers = new HashSet<IFDataMember>(GetBadlyInitializedMembers(datamemberNwIndexes, lastNetworkNumberToCheck, datamembersToCheck));
                
                // filter out each member of structs that have been initialized completely
                IEnumerable<IFDataMember> membersToReport =
                    datamembersToCheck.Where
                    (
                        x =>
                            badlyInitializedMembers.Contains(x) &&
                            (
                                !x.AreYouA(DataMemberContext.StructPart) ||
                                !x.Parent.Children.All(badlyInitializedMembers.Contains)
                            )
                    );

                // Reported struct parts only appear when their struct is partly initialized; a
                // struct with no element initialized is reported once under its own name.
                m_Result.AddRange(CreateFeedbackEntries(context, membersToReport, rOrSOutputVariableNames));
            }

            return m_Result;
        }

        // Mantis 355274 Feedback format of CD checkings
        private IEnumerable<IFeedbackEntry> CreateFeedbackEntries(
            ISemanticContext context, 
            IEnumerable<IFDataMember> badlyInitializedMembers, 
            IList<string[]> rOrSOutputVariableNames)
        {
            foreach (IFDataMember datamember in badlyInitializedMembers)
            {
                // The reported name is the dotted path from the outermost parent down to the
                // member, prefixed with "#", for example "#Out.Sub.Flag".
                string memberNameOfDataMemberStruct = "#" + string.Join(".", datamember.Parents.Reverse().Select(x => x.Name).Concat(new[] { datamember.Name }).ToArray());

                // CORE-369750 Deactivation of S-API and usage in an impermissible position must not be handled through feedback entries
                // Since the new major release 21.0 the S-API invoke provides an additional enter checkbox. Therefore  a message 
                // need also to be provided.
                // Mantis 385819: Missing initialization of Enable and GlobalMemberIndex parameters should be reported as ConfigurationError instead of SafetyError
                MessageClass messageClass;
                FeedbackMessage feedbackMessage;
                // Activation parameters and struct parts are reported as configuration errors;
                // every other member is reported as a safety error.
                if (datamember.AreYouA(DataMemberContext.FailsafeActivationParameter) ||
                    datamember.AreYouA(DataMemberContext.StructPart))
                {
                    messageClass = MessageClass.ConfigurationError;
                    feedbackMessage = FeedbackMessage.Baustein_is_not_initialized_2;
                }
                else
                {
                    messageClass = MessageClass.SafetyError;
                    feedbackMessage = FeedbackMessage.Variable_is_not_initialized;
                }

                yield return FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateBlockSection(
                        FeedbackType.Save,
                        m_Context.CurrentFBlock,
                        m_Context.FRuntimegroup),
                    messageClass,
                    feedbackMessage,
                    m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition((IOfflineBlockBase)m_Context.CurrentFBlock),
                    memberNameOfDataMemberStruct);
            }

            // Set or reset coils on Bool outputs or temps are reported here whether or not the
            // member was otherwise initialized in time.
            foreach (var rOrSOutputVariableEntry in rOrSOutputVariableNames)
            {
                object[] parameters =
                {
                    "#" + rOrSOutputVariableEntry[0],
                    rOrSOutputVariableEntry[1]
                };

                // The customer setting for R/S access on input channels raises this finding from a
                // configuration error to a safety error and switches the message text.
                MessageClass messageClass = context.CurrentCpu.CustomerSpecificSettingsStorage
                    .HasCustomerSpecificSetting(Interface.CustomerSpecificSettings.UseRosAccessForInChannel)
                    ? MessageClass.SafetyError
                    : MessageClass.ConfigurationError;

                FeedbackMessage feedbackMessage = context.CurrentCpu.CustomerSpecificSettingsStorage
                    .HasCustomerSpecificSetting(Interface.CustomerSpecificSettings.UseRosAccessForInChannel)
                    ? FeedbackMessage.Invalid_use_for_variable_rosAccess_and_messages_blocked
                    : FeedbackMessage.Invalid_use_for_variable;

                yield return FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateBlockSection(
                        FeedbackType.Save,
                        m_Context.CurrentFBlock,
                        m_Context.FRuntimegroup),
                    messageClass,
                    feedbackMessage,
                    m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition((IOfflineBlockBase)m_Context.CurrentFBlock),
                        parameters);
            }
        }


        // filter out all datamembers that are not initialized or 
        // are initialized after any accepted network
        private IEnumerable<IFDataMember> GetBadlyInitializedMembers
        (
            IDictionary<IFDataMember, int> initialisations,
            int lastAllowedNwNrForInit,
            IEnumerable<IFDataMember> datamembersToCheck
        )
        {
            foreach (var datamember in datamembersToCheck)
            {
                // A member missing from the dictionary was never written by an assignment node, so
                // it counts as uninitialized.
                if 
                (
                    !initialisations.TryGetValue(datamember, out int networkIndex) ||
                    networkIndex > lastAllowedNwNrForInit
                )
                {
                    yield return datamember;
                }
            }
        }

        private bool BlockNeedsToBeChecked(IFBlock block)
        {
            return !block.IsKnowHowProtected &&
                   block.FBlockExtension.Role.Equals(FBlockExtensions.BlockMainRole.OriginalBlock) &&
                   block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC;
        }

        private int GetLastNetworkNumberToCheck(IList<IFNet> netList)
        {
            // number of networks without jump target networks, only networks without jump/return nodes can get initializations that are accepted 
            return netList.TakeWhile(net => !IsJumpOrReturnNetwork(net)).Count() + 1;
        }

        /// <summary>
        /// A label makes the network a possible jump target, so it ends the accepted prefix just
        /// like a jump or return.
        /// </summary>
        private bool IsJumpOrReturnNetwork(IFNet net)
        {
            return net.FNodes.Any
            (
                node => node.GateType == GateType.Jump || node.GateType == GateType.Label || node.GateType == GateType.Return
            );
        }

        // Go through all networks and for all datamembers that are written for the first time 
        // in the current network link the datamember with the current network number 
        // If a complete struct is initialized link all children of that struct also with the current network number
        // Returns a dictionary with all datamembers that are written by ident access as key 
        // and the networks number of the first write as value.
        private IDictionary<IFDataMember, int> GetNetworkNumberOfFirstInitialisation(IList<IFNet> networks, out List<string[]> rOrSOutputVariableNames)
        {
            rOrSOutputVariableNames = new List<string[]>();

            // key: datamember, value: count of network where the variable is initialized first
            IDictionary<IFDataMember, int> initializedNetworks = new Dictionary<IFDataMember, int>();

            // Network numbers start at 1 to match the numbering used by
            // GetLastNetworkNumberToCheck.
            for (int nwNr = 1; nwNr <= networks.Count; nwNr++)
            {
                // filter all nodes that can be an assignment node and have an ident that is an interface access wrapper 
                IEnumerable<IFNode> identNodesPossibleAssignment =
                    networks[nwNr - 1].FNodes.Where
                    (
                        fNode => fNode.HasIdent && fNode.Ident.IsAnyKindContaining(IdentKind.InterfaceAccessWrapper)
                    ).ToList();

                foreach (var identNode in identNodesPossibleAssignment)
                {
                    foreach (IFDataMember dataMember in GetInitializedDatamembers(identNode).ToList())
                    {
                        // Only the first write counts; a later write to the same member never
                        // lowers or overwrites the stored network number.
                        if (!initializedNetworks.ContainsKey(dataMember))
                        {
                            initializedNetworks.Add(dataMember, nwNr);
                            InitializeNetworkNumberOfPossibleParents(dataMember, initializedNetworks, nwNr);
                        }

                        var interfaceAccessWrapper = (IInterfaceAccessWrapper)identNode.Ident;

                        // @note this is the only transgression where no "create an ident conant type class"
                        // rule can capture the fact that R or S is used at a (non in/out) interface variable.
                        // that's because there is no way to determine that R1.0 was in fact an assignment nor 
                        // that this variable is a non in/out interface variable.
                        // this rule will collect those transgressions into a list that can be used after
                        if (identNode.GateType == GateType.Set ||
                            identNode.GateType == GateType.Reset)
                        {
                            if (dataMember.Section == Section.Output ||
                                dataMember.Section == Section.Temp)
                            {
                                // Only writes whose parent operand is Bool are collected; R/S on
                                // other types is not reported by this rule.
                                if (interfaceAccessWrapper.ParentOperandType == TypeClass.TypeBool)
                                {
                                    rOrSOutputVariableNames.Add(new[]
                                    {
                                        dataMember.Name, identNode.GateType.ToString()
                                    });
                                }
                            }
                        }
                    }
                }
            }

            return initializedNetworks;
        }

        /// <summary>
        /// initialize network of given data member with the given 
        /// network number, indent this to all possible parents if 
        /// the parent has not been initialized before
        /// </summary>
        void InitializeNetworkNumberOfPossibleParents(IFDataMember dataMember, IDictionary<IFDataMember, int> initNetworks, int nwNumber)
        {
            // Parents are walked from nearest outward, and the walk stops at the first parent that
            // is already recorded or is still missing a child, so outer parents are never marked
            // ahead of inner ones.
            foreach (IFDataMember parentMember in dataMember.Parents)
            {
                if (initNetworks.ContainsKey(parentMember))
                {
                    break;
                }

                // only set network number for parent if all of its children have been initialized
                if (!parentMember.Children.All(child => initNetworks.ContainsKey(child)))
                {
                    break;
                }

                initNetworks.Add(parentMember, nwNumber);
            }
        }

        private IEnumerable<IFDataMember> GetInitializedDatamembers(IFNode fNode)
        {
            var ident = (IInterfaceAccessWrapper)fNode.Ident;

            // The cast in the line above does not throw on null, so a node without an interface
            // access wrapper contributes nothing.
            if (ident is null)
            {
                return Enumerable.Empty<IFDataMember>();
            }

            IFDataMember datamember = ident.DataMember;

            // mantis 372730: Variables of a structure that are using the "Help: Msg_Text_Overwrite" should not be checked for initialization
            if 
            (
                fNode.HasXRefLocation &&
                fNode.XRefLocation.AccessKind.Equals(CrossRefAccessKind.Out)
            )
            {
                return datamember.AllMembers;
            }

            // filter FNodes that are not assignments
            if (fNode.GateType != GateType.FieldAccess &&
                fNode.GateType != GateType.QuantityAccess &&
                fNode.GateType != GateType.QuantityAccessInvert &&
                fNode.GateType != GateType.EdgeAccessP &&
                fNode.GateType != GateType.EdgeAccessN &&
                fNode.GateType != GateType.Set &&
                fNode.GateType != GateType.Reset)
            {
                return datamember.AllMembers;
            }

            return Enumerable.Empty<IFDataMember>();
        }
    }
}
