using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary> Enumeration for optional behavior of the block interface root. </summary>
    [Flags]
    [PublicUse]
    public enum MemberRootOption
    {
        /// <summary>None.</summary>
        None = 0,

        /// <summary>Import context.</summary>
        ImportContext = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AccessBlockPropertiesRegardless = 2,
        // Changes on a protected block are what the flag above unlocks; Default is no option (UseOption compares
        // the masked mode with it).
        AllowChangesOnProtectedBlock = AccessBlockPropertiesRegardless,
        Default = None,
    }
}
