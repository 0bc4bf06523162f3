/*
 * Lists thirteen fingerprint kinds, with implicit values from 0 for Internal up to 12 for
 * ProgramCode.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.BlockLogic.Openness.Fingerprints
{
    [PublicUse]
    public enum FingerprintId
    {
        Internal,
        Code,
        Interface,
        Comments,
        Properties,
        LibraryType,
        Supervision,
        Texts,
        Events,
        TextualInterface,
        TechnologyObject,
        Alarms,
        /// <summary>
        /// Inserting a member above this one would shift every later value.
        /// </summary>
        ProgramCode
    }
}
