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
        // type, template and system data type imports check the same version rule against None; the others, which the
        // imports test as bits, take the next free bits.
        AllowForceImport = 0x40,
        ConvertFlag = 0x80,
        Default = None,
        ExecuteCheck = 0x100,
        FirstImport = 0x200,
        FromMlfb = 0x400,
        FromTLib = 0x800,
        FromYAMLFile = 0x1000,
        ImportUnitTypes = 0x2000,
        IsBlockValidationNeeded = 0x4000,
        IsLibraryElement = 0x8000,
        IsPartialSource = 0x10000,
        KeepName = 0x20000,
        LibraryCreation = 0x40000,
        ModifiableProperties = 0x80000,
        New = 0x100000,
        PlainXml = 0x200000,
        PlcUserLibrary = 0x400000,
        PrimaryLoadableBinary = 0x800000,
        S7pImport = 0x1000000,
        Scratch = None,
        SkipTypeCreateHooks = 0x2000000,
        ToolData = 0x4000000,
        UpdateMemoryLayout = 0x8000000,
    }
}
