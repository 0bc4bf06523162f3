using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo
{
    static class CurrentDataVersion
    {
        /// <summary>
        /// Fixed version of the current debug data format.
        /// </summary>
        public static readonly Version Version = new Version(3, 0, 0, 0);
    }
}
