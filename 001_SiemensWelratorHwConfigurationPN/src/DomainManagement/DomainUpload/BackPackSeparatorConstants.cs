namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.DomainUpload
{
    /// <summary>
    /// Constants class for the BackPack Serializer and Deserializer
    /// </summary>
    internal static class BackPackSeparatorConstants
    {
        /// <summary>
        /// Separator for the first object depth
        /// </summary>
        public const char T0 = '\x0000',

            /// <summary>
            /// Separator for the second object depth and primitives
            /// </summary>
            T1 = '\x0001',

            /// <summary>
            /// Separator for the third object depth
            /// </summary>
            T2 = '\x0003',

            /// <summary>
            /// Separator for the fourth object depth
            /// </summary>
            T3 = '\x0009',

            /// <summary>
            /// Separator for primitive bytes
            /// </summary>
            T4 = '\x0002';

        /// <summary>
        /// Escape char 
        /// </summary>
        public const char T5 = '\x005C';

        /// <summary>
        /// DWD factor separator in all uploads
        /// </summary>
        public const char D0 = '\x0086';
    }
}
