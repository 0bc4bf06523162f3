/*
 * Holds the float update-time values and the integer pip bounds and sentinels used by the
 * update-time command.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal static class CommandConstants
    {
        /// <summary>
        /// Each step is a factor of eight: 256 is 8 × 32 and 32 is 8 × 4; ValueNoPIP1_9 shares the
        /// value 32 with ValueStandard.
        /// </summary>
        public const float ValueSlow = 256f;
        public const float ValueStandard = 32f;
        public const float ValueFast = 4f;
        public const float ValueNoPIP1_9 = 32f;
        public const float ValueNoModule = 128f;

        public static class Pip
        {
            public const int Min = 1;
            public const int Max = 9;
            /// <summary>
            /// With Max at 9, the pips at or above this bound are 7, 8 and 9.
            /// </summary>
            public const int MinOfFastestPips = 7;
            /// <summary>
            /// Both sentinels, -1 and 0, lie below Min, so neither can be mistaken for a pip in 1
            /// to 9.
            /// </summary>
            public const int NoModule = -1;
            public const int OutsideOfInterest = 0;
        }
    }
}
