namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Collection of methods for an easier access to wires of a connection.
    /// </summary>
    internal interface IFLDPartConnectionAccessHelper
    {
        /// <summary>
        /// Gets the information about the possibilities for wiring in this connection.
        /// </summary>
        IFLDPartConnectionWiringPossiblities ConnectionWiringPossiblities
        {
            get;
        }

        /// <summary>
        /// Gets the informations about the connection state (connected, not connected).
        /// </summary>
        IFLDPartConnectionWiringInfo ConnectionWiringInfo
        {
            get;
        }
    }
}
