/*
 * Part box for connection-name updates: the gate, plus template cardinality values keyed by
 * variable name.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface
{
    /// <summary>
    /// Interface for Part boxes
    /// </summary>
    internal interface IUpdateConnectionNamePart : IUpdateConnectionNameBox
    {
        string Gate { get; }
        IDictionary<string, int> TemplateCardinalityValues { get; }
    }
}
