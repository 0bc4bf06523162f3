using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind
{
    /// <summary>
    /// This check implements the algorithm to detect and if necessary change the connection kind of the wiring
    /// for DOL networks. The check changes the connection order of a wire or the reference ident on a wire
    /// or builds a reference for a wire if necessary.
    /// </summary>
    /// <remarks>
    /// Order to fix connection kind of a conversation with a wire of two connections:
    /// 1. A wire has 2 connections where one of them is a reference and the connection wiring is set to ThisPartToPart.
    ///     --- In this case the order of the connections is swapped. It is assumed that the use of the
    ///     --- ThisPartToPart is wrong and that the wiring is changed by the user.
    /// 2. A wire has 2 connections where one of them is a reference without ident and the connection wiring is set to ThisPartToPart.
    ///     --- In this case the reference and the wire is deleted.
    /// 3. A wire has 2 connections where one of them is a reference with ident and the connection wiring is set to ThisPartToPart.
    ///     --- In this case a coil part is built.
    /// </remarks>
    internal class CheckConnectionKind
    {
        IFLDNet m_Net;

        bool m_FixIfPossible;

        CheckConnectionKind(IFLDNet net, bool fixIfPossible = false)
        {
            if (net == null)
                throw new ArgumentNullException("net");
            m_Net = net;
            m_FixIfPossible = fixIfPossible;
        }

        /// <summary>
        /// Convenient access to m_Net.
        /// </summary>
        IFLDNet Net { get { return m_Net; } }

        IEnumerable<IFLDPart> Parts
        {
            get { return Net.Parts.Values; }
        }

        /// <summary>
        /// Gets only the parts with connections from Parts.
        /// </summary>
        IEnumerable<IFLDPart> GetPartsWithConnections()
        {
            foreach (IFLDPart part in Parts)
            {
                if (part.AccessHelper.ConnectionsCount > 0)
                    yield return part;
            }
        }

        /// <summary>
        /// Gets all part connections from the network.
        /// </summary>
        IEnumerable<IFLDPartConnection> GetAllPartConnectionsOfNetwork()
        {
            foreach (IFLDPart part in GetPartsWithConnections())
            {
                foreach (IFLDPartConnection con in part.Connections.Values)
                {
                    yield return con;
                }
            }
        }

        /// <summary>
        /// A connection counts as supported if any single allowed kind matches any single current
        /// kind after both flag sets are split into their members.
        /// </summary>
        bool CurrentWiringIsSupported(PartConnectionWiringKind possibilities, PartConnectedWiringKind state)
        {
            IList<PartConnectionWiringKind> possibilitiesList = ConvertFlagToList(possibilities);
            IList<PartConnectedWiringKind> stateList = ConvertFlagToList(state);
            return CurrentWiringIsSupported(possibilitiesList, stateList);
        }

        /// <summary>
        /// Converts flag values to lists of enum values.
        /// Because the connection possiblities and states are flags, any possibly combination of enum values are valid.
        /// </summary>
        IList<PartConnectionWiringKind> ConvertFlagToList(PartConnectionWiringKind state)
        {
            List<PartConnectionWiringKind> kinds = new List<PartConnectionWiringKind>();
            // NotAtAll is kept as its own entry because, as the zero value, the mask test below
            // would otherwise match it for every input and produce an empty list here.
            if (state == PartConnectionWiringKind.NotAtAll)
            {
                kinds.Add(state);
                return kinds;
            }
            foreach (var enumValue in System.Enum.GetValues(typeof(PartConnectionWiringKind)))
            {
                // NotAtAll is skipped because a zero value passes the mask test for any state.
                if (((PartConnectionWiringKind)enumValue) != PartConnectionWiringKind.NotAtAll
                    && ((state & (PartConnectionWiringKind)enumValue) == (PartConnectionWiringKind)enumValue))
                {
                    kinds.Add((PartConnectionWiringKind)enumValue);
                }
            }
            return kinds;
        }

        /// <summary>
        /// Converts flag values to lists of enum values.
        /// Because the connection possiblities and states are flags, any possibly combination of enum values are valid.
        /// </summary>
        IList<PartConnectedWiringKind> ConvertFlagToList(PartConnectedWiringKind state)
        {
            List<PartConnectedWiringKind> kinds = new List<PartConnectedWiringKind>();
            // NoWire is kept as its own entry for the same reason; a state of zero would otherwise
            // yield an empty list and never match.
            if (state == PartConnectedWiringKind.NoWire)
            {
                kinds.Add(state);
                return kinds;
            }
            foreach (var enumValue in System.Enum.GetValues(typeof(PartConnectedWiringKind)))
            {
                // NoWire is skipped because a zero value passes the mask test for any state.
                if (((PartConnectedWiringKind)enumValue) != PartConnectedWiringKind.NoWire
                    && ((state & (PartConnectedWiringKind)enumValue) == (PartConnectedWiringKind)enumValue))
                {
                    kinds.Add((PartConnectedWiringKind)enumValue);
                }
            }
            return kinds;
        }

        /// <summary>
        /// Checks whether the current connection wiring is supported.
        /// </summary>
        bool CurrentWiringIsSupported(
            IList<PartConnectionWiringKind> possibilitiesList,
            IList<PartConnectedWiringKind> stateList)
        {
            // With no lists at all nothing can match; a single missing list is treated as empty,
            // which also yields false.
            if (possibilitiesList == null && stateList == null)
                return false;
            if (possibilitiesList == null)
                possibilitiesList = new List<PartConnectionWiringKind>(0);
            if (stateList == null)
                stateList = new List<PartConnectedWiringKind>(0);
            foreach (PartConnectionWiringKind possibility in possibilitiesList)
            {
                // Several possibilities map to NoWire, so a NoWire state is accepted when NotAtAll
                // or NotConnectedToPart is allowed.
                if (stateList.Contains(GetPartConnectedWiringKind(possibility)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the equal possibility as PartConnectedWiringKind.
        /// </summary>
        PartConnectedWiringKind GetPartConnectedWiringKind(PartConnectionWiringKind possibility)
        {
            // NotAtAll, NotConnectedToPart and unknown values all map to NoWire, and
            // ThisPartToCoil maps to OnlyCoil.
            switch (possibility)
            {
                case PartConnectionWiringKind.ThisPartToPart:
                    return PartConnectedWiringKind.ThisPartToPart;
                case PartConnectionWiringKind.PartToThisPart:
                    return PartConnectedWiringKind.PartToThisPart;
                case PartConnectionWiringKind.ReferenceToPart:
                    return PartConnectedWiringKind.ReferenceToPart;
                case PartConnectionWiringKind.PartToReference:
                    return PartConnectedWiringKind.PartToReference;
                case PartConnectionWiringKind.NotAtAll:
                    return PartConnectedWiringKind.NoWire;
                case PartConnectionWiringKind.ConnectedToPowerline:
                    return PartConnectedWiringKind.ConnectedToPowerline;
                case PartConnectionWiringKind.NotConnectedToPart:
                    return PartConnectedWiringKind.NoWire;
                case PartConnectionWiringKind.ThisPartToCoil:
                    return PartConnectedWiringKind.OnlyCoil;
                default:
                    return PartConnectedWiringKind.NoWire;
            }
        }

        /// <summary>
        /// Switches the connection order in wire.
        /// </summary>
        static bool SwitchConnectionOrderInWire(
            IFLDPartConnection con,
            PartConnectionWiringKind possibleKind,
            PartConnectedWiringKind state
        )
        {
            bool retVal = false;
            if (IsShortWireToSwitchConnectionOrder(con, possibleKind, state))
            {
                IFLDWire wire = con.Wire;
                // Moving the first connection to index 1 swaps the two ends, which reverses the
                // direction of a wire that is known to hold exactly two connections.
                wire.Connections.MoveElementToIndex(1, wire.Connections[0]);
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Test only a short wire with two connections if the connection order can be changed.
        /// </summary>
        static bool IsShortWireToSwitchConnectionOrder(
            IFLDPartConnection con,
            PartConnectionWiringKind possibleKind,
            PartConnectedWiringKind state)
        {
            // A connection without a wire cannot be swapped; this is reported as an exception
            // instead of being skipped.
            if (con.Wire == null)
            {
                string baseMessage = GetBaseMessage(con);
                throw new WireException(
                    String.Format(
                        "{0} : Pin '{1}' connection is missing",
                        baseMessage,
                        con.Name)
                );
            }

            bool retVal = false;
            // Only two-connection wires are swapped, because with more connections a swap would
            // not simply reverse one link.
            if (con.Wire.AccessHelper.ConnectionCount == 2)
            {
                // Each branch pairs an allowed kind with its mirrored current state, so one swap
                // turns the state into the allowed kind.
                if (possibleKind.HasFlag(PartConnectionWiringKind.PartToReference)
                       && state.HasFlag(PartConnectedWiringKind.ReferenceToPart))
                    retVal = true;
                else if (possibleKind.HasFlag(PartConnectionWiringKind.ReferenceToPart)
                       && state.HasFlag(PartConnectedWiringKind.PartToReference))
                    retVal = true;
                else if (possibleKind.HasFlag(PartConnectionWiringKind.PartToThisPart)
                    && state.HasFlag(PartConnectedWiringKind.ThisPartToPart))
                    retVal = true;
                else if (possibleKind.HasFlag(PartConnectionWiringKind.ThisPartToPart)
                    && state.HasFlag(PartConnectedWiringKind.PartToThisPart))
                    retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Try to handle the case that an empty reference is connected with two connections wrong.
        /// So delete the reference and the wire.
        /// </summary>
        bool TryDeleteEmptyReference(
            IFLDPartConnection con,
            PartConnectionWiringKind possibleKind,
            PartConnectedWiringKind state
        )
        {
            bool retVal = false;
            if (IsEmptyReferenceToDelete(con, possibleKind, state))
            {
                retVal = DoDeleteEmptyReference(con);
            }
            return retVal;
        }

        /// <summary>
        /// Test if one connection is of a reference to part without a reference ident.
        /// </summary>
        static bool IsEmptyReferenceToDelete(
            IFLDPartConnection con,
            PartConnectionWiringKind possibleKind,
            PartConnectedWiringKind state
        )
        {
            // This dereferences the wire without a null check; the order of the repair chain means
            // the swap step has already thrown for a missing wire.
            if (con.Wire.AccessHelper.ConnectionCount != 2)
                return false;

            bool isRefToPartConnected = state.HasFlag(PartConnectedWiringKind.ReferenceToPart)
                || state.HasFlag(PartConnectedWiringKind.PartToReference);
            IFLDReference eReferenceWithoutIdent = con.Wire.AccessHelper.GetReferences().FirstOrDefault();
            // A missing reference is also treated as having no ident.
            bool hasIdent = eReferenceWithoutIdent != null && eReferenceWithoutIdent.Ident != null;
            // Deleting the wire leaves the pin unconnected, so this is only allowed when NotAtAll
            // is a permitted wiring.
            bool notAtAllIsPossible = possibleKind.HasFlag(PartConnectionWiringKind.NotAtAll);

            return isRefToPartConnected && !hasIdent && notAtAllIsPossible;
        }

        /// <summary>
        /// Deletes the empty reference and the wire of the given connection.
        /// </summary>
        static bool DoDeleteEmptyReference(IFLDPartConnection con)
        {
            IFLDReference eReferenceWithoutIdent = con.Wire.AccessHelper.GetReferences().FirstOrDefault();
            IFLDWire wire = con.Wire;

            // Both ends are detached from the wire before the wire and the reference are deleted.
            wire.WireBuilder.Remove(eReferenceWithoutIdent);
            wire.WireBuilder.Remove(con);
            wire.WireBuilder.Delete(true, true);
            eReferenceWithoutIdent.ReferenceBuilder.Delete(true, true);

            eReferenceWithoutIdent = null;

            return true;
        }

        /// <summary>
        /// Try to handle the case that a referecence is connected with two connections wrong.
        /// So convert a reference to a coil part.
        /// </summary>
        bool TryConvertReferenceToCoil(
            IFLDPartConnection con,
            PartConnectionWiringKind possibleKind,
            PartConnectedWiringKind state
        )
        {
            bool retVal = false;
            if (IsReferenceToConvertToCoil(con, possibleKind, state))
            {
                retVal = DoConvertReferenceToCoil(con);
            }
            return retVal;
        }

        /// <summary>
        /// Test if one connection is of a reference to part.
        /// </summary>
        static bool IsReferenceToConvertToCoil(
            IFLDPartConnection con,
            PartConnectionWiringKind possibleKind,
            PartConnectedWiringKind state
        )
        {
            bool retVal = false;
            if (con.Wire.AccessHelper.ConnectionCount == 2)
            {
                bool isRefToPartConnected = state.HasFlag(PartConnectedWiringKind.ReferenceToPart)
                    || state.HasFlag(PartConnectedWiringKind.PartToReference);

                // A coil can only be inserted when the pin may drive a part or a coil directly.
                if ((possibleKind.HasFlag(PartConnectionWiringKind.ThisPartToPart)
                    || possibleKind.HasFlag(PartConnectionWiringKind.ThisPartToCoil))
                    && isRefToPartConnected)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Handles the case that a referecence is connected with two connections wrong.
        /// </summary>
        bool DoConvertReferenceToCoil(IFLDPartConnection con)
        {
            const bool successfullyConverted = true;

            // First() is safe here only because the caller checked for a reference-to-part state
            // on a two-connection wire.
            IFLDReference eReference = con.Wire.AccessHelper.GetReferences().First();
            IFLDWire fldWire = con.Wire;

            // Insert the coil between the part and the reference
            IFLDPart fldCoil = con.Net.NetBuilder.CreatePart(
                                  null,
                                  GateTypeInternal.Coil,
                                  ElementAddMode.Insert,
                                  con.Part.PartIndexInNetPartsList + 1);
            fldCoil.Expand();
            // The original wire now runs part to coil input, and a new wire runs from the
            // reference to the coil output.
            IFLDWire coilWire = con.Net.NetBuilder.CreateWire(null, ElementAddMode.Append);

            // Remove the reference from the first wire
            fldWire.WireBuilder.Remove(eReference);

            // Add the first wire the coil on position of the reference
            fldWire.WireBuilder.AddConnection(fldCoil.AccessHelper.GetConnection(PinNames.CoilInput), ElementAddMode.Append);

            // Add the second wire between the reference and the coil
            coilWire.WireBuilder.AddConnection(eReference, ElementAddMode.Append);
            coilWire.WireBuilder.AddConnection(fldCoil.AccessHelper.GetConnection(PinNames.CoilOutput), ElementAddMode.Append);

            // Update the layer
            fldWire.Layer.IsLayerCode = true;
            fldWire.Layer.IsLayerDrawing = true;

            // The reference now sits on a different wire, so its cross-reference location may need
            // resynchronizing.
            UpdateXRefLocationOfIdent(eReference);

            return successfullyConverted;
        }

        /// <summary>
        /// Ensures that at the specified reference the XRef infos are synchronized (ident is set and XRef infos initialized properly).
        /// If not, the XRef infos will be written.
        /// </summary>
        /// <remarks>
        /// XRef infos depend on the reference and the network together, i.e. if the reference is moved to another network
        /// and this network has a different compile unit, the XRef infos will also be regenerated.
        /// </remarks>
        void UpdateXRefLocationOfIdent(IFLDReference reference)
        {
            //only relevant if the reference has a non empty ident
            if (reference?.Ident != null)
            {
                //check if ident location is the one that should be used
                CrossReference.DOLExternal.CrossRefLocation? expectedXRef = reference.TryGetExpectedXRefLocation();
                CrossReference.DOLExternal.CrossRefLocation? existingXRef = GetXRefLocationFromIdent(reference);
                // The location is rewritten when the expected location is known and the existing one
                // is missing or differs; an unknown expected location leaves the ident untouched.
                if (expectedXRef.HasValue && !XRefLocationsHaveEqualContent(expectedXRef, existingXRef))
                {
                    //yes, update the reference location, i.e. set ident and initialize xref
                    reference.Ident.UpdateLocation(expectedXRef.Value);
                }
            }
        }

        static bool XRefLocationsHaveEqualContent(
            CrossReference.DOLExternal.CrossRefLocation? expectedXRef, CrossReference.DOLExternal.CrossRefLocation? existingXRef)
        {
            if (!expectedXRef.HasValue || !existingXRef.HasValue)
                return false;

            // The iterator path is ignored, so locations that differ only in it count as equal.
            return XRefLocationCompareHelper.HaveSameContent(expectedXRef.Value, existingXRef.Value);
        }

        CrossReference.DOLExternal.CrossRefLocation? GetXRefLocationFromIdent(IFLDReference reference)
        {
            if (reference?.Ident == null)
                return null;

            return m_Net.Dependency.IdentInfo.GetXRefLocationFromIdent(reference.Ident, m_Net.Dependency.CompileUnit.RefID, reference.UId);
        }

        /// <summary>
        /// Update the given connection.
        /// </summary>
        void UpdateInvalidWiring(ICheckConnectionKindResult result)
        {
            // The list is copied because matching connections are removed from it during the loop.
            if (m_FixIfPossible && result.InvalidConnections.Count > 0)
            {
                foreach (IFLDPartConnection con in result.InvalidConnections.ToList())
                {
                    PartConnectionWiringKind possiblitiesFlag = con.AccessHelper.ConnectionWiringPossiblities.ConnectionWiringKind;
                    PartConnectedWiringKind conKindFlag = con.AccessHelper.ConnectionWiringInfo.ConnectedWiringKind;

                    // The repairs are tried in order and the chain stops at the first one that
                    // reports success; their order follows the sequence in the class remarks.
                    bool wiringChanged = SwitchConnectionOrderInWire(con, possiblitiesFlag, conKindFlag)
                            || TryDeleteEmptyReference(con, possiblitiesFlag, conKindFlag)
                            || TryConvertReferenceToCoil(con, possiblitiesFlag, conKindFlag);

                    // The state is read again because a repair may have changed it, and a
                    // connection only moves to the updated list if it is now supported.
                    conKindFlag = con.AccessHelper.ConnectionWiringInfo.ConnectedWiringKind;
                    if (CurrentWiringIsSupported(possiblitiesFlag, conKindFlag))
                    {
                        result.InvalidConnections.Remove(con);
                        result.UpdatedConnections.Add(con);
                        // The routing is invalidated so that changed wiring is routed again.
                        m_Net.Routed = false;
                    }
                }
            }
        }

        /// <summary>
        /// Finds all connections in the Net and test whether any invalid wiring exists.
        /// </summary>
        void FindConnectionsWithInvalidWiring(ICheckConnectionKindResult result)
        {
            foreach (IFLDPartConnection con in GetAllPartConnectionsOfNetwork())
            {
                PartConnectionWiringKind possiblitiesFlag = con.AccessHelper.ConnectionWiringPossiblities.ConnectionWiringKind;
                PartConnectedWiringKind conKindFlag = con.AccessHelper.ConnectionWiringInfo.ConnectedWiringKind;

                if (!CurrentWiringIsSupported(possiblitiesFlag, conKindFlag))
                {
                    result.InvalidConnections.Add(con);
                }
            }
        }

        ICheckConnectionKindResult RunCheck()
        {
            // Detection always runs; fixing happens only when the check was constructed with
            // fixIfPossible.
            CheckConnectionKindResult result = new CheckConnectionKindResult();
            FindConnectionsWithInvalidWiring(result);
            UpdateInvalidWiring(result);
            return result;
        }

        public static ICheckConnectionKindResult RunCheck(IFLDNet net, bool fixIfPossible)
        {
            CheckConnectionKind check = new CheckConnectionKind(net, fixIfPossible);
            return check.RunCheck();
        }

        static string GetBaseMessage(IFLDPartConnection con)
        {
            // An empty prefix is returned whenever no usable name is found, so the message starts
            // with the separator alone.
            if (con.Part == null)
                return string.Empty;
            if (con.Part.IsLREFCall)
            {
                string name = con.Part.AsInstructionPart?.GenericInterface?.Name;
                if (string.IsNullOrEmpty(name))
                    return string.Empty;
                else
                    return "Instruction '" + name + "'";
            }
            // Polymorphic parts are named by their gate name even if they expose a call part.
            if (!(con.Part is PolymorphicPart) && con.Part.AsCallPart != null)
            {
                string blockName = con.Part.AsCallPart.CodeBlock?.DisplayName;
                if (string.IsNullOrEmpty(blockName))
                    return String.Empty;
                else
                    return "Function Call '" + blockName + "'";
            }
            else
            {
                string gateName = con.Part.GateName;
                if (string.IsNullOrEmpty(gateName))
                    return String.Empty;
                else
                    return "Instruction '" + gateName + "'";
            }
        }
    }
}
