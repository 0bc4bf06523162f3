/*
 * Converts between the public GateType and the internal GateTypeInternal, with one method for each
 * direction.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.GateTypeMapper
{
    internal interface IMapper
    {
        GateType GetGateType(GateTypeInternal gateTypeInternal);

        GateTypeInternal GetGateTypeInternal(GateType gateType);
    }
}
