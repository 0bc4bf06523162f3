using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser
{
    /// <summary>
    /// The text lad part info, as its users call it.
    /// </summary>
    public interface ITextLadPartInfo
    {
        /// <summary>The pin a written parameter name (or, with none, the line in) stands for.</summary>
        string GetLineInPin(IPart part, string pin = "");

        string GetLineOutPin(IPart part);

        OperandsScope GetInstanceOperandScope(string instanceName);

        /// <summary>Whether the name is a part of the library: a gate or an instruction.</summary>
        bool IsInstructionCall(string partName);

        /// <summary>Whether the name is an instruction (not a gate).</summary>
        bool IsInstructionIdent(string partName);
    }
}
