/*
 * Pairs a net wire with its pins for the net reader. The pins are copied into an array at
 * construction, so a lazy iterator such as GetPins runs once and later reads see a fixed set. The
 * net wire is exposed only through the explicit IWithElement.Wire, while Part, Reference, Label,
 * Con and Net stay null.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.ElementProvider
{
    // The net reader's pin (the namespace Siemens.Welrator.Lang.FLDiagram holds a pin type of the same name).
    using IPin = Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader.IPin;

    internal class Wire : IWire, IWithElement
    {
        private readonly IFLDWire m_Wire;

        public Wire(IFLDWire wire, IEnumerable<IPin> pins)
        {
            Pins = pins.ToArray();
            m_Wire = wire;
        }

        public IEnumerable<IPin> Pins { get; }
        IFLDWire IWithElement.Wire => m_Wire;

        public IFLDPart Part { get; }
        public IFLDReference Reference { get; }
        public IFLDLabel Label { get; }
        public IFLDWireConnection Con { get; }
        public IFLDNet Net { get; }
    }
}
