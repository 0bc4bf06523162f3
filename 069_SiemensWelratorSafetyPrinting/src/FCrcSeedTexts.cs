namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// F-CRC seed text definitions
    /// </summary>
    public static class FCrcSeedTexts
    {
        /// <summary>
        /// Constant for text CRC-Seed32
        /// </summary>
        public const string Crc32 = "CRC-Seed32";

        /// <summary>
        /// Constant for text CRC-Seed16
        /// </summary>
        public const string Crc16 = "CRC-Seed16";

        /// <summary>
        /// Constant for text basic protocol
        /// </summary>
        public const string BasicProtocol = "Basic protocol (BP)";

        /// <summary>
        /// Constant for loop-back extension 
        /// </summary>
        public const string LoopBackExtension = "Loop-back extension (LP)";

        /// <summary>
        /// Constant for expanded protocoll 
        /// </summary>
        public const string ExpandedProtocol = "Expanded protocol (XP)";
    }
}
