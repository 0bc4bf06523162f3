using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind
{
    /// <summary>
    /// Evaluates connections of parts.
    /// </summary>
    static class EvaluateConnection
    {
        /// <summary>
        /// Determines whether the specified connection has the not supported kind 'ThisPartToPart'
        /// and whether the corresponding part is lrefCall with disabled Enable Input (EN)
        /// and disabled Enable Output (ENO) at its line out connection.
        /// </summary>
        /// <returns>True if above condition is fulfilled, otherwise false.</returns>
        public static bool IsNotSupportedThisPartToPartConnectionAtLrefCallWithDisabledEnEnoAtLineOutCon(
            this IFLDPartConnection con)
        {
            // Null is allowed here and yields false.
            return
                con != null &&
                IsNotSupportedThisPartToPartConnection(con) &&
                IsLrefCallWithDisabledEnEnoAtLineOutCon(con);
        }

        /// <summary>
        /// Determines whether the parent part is lrefCall
        /// with disabled Enable Input (EN) and disabled Enable Output (ENO)
        /// and whether the specified connection is its line out connection.
        /// </summary>
        /// <param name="con">The connection to the part.</param>
        /// <returns>True if above condition is fulfilled, otherwise false.</returns>
        static bool IsLrefCallWithDisabledEnEnoAtLineOutCon(IFLDPartConnection con)
        {
            IFLDInstructionPart part = con?.Part?.AsInstructionPart;
            if (part == null)
                return false;
            // A null EN or ENO means the condition is not met; both must be explicitly false.
            bool notEnableInputAndNotEnableOutput =
                part.EN.HasValue && part.ENO.HasValue && (!part.EN.Value) && (!part.ENO.Value);
            bool isLrefCall = part.Kind == LREFState.Call;
            bool isOfTypeLineOutCon = IsLineOutCon(con, part);
            return notEnableInputAndNotEnableOutput && isLrefCall && isOfTypeLineOutCon;
        }

        static bool IsLineOutCon(IFLDPartConnection con, IFLDInstructionPart part)
        {
            // When the part has no line out connection, any connection compares unequal.
            if (!part.AccessHelper.TryGetLineOutConnection(out IFLDPartConnection lineOutCon))
            {
                lineOutCon = null;
            }
            // The object casts force a reference comparison, so only the very same connection
            // instance matches.
            return (object)con == (object)lineOutCon;
        }

        static bool IsNotSupportedThisPartToPartConnection(IFLDPartConnection con)
        {
            // The connection is currently wired ThisPartToPart; NoWire acts as the zero value of
            // the mask.
            bool currentlySetVal =
                (con.AccessHelper.ConnectionWiringInfo.ConnectedWiringKind & PartConnectedWiringKind.ThisPartToPart)
                != PartConnectedWiringKind.NoWire;
            // ThisPartToPart is not among the allowed kinds, with NotAtAll acting as the zero
            // value of the mask.
            bool notPossibleVal =
                (con.AccessHelper.ConnectionWiringPossiblities.ConnectionWiringKind & PartConnectionWiringKind.ThisPartToPart)
                == PartConnectionWiringKind.NotAtAll;

            return currentlySetVal && notPossibleVal;
        }
    }
}
