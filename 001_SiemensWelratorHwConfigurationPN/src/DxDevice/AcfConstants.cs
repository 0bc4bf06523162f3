namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>Constants of the direct data exchange SDBs.</summary>
    internal static class AcfConstants
    {
        /// <summary>The attributes of the sender interface the SDB generation reads.</summary>
        internal static class Attributes
        {
            public const string PnIoDisableVgaGenerateForIOXS = "PnIoDisableVgaGenerateForIOXS";

            public const string PnIoGenerateSDB2003BlocksV1_1 = "PnIoGenerateSDB2003BlocksV1_1";
        }

        /// <summary>The records of the SDB.</summary>
        internal static class SdbRecord
        {
            /// <summary>The versions of the AR block: 1.0, 1.1 (the older SDB 2003 blocks) and 1.2.</summary>
            internal static class PnArBlock
            {
                public const int BlockVersion100 = 0x100;

                public const int BlockVersion101 = 0x101;

                public const int BlockVersion102 = 0x102;
            }

            /// <summary>The AR configuration of an API: the default API is 0.</summary>
            internal static class ArConfigAPI
            {
                public const int DefaultApi = 0;
            }
        }
    }
}
