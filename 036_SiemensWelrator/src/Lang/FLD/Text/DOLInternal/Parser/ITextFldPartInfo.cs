using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;

namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser
{
    /// <summary>
    /// The instructions (parts) that the text network parser knows, with their pins.
    /// </summary>
    public interface ITextFldPartInfo
    {
        /// <summary>The pin a written parameter name (or, with none, the line in) stands for.</summary>
        string GetLineInPin(IPart part, string pin = "");

        string GetLineOutPin(IPart part);

        /// <summary>Whether the name is a part of the library: a gate or an instruction.</summary>
        bool IsInstructionCall(string partName);

        /// <summary>Whether the name is an instruction (not a gate).</summary>
        bool IsInstructionIdent(string partName);
    }
}
