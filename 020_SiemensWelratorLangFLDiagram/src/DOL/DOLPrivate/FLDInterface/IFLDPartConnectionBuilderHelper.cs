using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Collection of methods for an easier modification of a connection.
    /// </summary>
    internal interface IFLDPartConnectionBuilderHelper
    {
        /// <summary>
        /// Creates a reference to an ident using the given ident (only normal and temporary identifer) on the given layer
        /// to the given uIds (referenceId and wireId) if possible and then
        /// adds the reference and a wire to this connection in the given direction 
        /// (incoming wire for input connections or outgoing wire for output pins). Behind the new wire it adds behind the reference on the given wire layer.
        /// </summary>
        /// <param name="layer">very seldom reference layer can differ from wire layer</param>

        void AddReferenceAndWireToConnection(WireDirection direction, ElementLayer layer = ElementLayer.Reference, IIdent ident = null, int? newReferenceUId = null, int? newWireUId = null);
    }
}
