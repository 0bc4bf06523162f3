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
    }
}
