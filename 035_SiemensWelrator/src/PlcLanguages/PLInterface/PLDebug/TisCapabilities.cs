namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Represents an opaque structure that represents a digest of the capabilities
    /// of the target. Possibly communicated by application or PLC.
    /// Sometimes needed early for interpreting data in a multi-step protocol.
    /// </summary>
    [PublicUse]
    public struct TisCapabilities
    {
        /// <summary>
        /// PDU size - as determined at connect time from device attributes.
        /// </summary>
        public int iPduSize { get; set; }

        /// <summary>
        /// Path size - as determined at connect time from device attributes.
        /// </summary>
        public int iPathSize { get; set; }

        /// <summary>
        /// Force size - as determined at connect time from device attributes.
        /// </summary>
        public int iForceSize { get; set; }

        /// <summary>The PDU, path and force sizes under the names the debug device reads them by.</summary>
        public int PduSize => iPduSize;

        public int PathSize => iPathSize;

        public int ForceSize => iForceSize;

        /// <summary>
        /// Gets or sets the trick trigger level.
        /// </summary>
        /// <value>The trick trigger level.</value>
        public TrickyTriggerLevel TrickyTriggerLevel { get; set; }

        /// <summary>
        /// True if data comes from PLC in little endian data representation, otherwise false
        /// </summary>
        public bool LittleEndian { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [watch point at jump required].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [watch point at jump required]; otherwise, <c>false</c>.
        /// </value>
        public bool WatchPointAtJumpReqired { get; set; }
    }
}
