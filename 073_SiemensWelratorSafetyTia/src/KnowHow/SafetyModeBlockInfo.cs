using System;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Information about safety-modes blocks for Tia.
    /// </summary>
    [Serializable]
    internal class SafetyModeBlockInfo : ISafetyModeBlockInfo
    {
        /// <summary>
        /// Interconnection DB number
        /// </summary>
        public int IDbNumber { get; set; }

        /// <summary>
        /// Acknowledge counter ID
        /// </summary>
        public uint AckId { get; set; }
    }
}
