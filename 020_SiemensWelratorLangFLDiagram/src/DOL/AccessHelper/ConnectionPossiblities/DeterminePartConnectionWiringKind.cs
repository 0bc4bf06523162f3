/*
 * Works out how one part connection can be wired, as a combination of PartConnectionWiringKind
 * flags. GetConnectionWiringKind first reads the wiring state through the connection's access
 * helper. A connection that is not attached to a part, or is not connectable, maps straight to one
 * flag. Any other state adds the flags found by
 * GetPartConnectionWiringKindBecauseWiringIsPossible, which classifies the connection by line
 * direction, part kind and pin direction and hands parameter pins to ProcessParameterConnection.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using IEC = Siemens.Welrator.Lang.FLDiagram;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionPossiblities
{
    #region class DeterminePartConnectionWiringKind
    internal class DeterminePartConnectionWiringKind : DeterminePartConnectionWiringBase
    {
        public DeterminePartConnectionWiringKind(IFLDPartConnection partConnection) : base (partConnection)
        {
        }

        private PartConnectionWiringState ConnectionWiringState { get { return PartConnection.AccessHelper.ConnectionWiringPossiblities.ConnectionWiringState; } }

        private PartConnectionWiringKind GetPartConnectionWiringKindBecauseWiringIsPossible()
        {

            PartConnectionWiringKind partWiringKind = PartConnectionWiringKind.Undef;

            // The branches are tried in order and only the first match adds flags, so a line-out
            // is never classified by its pin direction and a call or instruction part is never
            // caught by the Out check.
            if (IsLineOut())
            {
                // Linie zur Coil
                if (IsInstructionWithoutEnEnoGeneratedAsCall())
                {
                    // Only an instruction part that is generated as a call and lacks EN/ENO is
                    // wired to a coil; every other line-out, including one on a non-instruction
                    // part, goes part to part.
                    partWiringKind |= PartConnectionWiringKind.ThisPartToCoil;
                }
                // Linie ins Part
                else
                {
                    partWiringKind |= PartConnectionWiringKind.ThisPartToPart;
                }

            }
            else if (IsLineIn())
            {
                // Linie vom Part
                partWiringKind |= PartConnectionWiringKind.PartToThisPart;

                // A line-in always gets PartToThisPart. In LAD it also gets ConnectedToPowerline,
                // so it yields PartToThisPart | ConnectedToPowerline; otherwise it also gets
                // ReferenceToPart.
                if (IsSomeLAD())
                {
                    partWiringKind |= PartConnectionWiringKind.ConnectedToPowerline;
                }
                else
                {
                    partWiringKind |= PartConnectionWiringKind.ReferenceToPart;
                }

            }
            else if (IsCREF() || IsLREF())
            {
                // Pin direction is not checked for call or instruction parts, so their output pins
                // also go through ProcessParameterConnection.
                partWiringKind |= ProcessParameterConnection();

            }
            else if (PartConnection.Pin.Dir == IEC.PinDirection.Out)
            {
                partWiringKind |= PartConnectionWiringKind.PartToReference;
            }
            else
            {
                partWiringKind |= ProcessParameterConnection();
            }

            return partWiringKind;
        }

        private PartConnectionWiringKind ProcessParameterConnection()
        {
            PartConnectionWiringKind returnValue = PartConnectionWiringKind.Undef;

            // A left-side parameter gets ReferenceToPart, and PartToThisPart only when it is
            // elementary BOOL: an elementary BOOL pin yields ReferenceToPart | PartToThisPart, an
            // elementary INT only ReferenceToPart. Any other parameter gets PartToReference alone.
            if (IsLeftSideParameter())
            {
                // Referenz oder unit-variable
                returnValue |= PartConnectionWiringKind.ReferenceToPart;
                if (PartConnection.Pin.Section == Lang.BlockInterface.DOLExternal.Section.Elementary &&
                    PartConnection.Pin.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL)
                {
                    returnValue |= PartConnectionWiringKind.PartToThisPart;
                }
            }
            else
            {
                returnValue |= PartConnectionWiringKind.PartToReference;
            }
            return returnValue;
        }

        private bool IsCREF()
        {
            // With a null Part both null-conditional reads give null, so this is false. A part
            // with both views counts as LREF and not CREF.
            return (Part?.AsInstructionPart == null && Part?.AsCallPart != null);
        }

        private bool IsLREF()
        {
            return (Part?.AsInstructionPart != null);
        }


        private bool IsInstructionWithoutEnEnoGeneratedAsCall()
        {
            if (!IsLREF()) { return false; }

            var instructionPart                = Part.AsInstructionPart;
            // GetValueOrDefault treats an unset EN or ENO as false. So EN = true with ENO unset
            // counts as no EN/ENO, and the result then depends only on the code generation type.
            bool enEnoCreated                  = instructionPart.EN.GetValueOrDefault() && instructionPart.ENO.GetValueOrDefault();
            bool instructionGeneratedAsCall    = TypeOfCodeGeneration.Call == instructionPart.GetTypeOfCodeGeneration();

            return (instructionPart != null && !enEnoCreated) && instructionGeneratedAsCall;
        }

        /// <summary>
        /// Get Part Connection Wiring Kind.
        /// </summary>
        /// <returns></returns>
        public PartConnectionWiringKind GetConnectionWiringKind()
        {
            PartConnectionWiringKind returnValue = PartConnectionWiringKind.Undef;

            switch (ConnectionWiringState)
            {
                case PartConnectionWiringState.NotConnectedToPart:
                    returnValue = PartConnectionWiringKind.NotConnectedToPart;
                    break;
                case PartConnectionWiringState.NotConnectable:
                    returnValue = PartConnectionWiringKind.NotAtAll;
                    break;
                case PartConnectionWiringState.CanBeConnected:
                    // An optional connection combines NotAtAll with the computed kinds, while
                    // NotConnectable gives NotAtAll alone. Any other state, such as
                    // MustBeConnected, gets only the computed kinds.
                    returnValue |= PartConnectionWiringKind.NotAtAll;
                    returnValue |= GetPartConnectionWiringKindBecauseWiringIsPossible();
                    break;
                default:
                    returnValue |= GetPartConnectionWiringKindBecauseWiringIsPossible();
                    break;
            }

            return returnValue;
        }

    }
    #endregion class DeterminePartConnectionWiringKind
}
