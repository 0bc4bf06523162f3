/*
 * Extends the clipboard IFormatter with SetData, which hands it an SplInstructionData instance.
 */
using Siemens.Automation.CommonServices.ClipboardService;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
    internal interface ISplInstructionDataFormatterInternal : IFormatter
    {
        void SetData(SplInstructionData data);
    }
}
