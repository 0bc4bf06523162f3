/*
 * Wraps one net item, being a part, wire, reference, label or the whole net, together with the
 * string id the reader uses for it. Each constructor sets exactly one item property and leaves the
 * others null; no constructor sets Con.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.ElementProvider
{
    internal class NetElement : INetElement, IWithElement
    {
        public NetElement(IFLDPart part, string id)
        {
            Part = part;
            Id = id;
        }

        public NetElement(IFLDWire wire, string id)
        {
            Wire = wire;
            Id = id;
        }

        public NetElement(IFLDReference reference, string id)
        {
            Reference = reference;
            Id = id;
        }

        public NetElement(IFLDLabel label, string id)
        {
            Label = label;
            Id = id;
        }

        public NetElement(IFLDNet net, string id)
        {
            Net = net;
            Id = id;
        }

        /// <summary>
        /// In NetElementProvider this is the UId text for labels, parts and references, and the
        /// literal "Powerrail" for the net.
        /// </summary>
        public string Id { get; }

        public IFLDWire Wire { get; }
        public IFLDPart Part { get; }
        public IFLDReference Reference { get; }
        public IFLDLabel Label { get; }
        public IFLDWireConnection Con { get; }
        public IFLDNet Net { get; }
    }
}
