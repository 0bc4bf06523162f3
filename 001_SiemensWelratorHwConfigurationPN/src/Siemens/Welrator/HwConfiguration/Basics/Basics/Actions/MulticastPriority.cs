namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Priorities of multicast methods (a lower one is called first); the standard one is 5000.</summary>
    public static class MulticastPriority
    {
        /// <summary>The checks of a rack, before the standard ones.</summary>
        public const int RackConsistencyCheck = 1000;

        /// <summary>After the standard ones.</summary>
        public const int AfterStandard = 7000;
    }
}
