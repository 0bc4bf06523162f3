using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing
{
    /// <summary>
    /// The print elements of a node, found by their print id.
    /// </summary>
    public interface IPrintMap
    {
        IPrintElement this[string printId] { get; }

        void Add(IPrintElement element);

        List<IPrintElement> List { get; }

        // Releases the elements (and a node's child nodes), as its implementers, 069's PrintMap and PrintNode, do.
        void Discard();
    }
}
