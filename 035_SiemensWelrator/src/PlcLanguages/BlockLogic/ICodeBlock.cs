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
        /// <summary>The length of the block's local data in the classic (not type-safe) area.</summary>
        uint LocalClassicDataLength { get; set; }

        /// <summary>The length of the block's local data in the type-safe area.</summary>
        uint LocalTypesafeDataLength { get; set; }

        List<LabelOffset> Definitions { get; }

        IDebugBlockInformation DebugBlockInformation { get; }

        bool IsCompiling { get; }

        /// <summary>Reads the block's interface description (IFR) through its block compiler.</summary>
        bool GetIFR(out string xml);

        /// <summary>Writes the block's interface description (IFR) through its block compiler.</summary>
        bool SetIFR(string xml);

        /// <summary>Updates the calls of all networks to the callees' new versions; gives the networks changed.</summary>
        bool UpdateAllCalls(out IList<int> modifiedCompileUnit);

        /// <summary>Converts the block to the language (CodeBlockBase.ConvertTo); false when it can't.</summary>
        bool ConvertTo(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language);
    }
}
