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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Box = 8,
        CallStatement = 9,
        Coil = 10,
        ContextMenuInstruction = 11,
        DuplicateOutput = 12,
        Gate = 13,
        Instruction = 14,
        JumpDest = 15,
        Unknown = 16,
    }
}
