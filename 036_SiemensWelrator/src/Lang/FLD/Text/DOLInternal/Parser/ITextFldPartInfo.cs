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

        bool IsInstructionCall(string partName);
    }
}
