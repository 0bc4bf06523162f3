using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.Reader
{
    /// <summary>
    /// Reads a net through its element provider: each element, then each operand, is reported to the
    /// callback, followed by the pins that belong to it (a pin's id is the id of its element) with their
    /// wires, in the order the provider gives them.
    /// </summary>
    internal class NetReader
    {
        private readonly INetElementsProvider m_ElementsProvider;

        public NetReader(INetElementsProvider elementsProvider)
        {
            m_ElementsProvider = elementsProvider ?? throw new ArgumentNullException(nameof(elementsProvider));
        }

        public void Read(ISemanticAwareNetElementCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            var wires = m_ElementsProvider.Wires.ToList();
            foreach (var element in m_ElementsProvider.Elements.Concat(m_ElementsProvider.Operands))
            {
                ISemanticAwarePinCallback pinCallback = callback.OnNetElement(element);
                if (pinCallback == null)
                {
                    continue;
                }
                foreach (var wire in wires)
                {
                    foreach (var pin in wire.Pins.Where(p => p.Id == element.Id))
                    {
                        pinCallback.OnPin(pin, wire);
                    }
                }
            }
        }
    }
}
