/*
 * Records deferred debug-info actions while a ladder (LAD) network is converted into a logic tree,
 * and later runs them to attach computed debug operand values to the original LAD contacts, parts,
 * wires and power rail. During conversion the part overload of ICopyDIFromNetToTree.CopyDIToNode
 * registers one action per element id: leaf actions for contacts, NOT actions keyed by the wire
 * that feeds a NOT, and non-leaf actions for other parts. CreateLeafDebugInfo and
 * CreateNonLeafDebugInfo then run these actions by id, so registration must come first. A one-shot
 * power-rail action is shared by all of them and runs after the first such action completes,
 * attaching TRUE to the power-rail wire.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Fbd;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FbdExternal.FbdCompTypBasic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Utilities.IFC;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    /// <summary>
    /// Of the interface members, only CopyDIToNode for a part and the two AND-insertion hooks
    /// record anything; the remaining hooks return true or do nothing.
    /// </summary>
    internal class LadConvertDebugInfoCreator : ILanguageConvertDebugInfoCreator, IDebugInformationLangConvInsideFBD, IDebugInformationLangConvStlFbd, IDebugUnitInformationCreator, ICopyDIFromNetToTree
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly IPartStatusCalculator m_PartStatusCalculator;

        /// <summary>
        /// Pending one-shot action that attaches TRUE to the power-rail wire; it is null when
        /// nothing is pending or it has already been consumed.
        /// </summary>
        private Action m_PowerrailAction;
        /// <summary>
        /// Keyed by the UId of the tree reference of a contact node, not by the contact part's own
        /// UId.
        /// </summary>
        private readonly IDictionary<int, Action<IDebugOperand, IDebugOperand>> m_LeafActions = new Dictionary<int, Action<IDebugOperand, IDebugOperand>>();
        /// <summary>
        /// Keyed by a part UId, or by the PartKey of an AND node inserted during conversion, which
        /// gets a do-nothing action.
        /// </summary>
        private readonly IDictionary<int, Action<IFLDPartConnection, IDebugOperand>> m_NonLeafActions = new Dictionary<int, Action<IFLDPartConnection, IDebugOperand>>();
        /// <summary>
        /// Keyed by the UId of the wire feeding a NOT part, so one wire can lead to several NOT
        /// parts and each gets its own action.
        /// </summary>
        private readonly IDictionary<int, ICollection<Action<IDebugOperand, IDebugOperand>>> m_NotActions = new Dictionary<int, ICollection<Action<IDebugOperand, IDebugOperand>>>();

        public LadConvertDebugInfoCreator(ICompileUnit compileUnit, IPartStatusCalculator partStatusCalculator)
        {
            m_CompileUnit = compileUnit;
            m_PartStatusCalculator = partStatusCalculator;
        }

        public void CreatePowerrailDebugInfo()
        {
            if (m_PowerrailAction != null) {
                ConsumePowerrailAction().Invoke();
            }
        }

        /// <summary>
        /// The first argument to the leaf action is attached to the contact and the second to the
        /// contact's out wire; an element id without a registered action is ignored.
        /// </summary>
        public void CreateLeafDebugInfo(int elementId, bool negated, IDebugOperand leafValue, IDebugOperand rloOutValueWithNegation)
        {
            // For a negated contact the operand value is inverted here, so the value attached to
            // the contact includes the negation.
            if (negated) {
                leafValue = m_PartStatusCalculator.Negate(leafValue);
            }
            if (m_LeafActions.TryGetValue(elementId, out Action<IDebugOperand, IDebugOperand> leafAction)) {
                leafAction.Invoke(leafValue, rloOutValueWithNegation);
            }
        }

        public void CreateNonLeafDebugInfo(int elementId, IFLDPartConnection outConnection, IDebugOperand rloOutValueWithNegation)
        {
            if (m_NonLeafActions.TryGetValue(elementId, out Action<IFLDPartConnection, IDebugOperand> nonLeafAction)) {
                nonLeafAction.Invoke(outConnection, rloOutValueWithNegation);
            }
        }

        /// <summary>
        /// An element counts as handled if it has any kind of action, including the do-nothing
        /// actions registered for inserted ANDs.
        /// </summary>
        public bool ContainsLanguageConvertActionForElement(int elementId) =>
            m_LeafActions.ContainsKey(elementId) ||
            m_NonLeafActions.ContainsKey(elementId) ||
            m_NotActions.ContainsKey(elementId);

        /// <summary>
        /// Returns the live dictionary, so entries added or removed by the caller change what
        /// CreateLeafDebugInfo finds.
        /// </summary>
        public IDictionary<int, Action<IDebugOperand, IDebugOperand>> GetLeafActions() => m_LeafActions;

        /// <summary>
        /// Returns true without recording anything, as do the CopyDIToNode overloads that do not
        /// take a part.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyLogicChildDIToNode(IFLDTree tree) =>
            true;

        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDWire w, IFLDPart p, IFLDPartConnection negatedConnection, IFLDReference operand)
        {
            return true;
        }

        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDPartConnection negatedConnection)
        {
            return true;
        }

        /// <summary>
        /// Chooses the action kind from the node and part: a contact node gives a leaf action, a
        /// NOT gate a NOT action, and anything else a non-leaf action.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDPart part)
        {
            // Only the first power-rail wire found while no action is pending is kept; after the
            // action is consumed, a later part can store a new one.
            if (m_PowerrailAction == null) {
                IFLDPartConnection connection = part.AccessHelper.GetLineInConnection();
                if (connection?.Wire != null) {
                    if (connection.Wire.Powerline) {
                        StorePowerrailAction(connection.Wire);
                    }
                }
            }

            if (node.GateType == GateTypeInternal.Contact) {
                CreateLeafDebugInfoAction(part, node.TreeReference.FLDRef.UId);
            }
            else if (part.Gate.Type == GateTypeInternal.Not) {
                // Assumes a NOT part always has a line-in connection with a wire; the NOT action
                // is keyed by that wire so it runs when a value reaches the wire.
                int wireId = part.AccessHelper.GetLineInConnection().Wire.UId;
                CreateNotAction(wireId, part);
            }
            else {
                CreateNonLeafDebugInfoAction(part);
            }
            return true;
        }

        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDWire wire)
        {
            return true;
        }

        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDReference reference)
        {
            return true;
        }

        /// <summary>
        /// A do-nothing entry marks the inserted AND as handled so CreateNonLeafDebugInfo finds it
        /// but attaches nothing; the same holds for the next hook.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode_GetInsertedAnd_TransferNegation(IFLDNode and, IFLDNode sonNode)
        {
            m_NonLeafActions[and.PartKey] = (connection, operand) => { };
            return true;
        }

        bool ICopyDIFromNetToTree.CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(IFLDNode contactNode, IFLDNode andNode)
        {
            m_NonLeafActions[andNode.PartKey] = (connection, operand) => { };
            return true;
        }
        
        /// <summary>
        /// The element ids are taken now, at registration, so the action needs only the captured
        /// LanguageElement values when it runs.
        /// </summary>
        private void CreateLeafDebugInfoAction(IFLDPart ladContact, int elementId)
        {
            int ladCompileUnitId = ladContact.Net.Dependency.CompileUnit.RefID;
            LanguageElement ladContactElement = new LanguageElement(ladCompileUnitId, ladContact.UId);
            IFLDWire ladContactOutWire = ladContact.AccessHelper.GetLineOutConnection().Wire;
            LanguageElement ladContactOutWireElement = new LanguageElement(ladCompileUnitId, ladContactOutWire.UId);

            // The two operands are passed on in the same order: the first goes to the contact and
            // the second to its out wire.
            m_LeafActions[elementId] = (rloInValue, operandValue) => {
                ExecuteLeafAction(ladContactElement, ladContactOutWireElement, rloInValue, operandValue);
            };
        }

        /// <summary>
        /// Attaches both values as BOOL, then consumes the power-rail action if one is pending,
        /// then passes the out-wire value to NOTs fed by that wire.
        /// </summary>
        private void ExecuteLeafAction(LanguageElement ladContact, LanguageElement ladContactOutWire, IDebugOperand operandValue, IDebugOperand rloOutValue)
        {
            const TypeClass boolType = TypeClass.BOOL;
            operandValue.Attach(ladContact.CompileUnitId, ladContact.ElementId, boolType);
            rloOutValue.Attach(ladContactOutWire.CompileUnitId, ladContactOutWire.ElementId, boolType);
            if (m_PowerrailAction != null) {
                ConsumePowerrailAction().Invoke();
            }

            // A NOT on the out wire receives the out-wire value as its input and its negation as
            // its output; the negation is computed only if such a NOT exists.
            ExecuteNotAction(ladContactOutWire.ElementId, rloOutValue, () => m_PartStatusCalculator.Negate(rloOutValue));
        }

        private void CreateNonLeafDebugInfoAction(IFLDPart ladPart)
        {
            m_NonLeafActions[ladPart.UId] = (connection, operand) => {
                ExecuteNonLeafAction(ladPart, connection, operand);
            };
        }

        /// <summary>
        /// Looks up the LAD wire on the pin matching the converted output pin and attaches the
        /// value before negation to it, because a negated output in the converted form is the
        /// inverse of what the LAD wire carries.
        /// </summary>
        private void ExecuteNonLeafAction(IFLDPart ladPart, IFLDPartConnection fbdOutConnection, IDebugOperand rloOutValueWithNegation)
        {
            IFLDWire wire = ladPart.AccessHelper.GetConnection(fbdOutConnection.Pin.UId).Wire;
            IDebugOperand rloOutValueWithoutNegation;
            // Example: output negated and value 1 gives 0 on the wire; NOTs fed by that wire get
            // input 0 and output 1, reusing the given value rather than negating twice.
            if (fbdOutConnection.Negated) {
                rloOutValueWithoutNegation = m_PartStatusCalculator.Negate(rloOutValueWithNegation);
                ExecuteNotAction(wire.UId, rloOutValueWithoutNegation, () => rloOutValueWithNegation);
            }
            else {
                rloOutValueWithoutNegation = rloOutValueWithNegation;
                ExecuteNotAction(wire.UId, rloOutValueWithoutNegation, () => m_PartStatusCalculator.Negate(rloOutValueWithoutNegation));
            }
            // NOT actions run before this attach and the power-rail action after it.
            rloOutValueWithoutNegation.Attach(wire);
            if (m_PowerrailAction != null) {
                ConsumePowerrailAction().Invoke();
            }
        }

        /// <summary>
        /// Adds to an existing list for the wire rather than replacing it, so several NOT parts on
        /// one wire each get their action.
        /// </summary>
        private void CreateNotAction(int associatedElementId, IFLDPart ladNot)
        {
            Action<IDebugOperand, IDebugOperand> action = (rloInValue, rloOutValue) => {
                ExecuteNotAction(ladNot, rloInValue, rloOutValue);
            };
            if (m_NotActions.TryGetValue(associatedElementId, out ICollection<Action<IDebugOperand, IDebugOperand>> actions)) {
                actions.Add(action);
            }
            else {
                m_NotActions[associatedElementId] = new Collection<Action<IDebugOperand, IDebugOperand>> {action};
            }
        }

        /// <summary>
        /// Attaches the input to the NOT part and the output to its out wire, then continues with
        /// NOTs fed by that out wire.
        /// </summary>
        private void ExecuteNotAction(IFLDPart ladNot, IDebugOperand rloInValue, IDebugOperand rloOutValue)
        {
            IFLDWire ladNotOutWire = ladNot.AccessHelper.GetLineOutConnection().Wire;
            rloInValue.Attach(ladNot);
            rloOutValue.Attach(ladNotOutWire);
            // For a NOT chained after this one, its input is this NOT's output and its output is
            // this NOT's input, since two negations restore the value; the chain continues along
            // further NOTs.
            ExecuteNotAction(ladNotOutWire.UId, rloOutValue, () => rloInValue);
        }

        /// <summary>
        /// The negated value comes from a function called once per registered action, so no Negate
        /// call happens when the wire feeds no NOT.
        /// </summary>
        private void ExecuteNotAction(int associatedElementId, IDebugOperand notValue, Func<IDebugOperand> negatedNotValue)
        {
            if (m_NotActions.TryGetValue(associatedElementId, out ICollection<Action<IDebugOperand, IDebugOperand>> notActions)) {
                foreach (Action<IDebugOperand, IDebugOperand> notAction in notActions) {
                    notAction.Invoke(notValue, negatedNotValue.Invoke());
                }
            }
        }

        private void StorePowerrailAction(IFLDWire wire) =>
            m_PowerrailAction = () => {
                m_PartStatusCalculator.GetTrue().Attach(wire);
            };

        /// <summary>
        /// Clears the field before returning the action, so it runs at most once even if it is
        /// invoked later by the caller.
        /// </summary>
        private Action ConsumePowerrailAction()
        {
            Action klean = m_PowerrailAction;
            m_PowerrailAction = null;
            return klean;
        }

        /// <summary>
        /// The hooks from here on have empty bodies or return true, so they record no debug
        /// information.
        /// </summary>
        void IDebugInformationLangConvStlFbd.Init()
        {
        }

        ICompileUnit IDebugUnitInformationCreator.CompileUnit => m_CompileUnit;

        void IDebugUnitInformationCreator.Abort()
        {
        }

        void IDebugInformationLangConvStlFbd.Abort()
        {
        }

        bool IDebugInformationLangConvInsideFBD.SetTree(IFLDTree tree) =>
            true;

        bool IDebugInformationLangConvInsideFBD.UpdateTree(IFLDTree tree) =>
            true;

        bool IDebugInformationLangConvInsideFBD.SetNet(IFLDNet net) =>
            true;

        bool IDebugInformationLangConvInsideFBD.UpdateNet(IFLDNet net) =>
            true;

        ICopyDIFromNetToTree IDebugInformationLangConvInsideFBD.GetCopyDIFromNetToTreeInstance()
        {
            return this;
        }

        IDebugInformationLangConvToFup IDebugInformationLangConvInsideFBD.GetLanguageConvertToFupInstance()
        {
            // No converter into FBD form is provided by this creator; callers receive null.
            return null;
        }

        bool IDebugInformationLangConvInsideFBD.KopToFupDone() =>
            true;

        bool IDebugInformationLangConvInsideFBD.FdToLdConvertCheckSucceeded(bool kop) =>
            true;


        bool IDebugInformationLangConvInsideFBD.BuildNot_AfterNotPartInstanceCreation(IFLDPartConnection connection, IFLDPart notPart) =>
            true;

        bool IDebugInformationLangConvInsideFBD.BuildNot_AfterNotPartIsWired(IFLDPartConnection connection) =>
            true;

        bool IDebugInformationLangConvInsideFBD.BuildContact_AfterContactPartAndWireInstanceCreation(IFLDWire start, IFLDPart contact, IFLDWire wire) =>
            true;

        bool IDebugInformationLangConvInsideFBD.BuildContact_AfterContactPartIsWired(IFLDPart contact) =>
            true;

        bool IDebugInformationLangConvInsideFBD.ReduceChainedGate_UpdateDIForNewPartDuringRewire(IFLDPart oldPart, IFLDPart newPart, IFLDWire oldWire) =>
            true;

        bool IDebugInformationLangConvInsideFBD.HangOut_DefaultFamily_ShortWireOrNotNegatedPart(IFLDPart part) =>
            true;

        bool IDebugInformationLangConvInsideFBD.TransformInner_AfterTransformationOfANDConnectionSons(IFLDPart andPart)
        {
            return true;
        }

        bool IDebugInformationLangConvInsideFBD.TransformAnds_AfterTransformInner(IFLDPart and, IFLDWire origWireOut, IFLDPartConnection negWireCon, IList<IFLDWireConnection> connections, IFLDWire last) =>
            true;

        bool IDebugInformationLangConvInsideFBD.RebuildAnd_Start(IFLDPart start) =>
            true;

        bool IDebugInformationLangConvInsideFBD.RebuildAnd_InTheRemoveContactLoop(IFLDPart rightPart) =>
            true;

        bool IDebugInformationLangConvInsideFBD.RebuildAnd_AfterCreationOfNewANDObject(IFLDPart newAndPart) =>
            true;

        bool IDebugInformationLangConvInsideFBD.RebuildAnd_InsideTheConnectInputsOfNewANDLoop(IFLDPart newAndPart, IFLDWire outWire) =>
            true;

        bool IDebugInformationLangConvInsideFBD.RebuildAnd_UpdatePinOne(IFLDPart newAndPart) =>
            true;

        bool IDebugInformationLangConvInsideFBD.FdToLdDone() =>
            true;

        void IDebugInformationLangConvInsideFBD.Save()
        {
        }
    }
}
