/*
 * Declares two lookup contracts. One lists the FLD instructions and fetches one by name. The other
 * lists the internal gates, fetches one by GateTypeInternal, and maps a gate name to its
 * GateTypeInternal through a bool and an out value.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces
{
    internal interface IFLDInstructionLib
    {
        IEnumerable<IFLDInstruction> GetInstructions();
        IFLDInstruction GetFLDInstruction(string instructionName);
    }

    internal interface IInternalGateLib
    {
        IFLDInternalGate GetFLDInternalGate(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal gateType);
        IEnumerable<IFLDInternalGate> GetGates();
        bool TryGetGateTypeFromName(string gateName, out Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal gateTypeInternal);
    }
}
