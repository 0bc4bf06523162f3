using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence
{
    /// <summary>
    /// The stl block information of the PLC languages (named by PlusSequence, PlusSequence.2, StlBlockInformation); internal, as its bracket stacks are.
    /// </summary>
    internal interface IStlBlockInformation
    {
        List<BracketStack> BracketStackList { get; }

        bool ClosingBracketBeforeOpenBracket { get; set; }

        int ClosingBracketBeforeOpenBracketStatementUId { get; set; }

        BracketStack CurrentBracketStack { get; }

        IList<IIdent> IdentReleaseList { get; }

        INativeIdent LocalAR1Offset { get; }

        INativeIdent LocalAR1Range { get; }

        INativeIdent LocalAR2Offset { get; }

        INativeIdent LocalAR2Range { get; }

        bool NFL { get; set; }

        int OpenBrackets { get; set; }

        bool STLNetworkEndsWithOpenAndBeforeOR { get; set; }
    }
}
