/*
 * Common base for anything a wire can join, holding the settable wire it sits on.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateWireConnection
    {
        IFLDNetUpdateWire Wire { get; set; }
    }
}
