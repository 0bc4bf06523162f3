/*
 * Exposes one gate's library pin data: line-in and line-out pin names, auto-mode and
 * ENO-deactivation support, operand and named pins, and a name for the negated gate. These closely
 * match the members of IPartLibPinData.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface
{
    internal interface IGetPartLibPinInstanceService
    {
        string GetNameForNegatedGate();
        string GateLibLineInPin { get; }
        string GateLibLineOutPin { get; }
        bool IsAutoModeSupported { get; }
        bool IsEnoDeactivationSupported { get; }

        IEnumerable<IPartLibPinInstance> GetOperandPins();
        IEnumerable<IPartLibPinInstance> GetNamedPins();
    }
}
