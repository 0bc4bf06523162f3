namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// Part and LibraryElementCall are both documented as FLGLibraryElementCall, so the gateType
    /// argument of ElementSupportsElementComment is what tells them apart.
    /// </summary>
    public enum NetElementType
    {
        /// <summary>
        /// Default value from FLGDecoder.
        /// </summary>
        None,

        /// <summary>
        /// DataConnection, FBInstConnection.
        /// </summary>
        Connection,

        /// <summary>
        /// FLGLabel.
        /// </summary>
        NetworkLabel,

        /// <summary>
        /// IdRef.
        /// </summary>
        Reference,

        /// <summary>
        /// FLGLibraryElementCall.
        /// </summary>
        Part,

        /// <summary>
        /// FLGUserBlockCall.
        /// </summary>
        UserBlockCall,

        /// <summary>
        /// FLGLibraryElementCall.
        /// </summary>
        LibraryElementCall,

        /// <summary>
        /// FLGWire.
        /// </summary>
        Wire,
    }
}
