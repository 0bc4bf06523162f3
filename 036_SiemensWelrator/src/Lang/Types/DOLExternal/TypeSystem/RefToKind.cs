namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The ref to kind values its users tell apart.
    /// </summary>
    public enum RefToKind
    {
        None,
        Any,
        Regular,
        NoRef,
        RK_Rid,
        NONE,
        VALUE,
        ExportedFromDoltams,
        RidWild,
        Instance,
        NamedValueType,
        ExternalStructure,
        PointerTo,
        ReferenceTo,
        NotYetDetermined,
        REF_TO_FIXED_ARRAY,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Application = 16,
        // The type data factory ors this into Single and tests for Single | IsArrayType, so it takes a bit above
        // every other value (17 left Single | IsArrayType equal to Single).
        IsArrayType = 32,
        NameType = 18,
        Single = 19,
        Void = 20,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Db = 21,
        // Members the block interface's type validator names.
        Type = 22,
        Multiple = 23,
        Constant = 24,
        ExternalType = 25,
        InstanceDB = 26,
        LibraryTypeAlias = 27,
    }
}
