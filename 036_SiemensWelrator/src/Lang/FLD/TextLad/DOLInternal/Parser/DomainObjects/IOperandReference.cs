using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An operand reference of a parsed text ladder network.
    /// </summary>
    public interface IOperandReference
    {
        /// <summary>The operand's name (for a label, the label).</summary>
        string Name { get; }

        OperandsScope Scope { get; }

        DeRefFlag DerefFlag { get; }

        /// <summary>The array index and the bit slice written after the name, or null.</summary>
        string ArrayIndex { get; }

        string Slice { get; }

        /// <summary>The next component of a structured operand, or null.</summary>
        IOperandReference NextComponent { get; }

        bool IsConstant { get; }

        bool IsNamedValue { get; }
    }
}
