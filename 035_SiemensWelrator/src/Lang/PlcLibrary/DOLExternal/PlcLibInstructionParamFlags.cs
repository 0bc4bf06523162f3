using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Plc library parameter flags
    /// </summary>
    [Flags]
    [PublicUse]
    public enum PlcLibInstructionParamFlags : byte
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Parameter is mandatory.
        /// </summary>
        Mandatory = 0x01,
        /// <summary>
        /// Parameter is visible in S7 classic instructions.
        /// </summary>
        S7_Visible = 0x02,
        /// <summary>
        /// Parameter is read only.
        /// </summary>
        ReadOnly = 0x04,
        /// <summary>
        /// Edge flags mark parameters evaluated on a signal edge. They are bits, so both can be set
        /// together with Mandatory, S7_Visible or ReadOnly.
        /// </summary>
        Edge_Falling = 0x08,
        Edge_Rising = 0x10
    }
}
