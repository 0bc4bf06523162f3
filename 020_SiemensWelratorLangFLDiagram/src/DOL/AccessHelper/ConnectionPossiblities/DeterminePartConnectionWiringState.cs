/*
 * Classifies one part connection as not attached to a part, not connectable, optional or
 * mandatory. Without a part the result stays NotConnectedToPart. Otherwise the part's gate facade
 * decides connectability first, and only a connectable pin goes on to WiringIsOptional, which
 * chooses between CanBeConnected and MustBeConnected.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionPossiblities
{
    internal class DeterminePartConnectionWiringState : DeterminePartConnectionWiringBase
    {
        public DeterminePartConnectionWiringState(IFLDPartConnection partConnection) : base (partConnection)
        {
        }

        public PartConnectionWiringState GetConnectionWiringState()
        {
            PartConnectionWiringState output = PartConnectionWiringState.NotConnectedToPart;


            IFLDPart? InterfacePart = Part;
            if (InterfacePart != null)
            {
                // This is checked before the optional rules, so a pin the gate facade rejects is
                // NotConnectable even when a rule below would match.
                if (!InterfacePart.GateFacade.IsPinConnectable(PartConnection.UId))
                {
                    output = PartConnectionWiringState.NotConnectable;
                }
                else if (WiringIsOptional())
                {
                    output = PartConnectionWiringState.CanBeConnected;
                }
                else
                {
                    output = PartConnectionWiringState.MustBeConnected;
                }
            }

            return output;
        }

        /// <summary>
        /// In the DLC type view the user can wire parts with the mouse freely. When I wire a contact plot simulate a contact to a power line, then the
        /// input is mandatory.
        /// </summary>
        /// <returns></returns>
        private bool WiringIsOptional()
        {
            bool isOptional = false;

            if (IsLineOut())
            {
                isOptional = true;
            }

            // Outside IsSomeFBD no further rule applies, so there every connection that is not a
            // line-out is mandatory.
            if (!isOptional)
            {
                if (IsSomeFBD())
                {

                    if (IsLineIn() && PartConnection.UId.Name == PinNames.EN)
                    {
                        isOptional = true;
                    }

                    // isOptional is only ever set to true, so the rules add up. A line-in EN pin
                    // stays optional whatever the gate type, and gate types not listed keep the EN
                    // result.
                    GateTypeInternal gateType = this.Part.GateFacade.GateType;
                    switch (gateType)
                    {
                        case GateTypeInternal.AND:
                        case GateTypeInternal.OR:
                        case GateTypeInternal.XOR:
                            {
                                if (IsLineIn())
                                {
                                    isOptional = true;
                                }
                                break;
                            }
                        case GateTypeInternal.ADD:
                        case GateTypeInternal.MUL:
                            {
                                // For ADD and MUL only the pin named RlvPb_2 is optional, whether
                                // or not it is a line-in.
                                if (PartConnection.UId.Name == PinNames.RlvPb_2)
                                {
                                    isOptional = true;
                                }
                                break;
                            }
                    }
                }
            }

            return isOptional;
        }

    }
}
