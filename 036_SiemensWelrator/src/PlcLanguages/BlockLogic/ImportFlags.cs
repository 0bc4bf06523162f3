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
        LibraryOffsetsV13 = 0x20
    }
}
