/*
 * Defines the common base for the debug-information exceptions, adding no state and forwarding
 * every constructor to NetException.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    [Serializable]
    class DebugInformationException : Siemens.Welrator.Lang.FLDiagram.DOL.NetException
    {
        public DebugInformationException()
            : base()
        {
        }

        public DebugInformationException(string reason)
            : base(reason)
        {
        }

        /// <summary>
        /// Passes both the reason text and the causing exception on to NetException.
        /// </summary>
        public DebugInformationException(string reason, Exception ex)
            : base(reason, ex)
        {
        }
    }
}
