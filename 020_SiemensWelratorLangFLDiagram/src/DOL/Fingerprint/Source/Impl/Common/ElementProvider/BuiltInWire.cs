using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.ElementProvider
{
    // The net reader's pin (the namespace Siemens.Welrator.Lang.FLDiagram holds a pin type of the same name).
    using IPin = Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader.IPin;

    /// <summary>
    /// A wire that stands in no net but is implied by it (e.g. the one joining a label to the power
    /// rail): just the pins it connects, copied at construction.
    /// </summary>
    internal class BuiltInWire : IWire
    {
        public BuiltInWire(IEnumerable<IPin> pins)
        {
            Pins = pins.ToArray();
        }

        public IEnumerable<IPin> Pins { get; }
    }
}
