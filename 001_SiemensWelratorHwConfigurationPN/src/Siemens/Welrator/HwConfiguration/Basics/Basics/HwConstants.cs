namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Constants of the hardware configuration, as groups of named values.</summary>
    public static class HwConstants
    {
        /// <summary>Operational modes of configuration objects that checks test for.</summary>
        public static class OperationalModes
        {
            /// <summary>The special offline mode of an offline tool, in which objects are not checked.</summary>
            public const Siemens.Welrator.HwConfiguration.Basics.Basics.OperationalModes OfflineSpecial = Siemens.Welrator.HwConfiguration.Basics.Basics.OperationalModes.OfflineToolMask;
        }
    }
}
