using System;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    /// <summary>
    /// Safety Runtime Model Version mapping
    /// </summary>
    public static class SafetyModelVersions
    {
        /// <summary>
        /// SafetyRuntimeModelVersion of the current IxsaLor version.
        /// </summary>
        public static Version Current
        {
            // Must be moved to the newest entry whenever a release is added.
            get { return V20_00_00_00; }
        }

        /// <summary>
        ///  SafetyRuntimeModelVersion of IxsaLor V11.
        /// </summary>
        public static Version V11_00_02_00 { get; } = new Version(2, 0, 0, 0);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V12.
        /// </summary>
        public static Version V12_00_01_00 { get; } = new Version(2, 0, 0, 2);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V13.
        /// </summary>
        public static Version V13_00_00_00 { get; } = new Version(2, 0, 0, 4);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V13SP1.
        /// </summary>
        public static Version V13_00_01_00 { get; } = new Version(2, 0, 0, 6);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V14.
        /// </summary>
        public static Version V14_00_00_00 { get; } = new Version(5, 0, 0, 0);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V15.
        /// </summary>
        public static Version V15_00_00_00 { get; } = new Version(5, 0, 0, 2);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V15.1.
        /// </summary>
        public static Version V15_00_01_00 { get; } = new Version(5, 0, 0, 4);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V16.
        /// </summary>
        public static Version V16_00_00_00 { get; } = new Version(5, 0, 0, 5);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V17.
        /// </summary>
        public static Version V17_00_00_00 { get; } = new Version(5, 0, 0, 8);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V18.
        /// </summary>
        public static Version V18_00_00_00 { get; } = new Version(5, 0, 0, 10);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V18.1.
        /// </summary>
        public static Version V18_00_01_00 { get; } = new Version(5, 0, 0, 12);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V19.
        /// </summary>
        public static Version V19_00_00_00 { get; } = new Version(5, 0, 0, 14);

        /// <summary>
        /// SafetyRuntimeModelVersion of IxsaLor V20.
        /// </summary>
        public static Version V20_00_00_00 { get; } = new Version(5, 0, 0, 16);
    }
}
