using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.PLInterface.Blocks;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// Interface of an OOP patcher for generated Compilables.
    /// </summary>
    internal interface IOopPatcher
    {
        /// <summary>
        /// Sets a new number on the code block and returns a boolean result.
        /// </summary>
        bool PatchOopNumber(ICodeBlock codeBlock, int newNumber);
    }
}
