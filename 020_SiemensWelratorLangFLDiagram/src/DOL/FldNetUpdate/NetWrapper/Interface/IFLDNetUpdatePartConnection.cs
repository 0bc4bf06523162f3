/*
 * A pin-level connection of a part under update. Besides the wire it gets from
 * IFLDNetUpdateWireConnection, it exposes name, direction, pin and type, settable negation,
 * visibility and comment id, and edits on the branch and on single contacts and coils of a
 * parameter.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdatePartConnection : IFLDNetUpdateWireConnection
    {
        string Name { get; }

        IFLDNetUpdatePart Part { get; }

        PinDirection Direction { get; }

        bool Negated { get; set; }

        IFLDPartConnectionInternalUId UId { get; }

        int CommentId { get; set; }

        IFLDPinInstance Pin { get; }

        bool Visible { get; set; }

        ISplSwType Type { get; }

        IFLDNetUpdatePartConnectionBuilderHelper ConnectionBuilder { get; }

        void DeleteBranch();

        void OpenBranch();

        void RemoveSingleContactFromParameter();

        void RemoveSingleCoilFromParameter();

        /// <summary>
        /// Only contact insertion takes a powerline index; coil insertion takes none.
        /// </summary>
        void InsertSingleContactToParameter(int powerlineIndex);

        void InsertSingleCoilToParameter();

        void CreateNewWireAndReferenceForUnconnectedParameterConnection();

        ConnectionState GetConnectionState();

        /// <summary>
        /// Returns the far end as the base IFLDNetUpdateWireConnection, which in this code is
        /// implemented by both part connections and references.
        /// </summary>
        IFLDNetUpdateWireConnection GetEndOfWire();
    }
}
