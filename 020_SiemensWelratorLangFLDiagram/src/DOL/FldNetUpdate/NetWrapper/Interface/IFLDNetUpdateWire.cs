/*
 * A wire in a net under update: a UId and a settable layer, with reading its connections and
 * editing them split into access and builder helpers.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateWire
    {
        int UId { get; }

        IFLDLayer Layer { get; set; }

        IFLDNetUpdateWireAccessHelper AccessHelper { get; }

        IFLDNetUpdateWireBuilderHelper WireBuilder { get; }

    }
}
