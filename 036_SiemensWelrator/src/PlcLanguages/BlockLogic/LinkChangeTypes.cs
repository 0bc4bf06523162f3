using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Type of link change
    /// </summary>
    [Flags]
    public enum LinkChangeTypes
    {
        /// <summary>
        /// No changes
        /// </summary>
        None = 0,
        /// <summary>
        /// Link has been added
        /// </summary>
        Added = 1,
        /// <summary>
        /// Link has been removed
        /// </summary>
        Removed = 2,
        /// <summary>
        /// Link has been changed
        /// </summary>
        Changed = 4
    }
}
