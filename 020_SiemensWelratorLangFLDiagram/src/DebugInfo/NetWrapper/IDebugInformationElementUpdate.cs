namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// Interface with methods for connecting and disconnecting the debug information elements and the corresponding network elements.
    /// </summary>
    internal interface IDebugInformationElementUpdate
    {
        /// <summary>
        /// Disconnects the debug information element from its child elements.
        /// </summary>
        void UnlinkDebugInformationElement();

        /// <summary>
        /// Checks if this debug information element is already linked to the given fld element.
        /// </summary>
        /// <param name="netElement">The fld element to check the connection for.</param>
        /// <returns>true iff the fld element is the target.</returns>
        bool IsLinkedToFldElement(IFLDNetElement netElement);

        /// <summary>
        /// Connects the debug information element item and its children to the given debug information elements.
        /// </summary>
        /// <param name="newConnections">the new connections to connect to</param>
        void RelinkDebugInformationElement(DebugInformationElementBase[] newConnections);
    }
}
