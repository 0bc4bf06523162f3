using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Flags enum: both bits together (0x03) request synchronizing the ident locations and
    /// recreating the database.
    /// </summary>
    [Flags]
    public enum XrefModelChangeSynchronizeTypes
    {
        None = 0x00000000,
        SynchronizeIdentXRefLocations = 0x00000001,
        RecreateDatabase = 0x00000002,
        // As the cross-reference (014) names them: a recreate run may recreate the table; a model change and the
        // filling of one object are further kinds (flags after the highest).
        RecreateTable = RecreateDatabase,
        XrefRecreate = RecreateDatabase,
        ModelChange = 0x00000004,
        Object = 0x00000008
    }

    public enum XRefUpdateContext
    {
        Edit, 
        Notification,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Default = 2,
        FullCompilation = 3,
        LengthValidation = 4,
        NotSpecified = 5,
        Online = 6,
        XRef = 7,
        PlcDevelopment = 8,
    }

    /// <summary>
    /// Values group by range. 0xC0 to 0xC4 are library calls and 0xE0 upward are built-ins, so the
    /// ranges must not overlap when new values are added.
    /// </summary>
    public enum DetailType
    {
        None = 0,

        UserCall = 0x00000080,

        LibraryCall = 0x000000C0,
        LibraryCallSFC = 0x000000C1,
        LibraryCallSFB = 0x000000C2,
        LibraryCallFC = 0x000000C3,
        LibraryCallFB = 0x000000C4,

        LibraryBuildIn = 0x000000E0,
        StlInstruction = 0x000000E1,

        LadFdbBuildIn = 0x000000E2,

        StBuildIn = 0x000000E4
    }
}
