/*
 * Compile-time gate for a timer box that plugs into the multi-pin box gate machinery. The
 * constructor installs part and wire selectors for the family type, NoOfNodes reports a fixed box
 * size, and CheckSons validates the child nodes pin by pin, recursing into each child's own gate
 * check and stopping at the first error. For debugging, the line-out state is derived from the
 * elapsed-time wire ET, and an unconnected line-out uses the same path without a real statement.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentInfo_util;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.DOLExternal.PartInfo;
using Siemens.Welrator.Lang.PLInternal.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.LangElementMapping;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FlDiagram;
using Siemens.Welrator.PlcLanguages.FlDiagram.DOLPrivate.PartKind;
using Siemens.Welrator.PlcLanguages.FlDiagram.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates
{
    /// <summary>
    /// S7 modernized timer (IEC normed) 
    /// </summary>
    internal class TimerGate : MultiPinCompileBoxGate, DOLPrivate.GateInterface.IFLDTimerGate
    {
        /// <summary>
        /// public ctor
        /// </summary>
        public TimerGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // family.Type is read for both selectors below, so a null family is rejected here with
            // ArgumentNullException.
            if (family == null)
                throw new ArgumentNullException("family");

            // initialize part selector
            PartSelector = new PartSelectorPartAndNotPart
                (
                family.Type
                );

            // initialize wire selector
            WireSelector = new WireSelectorWireAndNotWire
                (
                family.Type
                );
        }

        /// <summary>
        /// Number of nodes of the timer box
        /// </summary>
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            // The count does not depend on the part attributes; IECTimerGate overrides it to
            // return 4, or 6 when EN is enabled.
            return 5;
        }

        /// <summary>
        /// overwrite because the son after the first boolean contact must be 
        /// also a contact or Nop
        /// </summary>
        protected override ErrorMessage CheckSons(
            IFLDNode current, 
            ErrorMessage errorMessage, 
            GateTypeInternal gt, 
            ref IFLDNode son)
        {
            // An error passed in from an earlier check is returned unchanged, and no son is
            // examined.
            if (errorMessage != null)
                return errorMessage;

            // The son reference is passed by ref, so the caller sees the last node visited, which
            // is null when every son passes.
            son = current.First;
            // The first son must be a set-box node or a leaf; a missing first son also yields
            // exactlyTwoSons.
            if (son == null || !son.IsSetBoxNodeOrLeaf())
            {
                // If son is null, the message is built with an empty gate type.
                return new ErrorMessage(null,
                    (int) DOLPrivateErrorCodes.exactlyTwoSons,
                    son != null ? son.GateType.ToString() : string.Empty, gt.ToString());
            }
            if (son != null)
            {
                // The first son is validated by its own gate, and its error is returned before any
                // later son is looked at.
                errorMessage = son.Gate.CheckNode(son);
                if (errorMessage != null)
                {
                    return errorMessage;
                }
            }
            // Counts pins for the sons after the first: the second son asks GetPinID for pin 1,
            // the third for pin 2, and so on.
            int cnt = 1;

            while ((son = son.Right) != null)
            {
                IFLDPartConnectionInternalUId conId = null;
                // Without a part no pin ID is looked up, so con stays null and the son is not
                // restricted by pin type.
                if (current.Part != null)
                {
                    conId = current.Gate.GetPinID(
                        Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings.TargetType.MC7Plus,
                        cnt,
                        current.PartAttributes);
                }
                IFLDPartConnection con = null;
                if (conId != null)
                {
                    current.Part.AccessHelper.TryGetConnection(conId, out con);
                }

                bool timerBoolInput = false;
                // Only a BOOL input pin marks the son as a boolean timer input that may hold any
                // gate type.
                if (con != null && con.Pin.Dir == PinDirection.Input && con.Pin.Type == TypeClass.BOOL)
                {
                    timerBoolInput = true;
                }

                // A son on a non-BOOL input pin must be a Contact; a son on an output pin is not
                // restricted. A son whose connection cannot be found is not restricted.
                if (!timerBoolInput && con != null && (con.Pin.Dir != PinDirection.Output) && (son.GateType != GateTypeInternal.Contact))
                {
                    // Reached, for example, when a son sits on a non-BOOL input pin such as a time
                    // value and is not a Contact.
                    return new ErrorMessage(null,
                        (int)DOLPrivateErrorCodes.lowerSonsNotOnlyNops,
                        son.GateType.ToString(), gt.ToString());
                }
                if (son.First != null)
                {
                    // The son's own first child is checked through its gate, not the son itself.
                    errorMessage = (son.First as IFLDNode).Gate.CheckNode(son.First);
                    if (errorMessage != null)
                    {
                        return errorMessage;
                    }
                }
                // Advances the pin index even when no connection was found, keeping sons and pins
                // aligned.
                cnt++;
            }
            return errorMessage;
        }

        public void CreateDebugInfoForLineOutPin(IRealStatement realStatement, IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
        {
            // The box's line-out state is derived from the elapsed-time wire ET, read as an INT
            // operand.
            var wire = lineOutConnection.Part.AccessHelper.GetWire(PinNames.ET);
            var sourceWireState = frag.DebugInfo.ReadOperand(wire);
            sourceWireState.Attach(wire, TypeClass.INT, null);
            if (realStatement != null)
            {
                // The operand is tied to the generated statement only when one exists.
                sourceWireState.LinkOutputOperandToRealStatement(realStatement);
            }
            // The timer state calculator turns the ET wire state into the state shown for the
            // line-out, which becomes the fragment's RLO.
            var sourceTimerOutputState = frag.PartStatusCalculator.CalculateTimerState(sourceWireState);

            frag.DebugRlo = sourceTimerOutputState;
            frag.DebugRlo.Attach(lineOutConnection.Part);
        }

        protected override void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
        {
            // An unconnected line-out has no generated statement, so the shared path runs with a
            // null statement.
            CreateDebugInfoForLineOutPin(null, lineOutConnection, frag);
        }
    }
}
