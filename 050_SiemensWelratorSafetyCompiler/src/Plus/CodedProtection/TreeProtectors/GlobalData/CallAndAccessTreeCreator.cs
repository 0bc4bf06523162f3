/*
 * Builds, for one instruction block, an ordered list of global context groups that record where
 * global and interface data is read and written, where coded calls happen and where jumps, labels
 * and correction blocks split the control flow. ProtectInitialBlock creates a fresh
 * IGlobalDataContextState and activates groups from the block interface mechanism. It then visits
 * the block so the Accept overrides can open further groups and add elements to data.Group.
 * Afterwards it appends the static-init groups, locks the local access record and stores a block
 * root group in the block's GlobalAndCallTree. The state object is shared by every step, and
 * AccessUsage is invalidated wherever a call, jump or correction section begins or ends, so access
 * records are not reused across those points. The correction-section handling searches groups
 * created earlier in the same walk, so the visiting order of the tree is part of the contract.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded.ParameterDefinitions;
using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    internal class CallAndAccessTreeCreator : TreeProtectorRecursiveVisitorBase<IGlobalDataContextState>
    {
        #region Fields
        /// <summary>
        /// Only parameters of these B-signature kinds are considered as global data positions;
        /// parameters of the Instance kind are paired separately in FindAndAssign as an optional
        /// companion of a relevant parameter.
        /// </summary>
        private static readonly HashSet<BSignatureType> s_RelevantBSignatureTypes = new HashSet<BSignatureType>
        {
            BSignatureType.First,
            BSignatureType.Last,
            BSignatureType.Temp
        };

        /// <summary>
        /// Sections of the called block's interface treated as the input side of a call; InOut is
        /// also in the output set, so an InOut parameter is processed once by AssignInputs and once
        /// by AssignOutputs.
        /// </summary>
        private static readonly HashSet<Section> s_CallParameterInterfaceSectionsInputSide = new HashSet<Section> { 
            Section.InOut, 
            Section.In 
        };

        /// <summary>
        /// Sections treated as the output side of a call; Return is included so function results
        /// produce output write elements like Out parameters do.
        /// </summary>
        private static readonly HashSet<Section> s_CallParameterInterfaceSectionsOutputSide = new HashSet<Section> { 
            Section.InOut, 
            Section.Out, 
            Section.Return 
        };

        /// <summary>
        /// All collaborators are supplied through the constructor and never reassigned, so one
        /// creator instance can process several blocks; per-block data lives only in the
        /// IGlobalDataContextState created in ProtectInitialBlock.
        /// </summary>
        private readonly IJumpLabelMacroDetector m_JumpLabelMacroDetector;
        /// <summary>
        /// Creates the state object, every group, group identifier and global context element that
        /// this class adds.
        /// </summary>
        private readonly ICallAndAccessTreeFactory m_CallAndAccessTreeFactory;
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly IDataMemberResolver m_DataMemberResolver;
        /// <summary>
        /// Supplies the interface-level groups that ProtectInitialBlock activates before and after
        /// visiting the block body.
        /// </summary>
        private readonly IGlobalDataBlockInterfaceMechanism m_BlockInterfaceMechanism;
        #endregion

        #region Constructors
        public CallAndAccessTreeCreator(
            IJumpLabelMacroDetector jumpLabelMacroDetector,
            ICallAndAccessTreeFactory callAndAccessTreeFactory,
            IPlainCodedVariableConventions plainCodedVariableConventions,
            IIdentifierMappingFactory identifierMappingFactory,
            IInterfaceValueFactory interfaceValueFactory,
            IDataMemberResolver dataMemberResolver,
            IGlobalDataBlockInterfaceMechanism blockInterfaceMechanism)
        {
            m_JumpLabelMacroDetector = jumpLabelMacroDetector;
            m_CallAndAccessTreeFactory = callAndAccessTreeFactory;
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
            m_IdentifierMappingFactory = identifierMappingFactory;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_DataMemberResolver = dataMemberResolver;
            m_BlockInterfaceMechanism = blockInterfaceMechanism;
        }
        #endregion

        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null) {
                throw new ArgumentNullException("instructionBlock");
            }

            // A fresh state per block, so call numbers, correction block numbers and
            // written-output flags start anew for each block.
            IGlobalDataContextState data = m_CallAndAccessTreeFactory.CreateGlobalDataContextState(instructionBlock);

            if (data.IsCover) {
                // Only when IsCover do the CCorr groups go first; their elements are registered in
                // LocalAccessRecord before the record is locked against further CCorr entries.
                IEnumerable<IGlobalContextGroup> globalContextGroups = m_BlockInterfaceMechanism.GetGroupsForCCorr(instructionBlock, data.LocalAccessRecord);

                globalContextGroups.ForEach(data.SetNewGroupActive);
                //after all CCorr's are added, the recordCCorr should not be extended anymore.
                data.LocalAccessRecord.Lock();
            }

            // DCorr groups are added for every block, after any CCorr groups, so they precede all
            // groups produced by visiting the body.
            IEnumerable<IGlobalContextGroup> globalContextGroupsForDCorr = m_BlockInterfaceMechanism.GetGroupsForDCorr(instructionBlock, data.LocalAccessRecord);

            globalContextGroupsForDCorr.ForEach(data.SetNewGroupActive);

            // Opens an empty cut point so the first body instructions are attributed to a group of
            // their own rather than to the last interface group.
            data.SetNewGroupActive(m_CallAndAccessTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.WithoutContext));

            // Drives the Accept overrides below through the recursive visitor base class; all body
            // groups and elements are appended during this call.
            instructionBlock.Visit(this, data);

            // Static-init groups are appended after the body, so they come last in
            // data.GlobalContextGroups.
            IEnumerable<IGlobalContextGroup> staticInitGroups = m_BlockInterfaceMechanism.GetGroupsForStaticInitOnly(instructionBlock);

            staticInitGroups.ForEach(data.SetNewGroupActive);

            //after all ICorr/OCorr's are added, the recordICorr should not be extended anymore.
            data.LocalAccessRecord.Lock();

            // The same flag is passed for both storage options of the block root group: both are
            // requested only for blocks that are not IsCover.
            bool storePreviousCcorr = !data.IsCover;

            IBlockContextGroup blockRootContextGroup = m_CallAndAccessTreeFactory.CreateBlockContextGroup(
                instructionBlock,
                data.LocalAccessRecord,
                data.GlobalContextGroups,
                storePreviousCcorr,
                storePreviousCcorr);

            // The block itself is the key, so each processed block gets exactly one root group
            // entry in its coded tree.
            instructionBlock.CodedTree.GlobalAndCallTree.Add(instructionBlock, blockRootContextGroup);
        }

        /// <summary>
        /// Handles a single macro: plain labels open a new cut point group, jumps and returns open
        /// a jump group after their own accesses are recorded, and all other macros only add
        /// elements to the current group.
        /// </summary>
        protected override bool Accept(IGlobalDataContextState data, IMacroInstruction macro)
        {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            if (macro == null) {
                throw new ArgumentNullException("macro");
            }

            // A Program-type label only starts a new group identified by its plain label and
            // returns at once, so no data accesses are recorded for the label macro itself.
            if (m_JumpLabelMacroDetector.IsLabel(macro) && macro.Type == InstructionType.Program) {
                GlobalContextGroupIdentifier labelIdentifier = m_CallAndAccessTreeFactory.CreateGlobalContextGroupIdentifier(GlobalContextGroupIdentifierType.PlainLabel, ((ITracerCheckMacroInstruction)macro).LabelValue.Label);

                data.SetNewGroupActive(m_CallAndAccessTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.JumpLabelOrFirstLoopEndInstruction, labelIdentifier));
                return true;
            }

            // The macro id is fetched once and passed to every element created for this macro.
            long macroId = data.GetMacroIdFor(macro);

            // Every macro is scanned for global data reads with no wiring restrictions and no
            // virtual section.
            FindAndAssignGlobalDataOf(data, macro, GlobalContextDirectionType.Read, 0, macroId, VirtualSection.None);
            // Adds extra DCorr elements only while the state reports being inside a jump-label or
            // loop-end correction block.
            FindAndAssignDCorrCorrectionsInCorrectionBlock(data, macro, macroId);

            // The jump group is activated after this macro's accesses were added, so those
            // accesses stay in the group that precedes the jump.
            if (m_JumpLabelMacroDetector.IsJumpOrReturn(macro) && macro.Type == InstructionType.Program) {
                ITracerCheckMacroInstruction jumpOrReturn = (ITracerCheckMacroInstruction)macro;
                // Single requires the jump or return to have exactly one linked target; its label
                // becomes the plain correction target of the group.
                GlobalContextGroupIdentifier plainJumpCorrectionTarget = m_CallAndAccessTreeFactory.CreateGlobalContextGroupIdentifier(GlobalContextGroupIdentifierType.PlainLabel, jumpOrReturn.LinkedTargets.Single().LabelValue.Label);
                GlobalContextGroupIdentifier plainJumpLabelIdentifier = m_CallAndAccessTreeFactory.CreateGlobalContextGroupIdentifier(GlobalContextGroupIdentifierType.CorrectionLabel, jumpOrReturn.LabelValue.Label);
                // For a backward jump the distance is the sum of the correction's B-signature
                // values, widened to long and formatted with the invariant culture; for example
                // values 3 and 5 give "8". Forward jumps get the fixed text "undefined".
                GlobalContextGroupIdentifier plainJumpLabelDistance = m_CallAndAccessTreeFactory.CreateGlobalContextGroupIdentifier(GlobalContextGroupIdentifierType.PlainJumpLabelDistance, (jumpOrReturn.Direction == JumpLabelDirection.Backwards) ? jumpOrReturn.Correction.Value.BSignatures.Sum(x => (long)x.BSignatureValue).ToString(CultureInfo.InvariantCulture) : "undefined"); //HACK => Avoids unnecessary variable access for forward jump. This variable access is only needed by forward loops and backwards jumps.
                data.SetNewGroupActive(m_CallAndAccessTreeFactory.CreateJumpGlobalContextGroup(jumpOrReturn.Direction, plainJumpCorrectionTarget, plainJumpLabelIdentifier, plainJumpLabelDistance));
                // After a jump the following code can be reached from elsewhere, so earlier access
                // records must not be reused.
                data.AccessUsage.Invalidate();
            }

            return true;
        }
        /// <summary>
        /// Wraps the base visit of a section so that jump and loop-end correction sections get
        /// their own group before their contents are visited and a closing cut point afterwards.
        /// </summary>
        protected override bool Accept(IGlobalDataContextState data, IInstructionSection section)
        {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            if (section == null) {
                throw new ArgumentNullException("section");
            }

            CreateCutPointGroupForSection(data, section);

            bool returnValue = base.Accept(data, section);

            CreateCutPointGroupForEndOfSection(data, section);

            return returnValue;
        }

        /// <summary>
        /// Starts a correction block group for a jump section or a loop-end section; other sections
        /// leave the active group unchanged.
        /// </summary>
        private void CreateCutPointGroupForSection(IGlobalDataContextState data, IInstructionSection section)
        {
            if (section.TreeSectionDefinition.SectionType == SectionType.Jump) {
                // The correction label is taken from the single parameter of the first macro in
                // the jump section; First and Single throw if the section has no macro or that
                // macro has more than one parameter.
                ILabelValue corrLabelValue = (ILabelValue)section.OfType<IMacroInstruction>().First().AllParameters.Single().Value;

                // The matching jump group must already exist and be unique for this correction
                // label; Single throws otherwise.
                IJumpGlobalContextGroup jumpLabelGroup = data.GlobalContextGroups.OfType<IJumpGlobalContextGroup>().Single(t => t.CorrectionLabelName == corrLabelValue.Label);

                bool containsBlockCalls = GetContainsBlockCalls(data, corrLabelValue.Label, jumpLabelGroup.Direction);
                // A call record is inserted into the local access record only when a call with
                // global context lies between the jump and its label.
                IGlobalContextLocalAccessSubRecord callRecord = containsBlockCalls ? data.LocalAccessRecord.InsertCallRecord(GlobalContextLocalAccessSubItemType.JumpLabelCorrectionBlockStart) : null;

                // Each correction block gets the next number from the shared state, so numbering
                // follows the order in which correction sections are visited.
                IGlobalContextGroup codedCorrectionGroup = m_CallAndAccessTreeFactory.CreateCorrectionBlockContextGroup(
                    GlobalContextGroupType.JumpLabelCorrectionBlockStart,
                    corrLabelValue.Label,
                    containsBlockCalls,
                    section,
                    data.GetNextCorrectionBlockNumber(),
                    callRecord,
                    jumpLabelGroup);

                data.SetNewGroupActive(codedCorrectionGroup);

                data.AccessUsage.Invalidate();
            }
            else if (section.TreeSectionDefinition == TreeSectionNames.LoopEnd) {
                // The active group is cast to a jump group, which holds only if the macro just
                // before this loop-end section activated one; otherwise the cast throws
                // InvalidCastException.
                IJumpGlobalContextGroup loopEndGroup = (IJumpGlobalContextGroup)data.Group;
                string corrLabelName = loopEndGroup.CorrectionLabelName;
                string plainRelatedLabelName = loopEndGroup.PlainLabelName;
                // A loop end is always searched as a backward jump, so the range checked for calls
                // runs from the label group to the jump group.
                bool containsBlockCalls = GetContainsBlockCalls(data, corrLabelName, JumpLabelDirection.Backwards);
                IGlobalContextLocalAccessSubRecord callRecord = containsBlockCalls ? data.LocalAccessRecord.InsertCallRecord(GlobalContextLocalAccessSubItemType.LoopEndCorrectionBlockStart) : null;
                // Unlike the jump-section case, the loop-end group also carries the related plain
                // label as an additional identifier.
                IGlobalContextGroup codedCorrectionGroup = m_CallAndAccessTreeFactory.CreateCorrectionBlockContextGroup(
                    GlobalContextGroupType.LoopEndCorrectionBlockStart,
                    corrLabelName,
                    containsBlockCalls,
                    section,
                    data.GetNextCorrectionBlockNumber(),
                    callRecord,
                    loopEndGroup,
                    new GlobalContextGroupIdentifier(GlobalContextGroupIdentifierType.PlainLabel, plainRelatedLabelName));

                data.SetNewGroupActive(codedCorrectionGroup);

                data.AccessUsage.Invalidate();
            }
        }
        /// <summary>
        /// Closes a loop-end correction block with an empty cut point so instructions after the
        /// loop are not attributed to the correction group.
        /// </summary>
        private void CreateCutPointGroupForEndOfSection(IGlobalDataContextState data, IInstructionSection section)
        {
            if (section.TreeSectionDefinition == TreeSectionNames.LoopEnd) {
                data.SetNewGroupActive(m_CallAndAccessTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.WithoutContext));
                data.AccessUsage.Invalidate();
            }
        }

        /// <summary>
        /// Processes a coded call in order: group for the call, inputs from macros before the inner
        /// call section, invalidation, then outputs from the inner call section onward. Non-coded
        /// instructions fall back to the normal recursive visit.
        /// </summary>
        protected override bool Accept(IGlobalDataContextState data, IGenericInstruction genericInstruction)
        {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            if (genericInstruction == null) {
                throw new ArgumentNullException("genericInstruction");
            }

            bool isCodedCall = IsCodedCall(genericInstruction);
            try {
                if (isCodedCall) {
                    // CurrentCall is read by IsCodedInOutOutputOnCall while inputs and outputs of
                    // this call are processed.
                    data.CurrentCall = genericInstruction;

                    bool hasGlobalContext = HasGlobalContext(genericInstruction);
                    // The call record is only needed when the called block has a global context
                    // member.
                    IGlobalContextLocalAccessSubRecord callRecord = hasGlobalContext ? data.LocalAccessRecord.InsertCallRecord(GlobalContextLocalAccessSubItemType.CallStart) : null;

                    bool hasPropagation = HasPropagation(data, genericInstruction, hasGlobalContext);
                    // The propagation record is looked up by the called code block, so repeated
                    // calls of the same block can read the same propagation record.
                    IGlobalContextLocalAccessSubRecord propagationRecordToRead = hasPropagation ? data.AccessUsage.GetPropagationRecord(genericInstruction.CallParameter.Value.Callable.CodeBlock) : null;

                    // The global call number is drawn before the local call number, which is
                    // evaluated inside the argument list below.
                    uint globalCallNumber = data.GetNextCallNumber();
                    ICallContextGroup codedCallGroup = m_CallAndAccessTreeFactory.CreateCallContextGroup(
                        genericInstruction,
                        data.GetNextLocalCallNumberOf(genericInstruction),
                        globalCallNumber,
                        callRecord,
                        propagationRecordToRead,
                        GetCallGlobalContextGroupType(hasGlobalContext, hasPropagation));

                    data.SetNewGroupActive(codedCallGroup);

                    // Exactly one InnerCall section is expected among the instruction's sections;
                    // it splits the input macros from the output macros.
                    IInstructionSection callSection = genericInstruction.Section.OfType<IInstructionSection>().Single(t => t.TreeSectionDefinition == TreeSectionNames.InnerCall);
                    IContainedMembersBase<ICompileInterfaceMember> membersOfCallable = genericInstruction.CallParameter.Value.Callable.CompileInterfaceMembers;
                    AssignInputs(data, genericInstruction, callSection, membersOfCallable);

                    // Invalidates between inputs and outputs so that output accesses do not share
                    // access records with the input accesses of the same call.
                    data.AccessUsage.Invalidate();

                    AssignOutputs(data, genericInstruction, callSection, membersOfCallable);
                }
                else {
                    base.Accept(data, genericInstruction);
                }
            }
            finally {
                // Runs even when processing throws, so a coded call always ends with a fresh cut
                // point group, a cleared CurrentCall and invalidated access usage.
                if (isCodedCall) {
                    data.SetNewGroupActive(m_CallAndAccessTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.WithoutContext));

                    data.CurrentCall = null;
                    data.AccessUsage.Invalidate();
                }
            }

            return true;

        }
        /// <summary>
        /// The called block has a global context if its compile interface contains the member named
        /// by GlobalContextDbNumberVariableName.
        /// </summary>
        private bool HasGlobalContext(IGenericInstruction genericInstruction)
        {
            return genericInstruction.CalledBlock.CompileInterface.HasCompileInterfaceMember(CodedProtectionId.GlobalContextDbNumberVariableName);
        }
        /// <summary>
        /// A global context always implies propagation; without one, propagation also applies when
        /// the current block is neither IsCover nor IsFob and the called block has the
        /// PropagationLocalName member.
        /// </summary>
        private bool HasPropagation(IGlobalDataContextState data, IGenericInstruction genericInstruction, bool hasGlobalContext)
        {
            return hasGlobalContext || (!data.IsCover && !data.Block.IsFob && genericInstruction.CalledBlock.CompileInterface.HasCompileInterfaceMember(CodedProtectionId.PropagationLocalName));
        }
        /// <summary>
        /// Maps the two flags to a group type: neither flag gives EmptyCallContext, propagation
        /// alone gives CallContextWithPropagation, and global context gives
        /// CallContextWithGlobalContext. Since HasPropagation is true whenever hasGlobalContext is,
        /// global context with no propagation does not arise here.
        /// </summary>
        private GlobalContextGroupType GetCallGlobalContextGroupType(bool hasGlobalContext, bool hasPropagation)
        {
            if (!hasGlobalContext) {
                if (!hasPropagation) {
                    return GlobalContextGroupType.EmptyCallContext;
                }

                return GlobalContextGroupType.CallContextWithPropagation;
            }

            return GlobalContextGroupType.CallContextWithGlobalContext;
        }
        private void AssignInputs(IGlobalDataContextState data, IGenericInstruction genericInstruction, IInstructionSection callSection, IContainedMembersBase<ICompileInterfaceMember> membersOfCallable)
        {
            // Input macros are the macros placed before the inner call section; the list is
            // materialised because it is searched once per parameter member.
            IEnumerable<IMacroInstruction> inputMacros = genericInstruction.Section
                .TakeWhile(t => t != callSection)
                .OfType<IMacroInstruction>()
                .ToList();

            foreach (Tuple<ICompileInterfaceMember, IInterfaceParameter, VirtualSection> parameter in GetCallParametersForSide(genericInstruction, s_CallParameterInterfaceSectionsInputSide)) {
                // A parameter with a value is wired at the call site; a parameter without a value
                // is handled only if it is an S7 reference.
                if (parameter.Item2.HasValue) {
                    if (InterfaceMemberHelper.IsGenericSystemArrayBased(parameter.Item1)) {
                        continue;
                    }

                    InterfaceValueType valueType = parameter.Item2.Value.ValueType;
                    // For an array reference, one DisplayElementsAccess element is added for the
                    // resolved member of the called block, with no access record, no D-signatures
                    // and the fixed name "No-Bsignature", instead of one element per array
                    // element.
                    if (IsCodedReferenceForArray(parameter.Item1)) {
                        ICompileInterfaceMember codedParameter = m_DataMemberResolver.Resolve<ICompileInterfaceMember>(membersOfCallable, parameter.Item1);
                        data.Group.Add(m_CallAndAccessTreeFactory.CreateGlobalContextElement(parameter.Item2.Value, GlobalContextNodeType.DisplayElementsAccess, GlobalContextDirectionType.DisplayCcorr, null, 0, "No-Bsignature", new int[0], 0, -1, m_InterfaceValueFactory.CreateInterfaceValue(codedParameter, data.Block.CodedTree, false)));
                        continue; // break here and generate only this access. Otherwise we generate multiple effects for this parameter.
                    }

                    // Each elementary member of a structured parameter is handled on its own, with
                    // the wiring restrictions and virtual section of the whole parameter.
                    foreach (ICompileInterfaceMember member in parameter.Item1.AllElementaryMembers) {
                        AssignElementaryInput(data, membersOfCallable, member, inputMacros, valueType, parameter.Item2.WiringRestrictions, parameter.Item3);
                    }
                }
                else if (parameter.Item1.AreYouA(DataMemberContext.S7Reference)) {
                    // An unwired S7 reference is resolved against the called block's members, and
                    // only the Idb accesses of its representing macros are recorded.
                    ICompileInterfaceMember actualRummedUpParam = m_DataMemberResolver.Resolve<ICompileInterfaceMember>(membersOfCallable, parameter.Item1);

                    foreach (ICompileInterfaceMember member in actualRummedUpParam.AllElementaryMembers) {
                        IMacroInstruction macro = TryGetMacroOfRepresentingParameter(inputMacros, member);

                        if (macro != null) {
                            AssignCallIdb(data, macro, GlobalContextDirectionType.CallIcorr, 0, data.GetMacroIdFor(macro));
                        }
                    }
                }
            }

            // When IsCover, the coded identification of every input macro is recorded as a
            // CallIcorr access.
            FindAndAssignCodedIdentification(data, inputMacros, GlobalContextDirectionType.CallIcorr);
        }
        /// <summary>
        /// Records the caller-side accesses for one elementary input member: its initial-value or
        /// normal-access data, then always its call Idb access, all through the single macro that
        /// represents the resolved member.
        /// </summary>
        private void AssignElementaryInput(IGlobalDataContextState data, IContainedMembersBase<ICompileInterfaceMember> membersOfCallable, ICompileInterfaceMember member, IEnumerable<IMacroInstruction> inputMacros, InterfaceValueType interfaceValueType, WiringRestrictionsEnum wiringRestrictions, VirtualSection section)
        {
            ICompileInterfaceMember actualRummedUpParam = m_DataMemberResolver.Resolve<ICompileInterfaceMember>(membersOfCallable, member);
            // Null when no input macro represents the member; SingleOrDefault throws if more than
            // one does.
            IMacroInstruction macro = TryGetMacroOfRepresentingParameter(inputMacros, actualRummedUpParam);

            // Initial values, by virtual section or by value type, are recorded only as
            // unconnected pins with InitialAccess values.
            if (section == VirtualSection.InitialValue || interfaceValueType == InterfaceValueType.InitialAccess) {
                if (macro != null) {
                    FindAndAssignUnconnectedPins(data, macro, GlobalContextDirectionType.DisplayCcorr, wiringRestrictions, data.GetMacroIdFor(macro));
                }
            }
            else if (macro != null && (interfaceValueType == InterfaceValueType.NormalAccess || interfaceValueType == InterfaceValueType.NormalAccessForComparison)) {
                // Only normal accesses, including those used for comparison, are recorded as
                // global data read on the DisplayCcorr side.
                FindAndAssignGlobalDataOf(data, macro, GlobalContextDirectionType.DisplayCcorr, wiringRestrictions, data.GetMacroIdFor(macro), section);
            }

            // The call Idb access is recorded in every case where a representing macro exists, in
            // addition to any branch above.
            if (macro != null) {
                AssignCallIdb(data, macro, GlobalContextDirectionType.CallIcorr, 0, data.GetMacroIdFor(macro));
            }
        }
        private void AssignOutputs(IGlobalDataContextState data, IGenericInstruction genericInstruction, IInstructionSection callSection, IContainedMembersBase<ICompileInterfaceMember> membersOfCallable)
        {
            // The B-signatures of the call instruction's BSignature parameter are copied once and
            // attached to every output write element below.
            ICollection<IBSignature> singleDsignature = genericInstruction.CallInstruction.AllParameters
                .SingleOrDefault<IBSignatureParameter>(BSignatureParameterDefinitions.BSignature)
                .Value.BSignatures.ToList();

            // Output macros are those from the inner call section onward, the complement of the
            // input macros.
            IEnumerable<IMacroInstruction> outputMacros = genericInstruction.Section
                .SkipWhile(t => t != callSection)
                .OfType<IMacroInstruction>()
                .ToList();

            foreach (Tuple<ICompileInterfaceMember, IInterfaceParameter, VirtualSection> parameter in GetCallParametersForSide(genericInstruction, s_CallParameterInterfaceSectionsOutputSide)) {
                // The caller-side parameter is resolved to the called block's member, whose
                // elementary members drive the elements created below.
                ICompileInterfaceMember codedParameter = m_DataMemberResolver.Resolve<ICompileInterfaceMember>(membersOfCallable, parameter.Item1);

                // we do not have to write code arrays -> not legal due to OCorr restriction. Also this can just make sense on instancedata, but here we always get localdata
                if (IsCodedReferenceForArray(parameter.Item1) || InterfaceMemberHelper.IsGenericSystemArrayBased(parameter.Item1)) {
                    continue;
                }

                // Each elementary member of the resolved parameter produces exactly one
                // CallOcorrWrite element, whether or not the output is wired.
                foreach (ICompileInterfaceMember codedParameterMember in codedParameter.AllElementaryMembers) {
                    if (parameter.Item2.HasValue) {
                        InterfaceValueType valueType = parameter.Item2.Value.ValueType;
                        IMacroInstruction macro = TryGetMacroOfRepresentingParameter(outputMacros, codedParameterMember);
                        // A wired output whose member is represented by a macro and read normally
                        // is recorded as global data on the CallOcorr side.
                        if (macro != null && (valueType == InterfaceValueType.NormalAccess || valueType == InterfaceValueType.NormalAccessForComparison)) {
                            FindAndAssignGlobalDataOf(data, macro, GlobalContextDirectionType.CallOcorr, parameter.Item2.WiringRestrictions, data.GetMacroIdFor(macro), parameter.Item3);
                        }
                        else {
                            // The return value of NeedsAContextStateElement is discarded here; the
                            // call matters for its side effect of flagging Out members as written
                            // when accessed as DataElementsAccess.
                            parameter.Item2.Value.AllContainedElementaryMembers.ForEach(t => NeedsAContextStateElement(t, GlobalContextNodeType.DataElementsAccess, data, parameter.Item3));
                        }
                    }

                    // we either have not connected the output, then make sure we are created, or we have connected it and must be created
                    IInterfaceValue outputInterfaceValue = m_InterfaceValueFactory.CreateInterfaceValue(codedParameterMember, genericInstruction.CalledBlock.CodedTree, false);
                    // The output B-signature of the called member is created if it does not exist
                    // yet, so every output gets a signature even when unconnected.
                    IBSignature b = m_IdentifierMappingFactory.CreateBSignatureMapping(codedParameterMember, FailsafeFixedBSignatureType.Output).GetOrCreateBSignature();
                    // The element name joins the output signature name with the call's signature
                    // names; for an output named X and call signatures A and B it is "X, A, B".
                    data.Group.Add(m_CallAndAccessTreeFactory.CreateGlobalContextElement(outputInterfaceValue, GlobalContextNodeType.DataElementsAccess, GlobalContextDirectionType.CallOcorrWrite, data.AccessUsage.GetRecord(outputInterfaceValue, GlobalContextNodeType.DataElementsAccess), b.BSignatureValue, singleDsignature.Aggregate(b.SignatureName, (s, b_1) => s + ", " + b_1.SignatureName), singleDsignature, parameter.Item2.WiringRestrictions, -1));
                }
            }

            // When IsCover, the coded identification of the output macros is recorded as a write.
            FindAndAssignCodedIdentification(data, outputMacros, GlobalContextDirectionType.CallOcorrWrite);
        }
        /// <summary>
        /// Yields lazily, for each ParameterOrCall interface parameter that maps to a coded member,
        /// the member, the parameter and the member's virtual section, filtered by the member's
        /// section in the called block's guideline.
        /// </summary>
        private IEnumerable<Tuple<ICompileInterfaceMember, IInterfaceParameter, VirtualSection>> GetCallParametersForSide(IGenericInstruction genericInstruction, HashSet<Section> defindedSection)
        {
            ICodedInterfaceGuideline interfaceGuideline = genericInstruction.CalledBlock.InterfaceGuideline;
            //the parameters have to access the structure with tree-entries, different calls are returning different objects:
            foreach (IInterfaceParameter interfaceParameter in genericInstruction.InterfaceParameters
                .Where(t => t.InterfaceType == InterfaceType.ParameterOrCall)) {
                ICompileInterfaceMember interfaceParameterMember;
                if (genericInstruction.TryGetCodedDataMember(interfaceParameter, out interfaceParameterMember) && defindedSection.Contains(interfaceGuideline.GetSectionOf(interfaceParameterMember))) {
                    yield return new Tuple<ICompileInterfaceMember, IInterfaceParameter, VirtualSection>(interfaceParameterMember, interfaceParameter, interfaceGuideline.GetVirtualSectionOf(interfaceParameterMember));
                }
            }
        }
        /// <summary>
        /// Returns the only macro with a DataElementsAccess interface parameter whose member equals
        /// the given one, null if none, and throws InvalidOperationException if several match; used
        /// for both input and output macros.
        /// </summary>
        private IMacroInstruction TryGetMacroOfRepresentingParameter(IEnumerable<IMacroInstruction> outputMacros, ICompileInterfaceMember interfaceParameterMember)
        {
            return outputMacros.SingleOrDefault(t => t.InterfaceParameters.Any(x => x.HasValue && x.Value.ValueType == InterfaceValueType.DataElementsAccess && x.Value.HasDataMember && x.Value.CompileIntefaceMember.Equals(interfaceParameterMember)));
        }

        /// <summary>
        /// Only runs inside correction blocks, as reported by the state; in loop-end blocks the
        /// match uses LookupId alone.
        /// </summary>
        private void FindAndAssignDCorrCorrectionsInCorrectionBlock(IGlobalDataContextState data, IMacroInstruction macro, long macroId)
        {
            // In a jump-label correction block an BRIVOBEX assign records a read and a write, and a
            // plain add records only a read. In a loop-end correction block a subtract is recorded
            // with no access record.
            if (data.IsInJumpLabelCorrectionBlock) {
                if (macro.Macro.CompilerMacroInformation.LookupId == MacroLookupIds.BrivobexAssign && macro.Macro.CompilerMacroInformation.SelectorId == MacroSelectorIds.BrivobexAssign) {
                    AssignDCorrMacroInCorrectionBlock(data, macro, GlobalContextDirectionType.DisplayCcorrWrite, true, true, macroId);
                }
                else if (macro.Macro.CompilerMacroInformation.LookupId == MacroLookupIds.PlainAdd && macro.Macro.CompilerMacroInformation.SelectorId == MacroSelectorIds.PlainAdd) {
                    AssignDCorrMacroInCorrectionBlock(data, macro, GlobalContextDirectionType.DisplayCcorrWrite, true, false, macroId);
                }
            }
            else if (data.IsInLoopEndCorrectionBlock && macro.Macro.CompilerMacroInformation.LookupId == MacroLookupIds.PlainSub) {
                AssignDCorrMacroInCorrectionBlock(data, macro, GlobalContextDirectionType.DisplayCcorrWrite, false, false, macroId);
            }
        }
        /// <summary>
        /// Records a DCorr correction macro: its Max D-signature parameter is the position, a read
        /// record is inserted only when requested, and a second DataElementsAccess write element
        /// without a record is added when withWrite is set.
        /// </summary>
        private void AssignDCorrMacroInCorrectionBlock(IGlobalDataContextState data, IMacroInstruction macro, GlobalContextDirectionType globalContextDirectionType, bool withReadAccessRecord, bool withWrite, long macroId)
        {
            // Single throws unless the macro has exactly one D-signature parameter of type Max.
            IDSignatureParameter firstDSignaturePardef = macro.AllParameters.OfType<IDSignatureParameter>().Single(t => t.DSignatureType == Siemens.Welrator.Safety.Interface.Trees.Coded.DSignatureType.Max);

            IInterfaceValue firstPosition = (IInterfaceValue)firstDSignaturePardef.Value;
            IBSignatureParameter bSignatureParameter = macro.AllParameters.OfType<IBSignatureParameter>().First(t => t.BSignatureType == Interface.Trees.Coded.BSignatureType.Instance);
            // The instance B-signature values must sum to zero, otherwise the method throws before
            // any element is added.
            if (bSignatureParameter.Value.BSignatures.Sum(t => t.BSignatureValue) != 0L) {
                throw new InvalidOperationException("Fixed instanceBSignature must be 0!");
            }

            IGlobalContextLocalAccessSubRecord codedWriteOfDCorrCorrection = withReadAccessRecord ? data.LocalAccessRecord.InsertReadRecord() : null;
            data.Group.Add(m_CallAndAccessTreeFactory.CreateGlobalContextElement(firstPosition, GlobalContextNodeType.PlainElementsAccess, globalContextDirectionType, codedWriteOfDCorrCorrection, firstDSignaturePardef, macro, bSignatureParameter, bSignatureParameter, 0, macroId));

            if (withWrite) {
                data.Group.Add(m_CallAndAccessTreeFactory.CreateGlobalContextElement(firstPosition, GlobalContextNodeType.DataElementsAccess, GlobalContextDirectionType.DisplayCcorrWrite, null, firstDSignaturePardef, macro, bSignatureParameter, bSignatureParameter, 0, macroId));
            }
        }
        private void FindAndAssignGlobalDataOf(IGlobalDataContextState data, IMacroInstruction macro, GlobalContextDirectionType directionType, WiringRestrictionsEnum wiringRestrictions, long macroId, VirtualSection section)
        {
            // Collects the interface parameters of the macro that carry no B-signature correction
            // value; only relevant B-signature parameters pointing to them are examined.
            HashSet<IInterfaceParameter> interfaceParametersOfMacroWhichHaveNoBSignatureCorrectionValue = GetInterfaceParametersOfMacroWhichHaveNoBSignatureCorrectionValue(macro);

            IEnumerable<IBSignatureParameter> globalDataRelevantBSignatureParameters = GetRelevantBSignatureParameters(macro)
                .Where(t => interfaceParametersOfMacroWhichHaveNoBSignatureCorrectionValue.Contains(t.InterfaceParameter));

            // The predicate passes the virtual section on so NeedsAContextStateElement can detect
            // coded InOut outputs of the current call.
            FindAndAssign(
                    data,
                    macro,
                    globalDataRelevantBSignatureParameters,
                    directionType,
                    (v, t) => NeedsAContextStateElement(v, t, data, section),
                    wiringRestrictions,
                    macroId);

            if (data.IsCover) { //model coded Identification too: it is a global data reading or writing parameter which automatically makes it an Icorr or Ccorr.
                FindAndAssignCodedIdentification(data, macro, directionType, macroId);
            }
        }
        /// <summary>
        /// Records coded identifications only for IsCover blocks, taking each macro's id from the
        /// state.
        /// </summary>
        private void FindAndAssignCodedIdentification(IGlobalDataContextState data, IEnumerable<IMacroInstruction> macros, GlobalContextDirectionType direction)
        {
            //Ecode and Dcode need just treatment in coded instance data, iCcorr always counts as 0, since this value is not used (Dsignature not present in Call. cCorr is always 0).
            if (data.IsCover) {
                foreach (IMacroInstruction macro in macros) {
                    FindAndAssignCodedIdentification(data, macro, direction, data.GetMacroIdFor(macro));
                }
            }
        }
        private void FindAndAssignCodedIdentification(IGlobalDataContextState data, IMacroInstruction macro, GlobalContextDirectionType directionType, long macroId)
        {
            // Looks for the single Return interface parameter whose value is a Block;
            // SingleOrDefault yields null for none and throws for several.
            IInterfaceValue field = macro.InterfaceParameters
                .Where(t => t.Section == InterfaceSection.Return && t.HasValue && t.Value.ValueType == InterfaceValueType.Block)
                .Select(t => t.Value).SingleOrDefault();

            if (field != null) {
                IInstructionBlock block = macro.ParentInstructionBlock;
                if (field.IsXpDynamicArrayValue) {
                    // Only the first index of the first array dimension is used to qualify the
                    // array element.
                    IArrayQualifier arrayQualifier = m_IdentifierMappingFactory.CreateArrayQualifier(new int[1] { field.CompileIntefaceMember.ArrayIndices[0][0] }); //we only have the array index we need.
                    // For dynamic array values only the virtual B-signature mapping is created; no
                    // element is added to the group.
                    m_IdentifierMappingFactory.CreateVirtualBSignatureMappingXP(field.CompileIntefaceMember, arrayQualifier, FailsafeFixedBSignatureType.None, field.CompileIntefaceMember.ArrayName);
                }
                else {
                    // Resolves the callable behind the multi-instance parent; it must be called
                    // exactly once from this block, otherwise the method throws.
                    ICallable calledCallable = block.CodedTree.GetEvtalinbleFor<ICallable>(field.CompileIntefaceMember.MultiInstanceParent);
                    if (calledCallable.GetCallsOf(block).Count() != 1) {
                        throw new InvalidOperationException("The multiinstance of " + calledCallable.InstanceName + " is not called only once!");
                    }

                    IBSignature callerBSignature = m_IdentifierMappingFactory.CreateBSignatureMapping(block.Block, calledCallable, 0).GetOrCreateBSignature();
                    IBSignature targetBSignature = m_IdentifierMappingFactory.CreateBSignatureMapping(field.CompileIntefaceMember).GetOrCreateBSignature();

                    // The element uses the target's B-signature value, names target and caller
                    // signatures joined by a comma, and carries the caller's value as its only
                    // D-signature entry.
                    data.Group.Add(m_CallAndAccessTreeFactory.CreateGlobalContextElement(field, GlobalContextNodeType.DataElementsAccess, directionType, data.AccessUsage.GetRecord(field, GlobalContextNodeType.DataElementsAccess), targetBSignature.BSignatureValue, targetBSignature.SignatureName + ", " + callerBSignature.SignatureName, new int[1] { callerBSignature.BSignatureValue }, 0, macroId));
                }
            }
        }
        /// <summary>
        /// Unconnected pins are the relevant B-signature parameters whose value is an
        /// InitialAccess, with no filtering by correction values.
        /// </summary>
        private void FindAndAssignUnconnectedPins(IGlobalDataContextState data, IMacroInstruction macro, GlobalContextDirectionType directionType, WiringRestrictionsEnum wiringRestrictions, long macroId)
        {
            IEnumerable<IBSignatureParameter> globalDataRelevantBSignatureParameters = GetRelevantBSignatureParameters(macro);

            FindAndAssign(data, macro, globalDataRelevantBSignatureParameters, directionType, (t, d) => t.ValueType == InterfaceValueType.InitialAccess, wiringRestrictions, macroId);
        }
        /// <summary>
        /// Idb accesses are the relevant B-signature parameters whose value is a
        /// DataElementsAccess.
        /// </summary>
        private void AssignCallIdb(IGlobalDataContextState data, IMacroInstruction macro, GlobalContextDirectionType directionType, WiringRestrictionsEnum wiringRestrictions, long macroId)
        {
            IEnumerable<IBSignatureParameter> globalDataRelevantBSignatureParameters = GetRelevantBSignatureParameters(macro);

            FindAndAssign(
                    data,
                    macro,
                    globalDataRelevantBSignatureParameters,
                    directionType,
                    (t, d) => t.ValueType == InterfaceValueType.DataElementsAccess,
                    wiringRestrictions,
                    macroId);
        }
        /// <summary>
        /// Turns the given B-signature parameters into elements of the current group, pairing each
        /// with the macro's Instance B-signature parameter for the same interface parameter and
        /// keeping only values accepted by valueFunc.
        /// </summary>
        private void FindAndAssign(IGlobalDataContextState data, IMacroInstruction macro, IEnumerable<IBSignatureParameter> globalDataRelevantBSignatureParameters, GlobalContextDirectionType directionType, Func<IInterfaceValue, GlobalContextNodeType, bool> valueFunc, WiringRestrictionsEnum wiringRestrictions, long macroId)
        {
            IEnumerable<IBSignatureParameter> instanceBSignatures = macro.AllParameters
                .OfType<IBSignatureParameter>()
                .Where(t => t.BSignatureType == BSignatureType.Instance && t.HasInterfaceParameter);

            // Ordering by interface section, then TempIndex, fixes the order in which valueFunc
            // runs; this matters because NeedsAContextStateElement flags written outputs as a side
            // effect.
            globalDataRelevantBSignatureParameters
                .OrderBy(x => x.InterfaceParameter.Section)
                .ThenBy(x => x.TempIndex)
                .Select(signatureParameter => new { signatureParameter, itfParameter = signatureParameter.InterfaceParameter })
                .Select(pair => new { pair, globalContextNodeType = pair.signatureParameter.Allocation == 0 ? GlobalContextNodeType.PlainElementsAccess : GlobalContextNodeType.DataElementsAccess }) //----> every BSignatureParameter gets the node type of its allocation
                .Select(arg => new { arg, possibleInstanceBSignatureParameter = instanceBSignatures.SingleOrDefault(t => t.InterfaceParameter == arg.pair.itfParameter) })
                .Where(x => x.arg.pair.itfParameter.HasValue && valueFunc(x.arg.pair.itfParameter.Value, x.arg.globalContextNodeType))
                .Select(x => CreateContextNode(x.arg.globalContextNodeType, directionType, x.arg.pair.itfParameter, data, macro, x.arg.pair.signatureParameter, x.possibleInstanceBSignatureParameter, wiringRestrictions, macroId))
                .ForEach(data.Group.Add);
        }
        /// <summary>
        /// Returns the interface parameters no correction parameter refers to, plus those whose
        /// correction parameter has no value. For interface parameters P1, P2, P3 with correction
        /// parameters on P1 (with value) and P2 (without), the result is P2 and P3.
        /// </summary>
        private HashSet<IInterfaceParameter> GetInterfaceParametersOfMacroWhichHaveNoBSignatureCorrectionValue(IMacroInstruction macro)
        {
            List<ICodedBSignatureCorrectionParameter> parsWhichCanHaveACorrectionValue = macro.AllParameters.OfType<ICodedBSignatureCorrectionParameter>().ToList();
            List<IInterfaceParameter> interfacePars = parsWhichCanHaveACorrectionValue.Select(t => t.InterfaceParameter).ToList();

            IEnumerable<IInterfaceParameter> parsWhichCannotHaveCorrectionValue = macro.AllParameters.OfType<IInterfaceParameter>().Except(interfacePars);
            IEnumerable<IInterfaceParameter> parsWhichHaveACorrectionValueButHaveNoBSignatureCorrectionValue = parsWhichCanHaveACorrectionValue.Where(t => !t.HasValue).Select(t => t.InterfaceParameter);
            return new HashSet<IInterfaceParameter>(parsWhichCannotHaveCorrectionValue.Concat(parsWhichHaveACorrectionValueButHaveNoBSignatureCorrectionValue));
        }
        /// <summary>
        /// Relevant parameters refer to an interface parameter and have one of the kinds in
        /// s_RelevantBSignatureTypes.
        /// </summary>
        private IEnumerable<IBSignatureParameter> GetRelevantBSignatureParameters(IMacroInstruction macro)
        {
            return macro.AllParameters.OfType<IBSignatureParameter>().Where(t => t.HasInterfaceParameter && s_RelevantBSignatureTypes.Contains(t.BSignatureType));
        }
        private IGlobalContextElement CreateContextNode(GlobalContextNodeType nodeType, GlobalContextDirectionType directionType, IInterfaceParameter position, IGlobalDataContextState data, IMacroInstruction macro, IBSignatureParameter bSignatureParameter, IBSignatureParameter possibleBSignatureInstanceParameter, WiringRestrictionsEnum restrictions, long macroId)
        {
            IInterfaceValue interfaceValue = position.Value;

            // An access record is attached only when the value type needs a correction; otherwise
            // the element gets no record.
            IGlobalContextLocalAccessSubRecord localAccessSubRecord = HasCorrection(data, interfaceValue.ValueType) ? data.AccessUsage.GetRecord(interfaceValue, nodeType) : null;
            return m_CallAndAccessTreeFactory.CreateGlobalContextElement(interfaceValue, nodeType, directionType, localAccessSubRecord, position, macro, bSignatureParameter, possibleBSignatureInstanceParameter, restrictions, macroId);
        }
        /// <summary>
        /// Comparison accesses never need a correction, and neither do InitialAccess values in an
        /// IsCover block; every other value type does.
        /// </summary>
        private static bool HasCorrection(IGlobalDataContextState data, InterfaceValueType valueType)
        {
            bool isOutputInOutOfStartupCode = data.IsCover && valueType == InterfaceValueType.InitialAccess;
            return valueType != InterfaceValueType.NormalAccessForComparison && !isOutputInOutOfStartupCode;
        }
        /// <summary>
        /// A call is coded only when it has a callable and that callable is coded.
        /// </summary>
        private bool IsCodedCall(IGenericInstruction genericInstruction)
        {
            return genericInstruction.IsCall && genericInstruction.CallParameter.Value.HasCallable && genericInstruction.CallParameter.Value.Callable.IsCoded;
        }
        /// <summary>
        /// Tells whether a coded call with global context lies between a jump and its plain label,
        /// in the order of the groups created so far. Both groups must already exist, otherwise
        /// First throws.
        /// </summary>
        private bool GetContainsBlockCalls(IGlobalDataContextState data, string correctionLabel, JumpLabelDirection direction)
        {
            IJumpGlobalContextGroup jumpGroup = data.GlobalContextGroups.OfType<IJumpGlobalContextGroup>().First(t => t.CorrectionLabelName == correctionLabel);
            string plainRelatedLabelName = jumpGroup.PlainLabelName;

            IGlobalContextGroup labelGroup = data.GlobalContextGroups.First(t => t.GlobalContextGroupType == GlobalContextGroupType.JumpLabelOrFirstLoopEndInstruction && t.Has(GlobalContextGroupIdentifierType.PlainLabel) && t.Get(GlobalContextGroupIdentifierType.PlainLabel) == plainRelatedLabelName);

            IEnumerable<IGlobalContextGroup> innerCorrectionGroups;
            if (direction == JumpLabelDirection.Forwards) {
                // For a forward jump the range is selected by SkipThenTakeWhile starting at the
                // jump group and stopping at the label group; backward jumps swap the two ends.
                innerCorrectionGroups = data.GlobalContextGroups.SkipThenTakeWhile(g => g != jumpGroup, g => g != labelGroup);
            }
            else if (direction == JumpLabelDirection.Backwards) {
                innerCorrectionGroups = data.GlobalContextGroups.SkipThenTakeWhile(g => g != labelGroup, g => g != jumpGroup);
            }
            else {
                throw new InvalidOperationException("Forward or Backward are the only viable options.");
            }

            // Calls with only propagation or an empty context do not count; only
            // CallContextWithGlobalContext groups do.
            return innerCorrectionGroups.Any(t => t.GlobalContextGroupType == GlobalContextGroupType.CallContextWithGlobalContext);
        }
        /// <summary>
        /// Decides whether a value needs a global context element. Normal accesses always do,
        /// comparisons only when coded, and InitialAccess only for a coded InOut output of the
        /// current call. DisplayElements values are then judged by their section in the current
        /// block.
        /// </summary>
        private bool NeedsAContextStateElement(IInterfaceValue interfaceValue, GlobalContextNodeType nodeType, IGlobalDataContextState data, VirtualSection virtualSection)
        {
            if (interfaceValue.ValueType == InterfaceValueType.NormalAccess
                || (interfaceValue.ValueType == InterfaceValueType.NormalAccessForComparison && IsCoded(interfaceValue))
                || (interfaceValue.ValueType == InterfaceValueType.InitialAccess && IsCodedInOutOutputOnCall(data, interfaceValue, virtualSection))) {
                return true;
            }

            // Values other than DisplayElements, and DisplayElements values without a data member,
            // never get an element from this point on.
            if (interfaceValue.ValueType != InterfaceValueType.DisplayElements || !interfaceValue.HasDataMember) {
                return false;
            }

            Section section = data.Block.InterfaceGuideline.GetSectionOf(interfaceValue.CompileIntefaceMember);

            //StatusValue == Undefined if the variable has been read and written. => We can safely read all variables ((StatusValue == Undefined)), but just need to remember (and return false) when we have already written an out-element.
            if (section == Section.Out) {
                // A data access to an Out member only flags it as written and returns false; a
                // later plain access to the same member then also returns false.
                if (nodeType == GlobalContextNodeType.DataElementsAccess) {
                    data.FlagOutputAsWritten(interfaceValue);
                }
                else if (nodeType == GlobalContextNodeType.PlainElementsAccess) {
                    return !data.OutputIsAlreadyWritten(interfaceValue) && !data.PlainIsFunction;
                }
                else {
                    // Out members accessed with any node type other than data or plain elements
                    // throw.
                    throw new InvalidOperationException(string.Format("{0} is not allowed yet.", nodeType)); // => Maybe it is a plain out?!
                }
            }
            else if (section == Section.In) {
                // In members need an element only as a data access and only when PlainIsFunction
                // is false.
                return nodeType == GlobalContextNodeType.DataElementsAccess && !data.PlainIsFunction;
            }

            return false;
        }
        /// <summary>
        /// True only while a coded call is being processed, the called block has
        /// IsBlockGroupCommunication set, the value is coded and the member lies in the
        /// InitialValue virtual section.
        /// </summary>
        private bool IsCodedInOutOutputOnCall(IGlobalDataContextState data, IInterfaceValue interfaceValue, VirtualSection section)
        {
            IGenericInstruction currentCall = data.CurrentCall;

            if (currentCall == null || !currentCall.CalledBlock.IsBlockGroupCommunication || !IsCoded(interfaceValue)) {
                return false;
            }

            return section == VirtualSection.InitialValue;
        }
        /// <summary>
        /// A value is coded when its member's name passes the coded variable convention; for array
        /// elements the parent's name is checked instead. Values without a data member are never
        /// coded.
        /// </summary>
        private bool IsCoded(IInterfaceValue interfaceValue)
        {
            if (!interfaceValue.HasDataMember) {
                return false;
            }

            ICompileInterfaceMember member = interfaceValue.CompileIntefaceMember;
            if (member.AreYouA(DataMemberContext.ArrayElement)) {
                return m_PlainCodedVariableConventions.IsCodedVariable(member.Parent.Name);
            }

            return m_PlainCodedVariableConventions.IsCodedVariable(member.Name);
        }
        /// <summary>
        /// Array references are members of type ARRAY_Reference, or S7 references whose type
        /// contains dynamic dimensions.
        /// </summary>
        private bool IsCodedReferenceForArray(ICompileInterfaceMember parameter)
        {
            return parameter.TypeData.OperandType == TypeClass.ARRAY_Reference || (parameter.AreYouA(DataMemberContext.S7Reference) && parameter.TypeData.ContainsDynamicDimensions());
        }
    }
}
