namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Provides properties to access informations about the connection state concerning wires 
    /// (connected, not connected).
    /// </summary>
    internal interface IFLDPartConnectionWiringInfo
    {
        /// <summary>
        /// Gets the state if there at least is one wire connected to the connection.
        /// </summary>
        PartConnectedWiringState ConnectedWiringState
        {
            get;
        }
        /// <summary>
        /// Gets the kind of the connected wire (only defined if <see cref="ConnectedWiringState"/> equals <see cref="PartConnectedWiringState.Connected"/>.
        /// </summary>
        PartConnectedWiringKind ConnectedWiringKind
        {
            get;
        }
    }
}
