using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface
{
    /// <summary>
    /// An interface to expand on partlib pins, 
    /// No alternation of <see cref="P:IPartLibPinInstance.CardIsZeroOrOne"/> is done on the named pins or operand pins.
    /// </summary>
    internal interface IPartLibPinData
    {
        /// <summary>
        /// Gate name.
        /// </summary>
        string Name { get; }

        IEnumerable<IPartLibPinInstance> OperandPins { get;  }

        IEnumerable<IPartLibPinInstance> NamedPins { get; }

        /// <summary>
        /// Named pins after expansion, as opposed to NamedPins as listed.
        /// </summary>
        IEnumerable<IPartLibPinInstance> ExpandedNamedPins { get; }

        /// <summary>
        /// Pin names through which the power line enters and leaves the part.
        /// </summary>
        string LineInPin { get; }
    
        string LineOutPin { get; }

        bool IsAutoModeSupported { get; }

        bool IsEnoDeactivationSupported { get; }
    }
}
