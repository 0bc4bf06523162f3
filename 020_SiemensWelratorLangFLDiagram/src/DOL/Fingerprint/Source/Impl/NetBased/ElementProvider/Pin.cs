/*
 * Describes one end of a wire for the net reader: Id is the id of the element the pin attaches to
 * and Name is the pin name on that element. The constructor used records the source item (a
 * connection, a wire or a label), and the other item properties stay null; Part, Reference and Net
 * are never set.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.ElementProvider
{
    // The net reader's pin (the namespace Siemens.Welrator.Lang.FLDiagram holds a pin type of the same name).
    using IPin = Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader.IPin;

    internal class Pin : IPin, IWithElement
    {
        public Pin(IFLDWireConnection con, string targetId, string pinName)
        {
            Con = con;

            // In NetElementProvider this is always one of the ids given to elements or operands,
            // not an id of the pin itself.
            Id = targetId;
            Name = pinName;
        }
        
        public Pin(IFLDWire wire, string targetId, string pinName)
        {
            Wire = wire;

            Id = targetId;
            Name = pinName;
        }

        public Pin(IFLDLabel label, string targetId, string pinName)
        {
            Label = label;

            Id = targetId;
            Name = pinName;
        }

        public string Id { get; }
        public string Name { get; }

        public IFLDPart Part { get; }
        public IFLDReference Reference { get; }
        public IFLDLabel Label { get; }
        public IFLDWireConnection Con { get; }
        public IFLDWire Wire { get; }
        public IFLDNet Net { get; }
    }
}
