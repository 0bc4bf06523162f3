#region Using Directives
using System;
using System.Collections.Generic;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A structure containing local data for a symbol file used inside block methods to transfer time stamp data between them.
    /// </summary>
    public class InternalData
    {
        /// <summary>
        /// Collection of time stamps.
        /// </summary>
        public Dictionary<string, DateTime> Timestamps { get; set; }
    }
}
