/*
 * A contact gate that maps son numbers directly to pin numbers and generates output-pin code. When
 * the connection on the output pin has a wire, ParseOutputPin shortens that connection, generates
 * its code and adds line-out debug info, but only outside set logic. When the output has no wire,
 * it adds unconnected line-out debug info, but only while ENO is enabled.
 */
using System;
using Siemens.Welrator.CodeGen.PreselectionForElemet;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Families;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates
{
    internal class VariantContactBaseGate : ContactGate
    {
        public VariantContactBaseGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            this.WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }
        /// <summary>
        /// Identity mapping: for example, son 2 maps to family pin 2.
        /// </summary>
        public override int GetFamilyPinNumber(int sonNumber)
        {
            return sonNumber;
        }

        public override void ParseOutputPin(IFLDNode current, IFLDPlusFragment frag, IFLDPartConnectionInternalUId pinID)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            // When no connection exists on pinID, resPartCon stays null and nothing is emitted.
            current.Part.AccessHelper.TryGetConnection(pinID, out IFLDPartConnection resPartCon);

            if (resPartCon != null)
            {
                if (resPartCon.Wire != null)
                {
                    // Gate.Shorten is applied to the connection before its code is generated.
                    Gate.Shorten(resPartCon);
                    resPartCon.GeneratePlus(frag);

                    // Connected line-out debug info is skipped when the parent node uses set
                    // logic.
                    if (!current.Parent.IsSetLogic())
                    {
                        frag.CreateDebugInfoForConnectedLineOut(resPartCon);
                    }
                }
                else if (!current.Part.DisableENO)
                {
                    // An output pin with no wire gets debug info only when the part's ENO is not
                    // disabled.
                    CreateDebugInfoForUnconnectedLineOut(resPartCon, frag);
                }
            }
        }
    }
}
