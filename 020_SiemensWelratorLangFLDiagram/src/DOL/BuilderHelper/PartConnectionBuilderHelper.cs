/*
 * Wraps one Connection and attaches a new reference and a new wire to it through the builder of
 * the connection's net. AddReferenceAndWireToConnection only works on an unwired connection. It
 * asks the net builder for a reference and a wire, optionally with given UIds, and gives both the
 * same layer and the reference the given ident. It then adds the reference and the connection to
 * the wire, in an order that follows the requested direction.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;

using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using System;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using DOLPrivate.FLDInterface;
using DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

internal class PartConnectionBuilderHelper : IFLDNetUpdatePartConnectionBuilderHelper, IFLDPartConnectionBuilderHelper
{
    private Connection m_Connection;

    internal PartConnectionBuilderHelper(Connection connection)
    {
        if (connection == null)
            throw new ArgumentNullException("connection");
        m_Connection = connection;
    }

    private Connection Connection { get { return this.m_Connection; } }

    /// <summary>
    /// Looked up through the connection's net on every access, so the connection must already
    /// belong to a net.
    /// </summary>
    private IFLDNetBuilderHelper NetBuilder { get { return this.Connection.Net.NetBuilder; } }

    #region IFLDPartConnectionBuilderHelper

    public void AddReferenceAndWireToConnection(WireDirection direction, ElementLayer layer = ElementLayer.Wire | ElementLayer.Reference, IIdent ident = null, int? newReferenceUId = null, int? newWireUId = null)
    {
        // This check runs before anything is created, so an already wired connection gets no extra
        // reference or wire.
        if (this.Connection.Wire != null) throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetException("Connection.Wire is not null; " +
                "this means this connection is already connected, remove the existing connection first");

        var newRef = this.NetBuilder.CreateReference(newReferenceUId);
        var newWire = this.NetBuilder.CreateWire(newWireUId);
        newRef.Ident = ident;
        // With the default layer, both elements carry the Wire and Reference flags together.
        newRef.Layer.ElementLayer = newWire.Layer.ElementLayer = layer;

        // The wire gets the end that the information flows from first, then the end it flows to.
        if (direction == WireDirection.InformationFlowFromReferenceToWireToConnection)
        {
            newWire.WireBuilder.AddConnection(newRef);
            newWire.WireBuilder.AddConnection(this.Connection);
        }
        else if (direction == WireDirection.InformationFlowFromConnectionToWireToReference)
        {
            newWire.WireBuilder.AddConnection(this.Connection);
            newWire.WireBuilder.AddConnection(newRef);
        }
        else
        {
            // Any other value, such as Undef, is rejected here.
            throw new ArgumentException(string.Format("invalid value ('{0}')", direction), "direction");
        }
    }

    #endregion IFLDPartConnectionBuilderHelper

}
