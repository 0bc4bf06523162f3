/*
 * Read-only graph views of an FLD net: labels and parts carry UIds, and each wire connection knows
 * its wire. References add a code-layer flag and part connections add a cardinality. A wire lists
 * all its connections, and separately just the references among them.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph
{
    public interface ILabelForGraph
    {
        int UId { get; }
    }

    /// <summary>
    /// References and part connections both derive from IWireConnectionForGraph, so a wire's
    /// Connections can hold either kind.
    /// </summary>
    public interface IReferenceForGraph : IWireConnectionForGraph
    {
        bool IsLayerCode { get; }
    }

    public interface IWireConnectionForGraph
    {
        IWireForGraph Wire { get; }
    }

    public interface IWireForGraph
    {
        IEnumerable<IWireConnectionForGraph> Connections { get; }

        IEnumerable<IReferenceForGraph> GetReferencesFromConnections();
    }

    public interface IPartConnectionForGraph : IWireConnectionForGraph
    {
        int Cardinality { get; }
    }

    public interface IPartForGraph
    {
        GateType GateType { get; }

        string PartName { get; }

        IEnumerable<IPartConnectionForGraph> Connections { get; }

        int UId { get; }
    }
}
