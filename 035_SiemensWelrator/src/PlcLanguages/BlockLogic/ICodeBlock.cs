using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A code block (OB, FB, FC): a block whose logic is held in compile units (networks).
    /// </summary>
    public interface ICodeBlock : IBlock
    {
        List<LabelOffset> Definitions { get; }

        IDebugBlockInformation DebugBlockInformation { get; }

        bool IsCompiling { get; }
    }
}
