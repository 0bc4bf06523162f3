/*
 * Packs defined, retain or volatile, section and alignment information into one ushort value.
 */
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    [Flags]
    internal enum PlusDataFlags : ushort
    {
        Undef = 0x0000,
        Defined = 0x0001,
        Retain = 0x0200,
        Volatile = Retain / 2,

        // Changing Flag values requires change in XMLPersist::Import() and UpdateRelevantCode()
        Sec0 = 6,
        /// <summary>
        /// Sections are the codes 6, 4, 2 and 0 inside SectionMask, not single bits; Sec3 equals
        /// Undef.
        /// </summary>
        Sec1 = Sec0 - 2,
        Sec2 = Sec1 - 2,
        Sec3 = 0,
        SectionMask = 0x000E,

        AlignmentMask = 0x00F0,
        AlignmentShift = 4,
    }
}
