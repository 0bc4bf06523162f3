using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// Adapts the debug info of a compiled code block to blocks that got new numbers; loaded as a dlc by
    /// its full name. The dictionary gives each renumbered block with its new number.
    /// </summary>
    public interface IBlockRenumberingService
    {
        void AdaptBlockNumbers(ICodeBlock codeBlock, IDictionary<IIECPLObject, int> changedNumbers);
    }
}
