namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Provides properties to get the informations about the possibilities for wiring the connection.
    /// </summary>
    internal interface IFLDPartConnectionWiringPossiblities
    {
        /// <summary>
        /// Gets how many and which wires are possible in this connection.
        /// This property is based on the SML-information of the connection (in case of unique connections
        /// it is based on its optional-attribute as well).
        /// </summary>
        PartConnectionWiringState ConnectionWiringState
        {
            get;
        }
        /// <summary>
        /// Gets the kind of possible wiring. Informs about the number and direction of wires 
        /// possible to this connection. It is based on <see cref="ConnectionWiringState"/> and additional informs about
        /// the direction of wire-connectability.
        /// </summary>
        PartConnectionWiringKind ConnectionWiringKind
        {
            get;
        }
    }
}
