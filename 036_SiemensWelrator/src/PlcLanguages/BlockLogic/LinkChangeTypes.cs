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
        Changed = 4,
        // Members the PLC languages name that this copy lacked: Undefined is no change (the notification converter
        // compares masked kinds with it); All, which it tests beside Added and Removed as a flag of its own, has a free bit;
        // the others follow the last one.
        All = 0x10,
        Attaching = 6,
        Detaching = 7,
        Other = 8,
        Undefined = None,
    }
}
