using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The text lad network, as its users call it.
    /// </summary>
    public interface ITextLadNetwork
    {
        /// <summary>The language the network is written in ("LAD", "FBD").</summary>
        string Language { get; }

        /// <summary>The network's pragmas (title and comment resource ids) by name.</summary>
        IDictionary<string, string> Pragmas { get; }

        IEnumerable<IPart> Parts { get; }

        IEnumerable<ICallPart> CallParts { get; }

        IEnumerable<IInstructionPart> InstructionParts { get; }

        IEnumerable<ILabel> Labels { get; }

        IEnumerable<IOperandReference> References { get; }

        IEnumerable<IWire> Wires { get; }
    }
}
