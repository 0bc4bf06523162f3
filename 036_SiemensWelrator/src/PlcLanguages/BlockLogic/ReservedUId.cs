namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Values from Invalid (0) up to Maximum (20) belong to this enum. Values 9 to 19 are unnamed
    /// but still lie below Maximum. Maximum is the upper bound of the range these names cover, so
    /// any numbering that relies on it must stay above 20.
    /// </summary>
    public enum ReservedUId
    {
        Invalid = 0,
        /// <summary>
        /// Used for getting element properties of a compile-unit
        /// </summary>
        CompileUnit = 1,
        /// <summary>
        /// Used for getting element properties from a graph language module
        /// </summary>
        GraphLanguageModule = 2,
        /// <summary>
        /// Used for getting element properties from an IECPLObject's Interface
        /// </summary>
        Interface = 3,
        /// <summary>
        /// Used for getting element properties from a Graphical Power Rail (note: UID is never stored permanently, it is always temporary)
        /// Sort ID = 1 = left power rail
        /// Sort ID = 2 = right power rail
        /// </summary>
        PowerRail = 4,
        /// <summary>
        /// Used for temporary compiler transformations required for graph language cross references
        /// </summary>
        TemporaryXRefLocation = 5,
        /// <summary>
        /// Used for temporary uids within BRIVOBEX while parsing, to be removed later
        /// </summary>
        BrivobexTempLocation = 6,
        /// <summary>
        /// Is used when moving a block, to keep the ident aliveuntiil the next block load
        /// </summary>
        KeepIdentAliveDuringMoveLocations = 7,
        /// <summary>
        /// Deprecated, do not use anymore
        /// </summary>
        MC_Transformation_DB = 8,

        /// <summary>
        /// STEP 7 internal 
        /// </summary>
        Maximum = 20,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        LowerBound = 21,
        UpperBound = 22,
    }
}
