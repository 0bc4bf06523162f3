/*
 * Checks one net's labels and the literal index constants used by its wires, and resolves wire pin
 * types. Errors go through NetCheckErrorLogger, keyed to the UId of the label or reference at
 * fault. The label and index checks read the shared Net and IdentManager state; they do not depend
 * on each other and can be run in either order. The pin type of a wire is resolved from its pin
 * unless the pin type is FCONST. In that case the owning part's source or destination type is used
 * instead.
 */
using System;
using System.Linq;
using Siemens.Automation.Diagnostics;
using Siemens.Automation.ObjectFrame.ModelIF;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    /// <summary>
    ///     This implementation performs semantic checks in nets that depend only on ::Fld attributes and some ::Lad
    ///     attributes, but do not depend on the Lad settings (e.g. more or less pins).
    /// </summary>
    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes
    {
        #region Private Methods

        /// <summary>
        /// A pin typed FCONST carries no concrete type of its own, so the direction-based lookup in
        /// DeterminePinType supplies one; any other pin type is returned as is.
        /// </summary>
        private TypeClass GetWirePinType(IFLDPartConnection conn)
        {
            // Obtain the pin type used by the wire so that the wire can be typed accordingly later.
            return conn.Pin.Type != TypeClass.FCONST ? conn.Pin.Type : DeterminePinType(conn);
        }

        /// <summary>
        /// Yields VOID when the connection has no pin, or when the pin's direction is neither
        /// SOURCE nor DEST.
        /// </summary>
        private TypeClass DeterminePinType(IFLDPartConnection conn)
        {
            var determinedPinType = TypeClass.VOID;
            var pin = conn.Pin;
            if (pin is not null)
            {
                if (pin.Dir == PinDirection.SOURCE)
                {
                    determinedPinType = conn.Part.SrcType;
                }
                else if (pin.Dir == PinDirection.DEST)
                {
                    determinedPinType = conn.Part.DestType;
                }
            }

            return determinedPinType;
        }

        /// <summary>
        /// The multiple-label error is raised once, on the first label, but every label is still
        /// checked for a null ident. Ident validation is skipped when opennessImport is true.
        /// </summary>
        private void CheckLabelInNet(bool opennessImport)
        {
            // Only one is allowed.
            if (Net.Labels.Count > 1)
            {
                // With three labels, one BL_MULTIPLE_LABEL_ILLEGAL error is logged, not two.
                NetCheckErrorLogger.GenerateError(
                    Net.Labels.Values.First().UId,
                    BlockLogicError.BL_MULTIPLE_LABEL_ILLEGAL
                );
            }

            foreach (var lab in Net.Labels.Values)
            {
                if (lab.Ident == null)
                {
                    GenerateErrorNullIdent(lab, lab.UId);
                }
                else if (!opennessImport)
                {
                    CheckIdentLabel(lab);
                }
            }
        }

        /// <summary>
        /// Walks every connection of every part, but only the first reference of a connected wire
        /// is examined; connections without a wire are skipped.
        /// </summary>
        private void CheckConstantIndexIdents()
        {
            // Literal index constants that are not bit strings must be of type DInt.
            foreach (var part in Net.Parts.Values)
            {
                foreach (var conn in part.AccessHelper.GetConnections())
                {
                    IFLDReference reference = null;
                    if (conn.Wire is not null)
                    {
                        reference = conn.Wire.AccessHelper.GetReferences().FirstOrDefault();
                    }

                    // Only indexed symbolic storage accesses are inspected; any other ident, or a
                    // null reference, passes without error.
                    if (reference?.Ident is Lang.IdentManager.DOLExternal.Ident.ISimaticStorage symbolicAccess &&
                        symbolicAccess.HasIndex == Lang.IdentManager.DOLExternal.Ident.HasIndex.TRUE)
                    {
                        var accessObjects = symbolicAccess.BaseAccessObjects;

                        if (accessObjects != null)
                        {

                            foreach (var accessObject in accessObjects)
                            {
                                if (accessObject.RefIdIndices != null)
                                {
                                    foreach (var refIdIndex in accessObject.RefIdIndices)
                                    {
                                        // Index ids that IdentManager cannot resolve are silently
                                        // ignored.
                                        var identIndex = IdentManager.Get(refIdIndex);
                                        if (identIndex is not null)
                                        {
                                            if (IsIdentLiteralConstant(identIndex))
                                            {
                                                // The cast is sound because IsIdentLiteralConstant
                                                // has already confirmed the ident is an IConstant. A
                                                // literal index of any type class other than DINT
                                                // logs one error per such index. The error carries
                                                // the index's display text and the expected type
                                                // name.
                                                if (((Lang.IdentManager.DOLExternal.Ident.IConstant)identIndex).Type.TypeClass != TypeClass.DINT)
                                                {
                                                    NetCheckErrorLogger.GenerateError(
                                                        reference.UId,
                                                        BlockLogicError.BL_INVALID_INDEX_DATA_TYPE,
                                                        identIndex.Display(),
                                                        @"DInt"
                                                    );
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for a non-null IConstant in LITERAL_CONSTANT scope that has a constant
        /// value, where that value is not flagged as a bit string. This is how bit-string literals
        /// are exempted from the DInt rule.
        /// </summary>
        private bool IsIdentLiteralConstant(Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            if (ident is null)
            {
                return false;
            }

            if (ident is not Lang.IdentManager.DOLExternal.Ident.IConstant)
            {
                return false;
            }

            if (ident.Scope != Lang.IdentManager.DOLExternal.Ident.OperandScope.LITERAL_CONSTANT)
            {
                return false;
            }

            var constantValue = ((Lang.IdentManager.DOLExternal.Ident.IConstant)ident).ConstantValue;
            if (constantValue is null)
            {
                return false;
            }

            // For example, flags containing BIT_STRING make the result false, so the index is not
            // checked; flags without it make the result true.
            if ((constantValue.ConstantFormatFlags & Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.BIT_STRING) == 0)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
