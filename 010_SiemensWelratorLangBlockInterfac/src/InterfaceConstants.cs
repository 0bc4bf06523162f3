namespace Siemens.Welrator.Lang.BlockInterface
{
    internal enum DeclarationChanges
    {
        None,
        AdditionalInfos,
        Comment,
        HmiFlags,
        SetPoint,
        Value,
        UpdateExternalType,
        UpdateExternalTypeOffsets,
        UpdateExtensionMemory,
        /// <summary>
        /// Marks the remanence that comes from an instance DB's type and is used inside only.
        /// </summary>
        GlobalRemanenceIdbOfType,   // internal purpose only
        GlobalRemanence,            // external representation
        InterfaceModified,
        Structural,     // General structure changes
        /// <summary>
        /// Also covers a change of the external type name.
        /// </summary>
        Name,           // Inkl ExternalTypeName
        /// <summary>
        /// Only the external type name changed; the line structure stays the same.
        /// </summary>
        ExternalTypeName,   // Only ExternalTypeName, no changes to line structure
        Type,
        ParameterArea,
        Accessibilty,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ChangedStructureInterface = 18,
        ChangedSymbols = 19,
    }

    internal enum Endian : byte
    {
        Little = 0,
        Big = 1,
    }
    
    internal static class GeneratedToken
    {
#pragma warning disable 1591 // Flag not set in Xml
        internal const string PayLoad    = "PayLoad";
        internal const string LibPassing = "LibPassing";
#pragma warning restore 1591
    }
}
