/*
 * Flags selecting which instruction sections a library view contains, plus a separate bit for
 * hiding sections.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    [Flags]
    public enum LibViewElements
    {
        None = 0,
        BasicInstructions = 1 << 0,
        ExtendedInstructions = 1 << 1,
        TechnologyInstructions = 1 << 2,
        CommunicationInstructions = 1 << 3,
        OtherInstructions = 1 << 4,
        /// <summary>
        /// Combines bits 0 to 3 into the value 15, so it leaves out OtherInstructions (16).
        /// </summary>
        LanguageInstructions = BasicInstructions | ExtendedInstructions | TechnologyInstructions | CommunicationInstructions,
        /// <summary>
        /// Bit 8 (256) is kept apart from the section bits 0 to 4.
        /// </summary>
        HideInstructionSections = 1 << 8,
    }
}
