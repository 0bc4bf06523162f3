using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This is a flags enum, so its values are distinct bits and may be combined, for example
    /// Library | LibraryDearchive = 0x09. None (0) means no flag, so test single flags with a
    /// bitwise AND rather than equality.
    /// </summary>
    [Flags]
    public enum ImportFlags
    {
        None = 0,
        /// <summary>
        /// Block is used for standard or optional library.
        /// </summary>
        Library = 0x01, 
        /// <summary>
        /// Block is imported by a unit test.
        /// </summary>
        NUnit = 0x02,
        /// <summary>
        /// Block is a master copy of a global library.
        /// </summary>
        GlobalLibraryMastercopy = 0x04,
        /// <summary>
        /// Block is used for library de-archiving
        /// </summary>
        LibraryDearchive = 0x08, 
        /// <summary>
        /// Signals that block is used for library de-archiving freeze interface. 
        /// </summary>
        LibraryDearchiveFreezeInterface = 0x10,
        /// <summary>
        /// Block is a part of library that was archived in TIA V13
        /// </summary>
        LibraryOffsetsV13 = 0x20,
        // Members the PLC languages name that this copy lacked: a plain import (Default, Scratch) is None, as the data
        // type, template and system data type imports check the same version rule against None; the others follow the last one.
        AllowForceImport = 33,
        ConvertFlag = 34,
        Default = None,
        ExecuteCheck = 36,
        FirstImport = 37,
        FromMlfb = 38,
        FromTLib = 39,
        FromYAMLFile = 40,
        ImportUnitTypes = 41,
        IsBlockValidationNeeded = 42,
        IsLibraryElement = 43,
        IsPartialSource = 44,
        KeepName = 45,
        LibraryCreation = 46,
        ModifiableProperties = 47,
        New = 48,
        PlainXml = 49,
        PlcUserLibrary = 50,
        PrimaryLoadableBinary = 51,
        S7pImport = 52,
        Scratch = None,
        SkipTypeCreateHooks = 54,
        ToolData = 55,
        UpdateMemoryLayout = 56,
    }
}
