/*
 * Attaches a new reference and wire to a connection; only the wire direction is required, the
 * layer defaults to ElementLayer.Connection, and the ident and both UIds default to null.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdatePartConnectionBuilderHelper
    {
        void AddReferenceAndWireToConnection(WireDirection direction, ElementLayer layer = ElementLayer.Connection, IIdent ident = null, int? newReferenceUId = null, int? newWireUId = null);
    }
}
