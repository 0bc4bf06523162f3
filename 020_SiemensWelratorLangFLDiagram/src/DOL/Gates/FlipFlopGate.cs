#region Using directives
using System;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates {
    /// <summary>
    /// Interface for the LAD flip flop gates
    /// </summary>
    internal class FlipFlopGate : MultiPinCompileBoxGate, IFLDFlipFlopGate {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="family">The connection family that will be associated with the new gate.</param>
        /// <param name="type">The gate type.</param>
        /// <exception cref="ArgumentNullException">Thrown when family is null.</exception>
        public FlipFlopGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {
            // Checked here for the exception contract, though the base constructor has already
            // received family.
            if (family == null) {
                throw new ArgumentNullException("family");
            }

            PartSelector = new PartSelectorPartAndNotPart(family.Type);
            WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }

        /// <summary>
        /// Checks tree-specific rules on the given tree. Called by <c>VerifyNodes()</c>.
        /// </summary>
        /// <param name="current">Tree to check.</param>
        /// <returns>An error message or null.</returns>
        public override ErrorMessage CheckNode(IFLDNode current) {
            int sons = current.CountSons();
            GateTypeInternal type = current.GateType;
            // A flip-flop node must have exactly two sons, the set input first and the reset input
            // second; any other count yields message 27.
            if (sons != 2) {
                return new ErrorMessage(null,
                                        27,
                                        new string[] { type.ToString() });
            }

            IFLDNode son = current.First;

            // The first son may be a set box node or a connected leaf, and fails with message 28.
            if (son == null || !son.IsSetBoxNodeOrConnectedLeaf()) {
                return new ErrorMessage(null,
                                        28,
                                        new string[] { son.GateType.ToString(), type.ToString() });
            }

            son = son.Right;
            // The second son may also be an unconnected leaf, unlike the first; otherwise message
            // 29.
            if (son == null || !son.IsSetBoxNodeOrLeaf()) {
                return new ErrorMessage(null,
                                        29,
                                        new string[] { son.GateType.ToString(), type.ToString() });
            }

            // Sons are checked recursively only after both pin rules pass.
            return current.Gate.CheckSubNodes(current);
        }

        /// <summary>
        /// Checks tree-specific rules on all sons recursively for the given tree portion. Called by
        /// <c>CheckNode()</c> or in some cases by <c>CheckSubNodes()</c> itself.
        /// </summary>
        /// <param name="current">Tree portion to check.</param>
        /// <returns>An error message or null.</returns>
        public override ErrorMessage CheckSubNodes(IFLDNode current) {
            if (current == null) {
                throw new ArgumentNullException("current");
            }

            ErrorMessage returnValue = null;
            IFLDNode son = current.First;
            if (son != null) {
                returnValue = son.Gate.CheckNode(son);
            }

            var sonOfOldSon = son == null ? null : son.Right;

            // The second son is checked only when the first produced no error, so at most one
            // message is returned.
            if (returnValue == null && sonOfOldSon != null) {
                returnValue = sonOfOldSon.Gate.CheckNode(sonOfOldSon);
            }

            return returnValue;
        }

        /// <inheritdoc />
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory) {
            if (factory == null) {
                throw new ArgumentNullException("factory");
            }
            return factory.GetFlipFlopGateCheck();
        }

        /// <summary>
        /// Creates the debug information for the given line out connection with an owned debug object.
        /// </summary>
        /// <param name="lineOutConnection">Line out connection to create debug information for.</param>
        /// <param name="frag">PLUS fragment the generated statements will be added to.</param>
        public void CreateDebugInfoForLineOutPin(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag) {
            IFLDWire wire = lineOutConnection.Part.AccessHelper.GetWire(PinNames.Q);
            // The debug RLO is the boolean value read from the wire on Q, tied to that wire and to
            // the part.
            frag.DebugRlo = frag.DebugInfo.ReadBoolOperand(wire);
            frag.DebugRlo.Attach(wire, TypeClass.Bool).Attach(lineOutConnection.Part);
        }

        /// <summary>
        /// Generate the debug information for an unconnected line out pin.
        /// </summary>
        /// <param name="lineOutConnection">Part connection for the unconnected line out pin.</param>
        /// <param name="frag">PLUS fragment the generated statements will be added to.</param>
        protected override void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag) {
            // Unconnected and connected line outs share one debug path, both reading Q.
            CreateDebugInfoForLineOutPin(lineOutConnection, frag);
        }
        
        /// <summary>
        /// Generates any ++Client-storages required by the flip flop gate S &amp; R pins.
        /// </summary>
        /// <param name="current">Current tree node for this fragment.</param>
        /// <param name="frag">Fragment to insert statements.</param>
        /// <param name="storageGenerator">Storage read / write generator.</param>
        public override void GenerateProDiagClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator) {
            // Only SR and RS boxes get diagnostic storage; any other gate type leaves the fragment
            // unchanged.
            if (current.GateType != GateTypeInternal.Sr && current.GateType != GateTypeInternal.Rs) {
                return;
            }

            IFLDPartConnection connS1 = null;
            // The return value is ignored; connS1 stays null when S1 has no connection and is
            // passed on as null.
            current.Part.AccessHelper.TryGetConnection(PinNames.S1, out connS1);

            // The S1 code is emitted first because the storage check below inspects the trailing
            // statements it produced.
            PlusGenerator.PlusGenerator.FlipFlopQ(connS1, frag);

            // initialize the storage only when there was code generated for S1
            if (StripOutStatementsUpToLDx_BOOL(frag)?.Operands?[0]?.Operand == null) {
                return;
            }

            // Storage statements are appended after the trimmed S1 code, so they follow the last
            // boolean load.
            var dbgObj = new LanguageElement(current.Part.Net.UId, current.Part.UId);
            var clientStorageStmts = storageGenerator.GenerateRLOStorage(dbgObj);
            foreach (var stmt in clientStorageStmts) {
                frag.Compiler.StatementArray.Add(stmt);
            }
        }
        
        /// <summary>
        /// Removes trailing PLUS statements up to the last boolean load statement.
        /// </summary>
        /// <param name="frag">PLUS fragment to delete the statements from.</param>
        /// <returns>The boolean load statement found, or null.</returns>
        private static IBaseStatement StripOutStatementsUpToLDx_BOOL(IFLDPlusFragment frag) {
            // Walks from the end so RemoveAt(i) never shifts an index still to be visited; on an
            // empty array the loop does not run and null is returned.
            for (int i = frag.Compiler.StatementArray.Count - 1; i >= 0; i--) {
                var stmt = frag.Compiler.StatementArray[i] as IPlusStatement;
                // The matching load statement itself is kept; only the statements after it are
                // removed.
                if (stmt is { Operation: PlusOperator.LDL_BOOL } || stmt is { Operation: PlusOperator.LDX_BOOL }) {
                    return stmt;
                }

                // Non-matching entries, including ones that are not IPlusStatement, are removed,
                // so with no load present the whole array is emptied.
                frag.Compiler.StatementArray.RemoveAt(i);
            }

            return null;
        }
    }
}
