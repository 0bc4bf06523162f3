/*
 * Internal helper with a name-based test for template parameters and two calls that return IList
 * of string for counter and timer instruction names.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal interface IInstructionTypeHelper
    {
        bool IsInstructionWithTemplateParameter(string nameOfInstruction);
        IList<string> GetCounterInstructionNames();
        IList<string> GetTimerInstructionNames();
    }
}
