using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Types
{
    /// <summary>
    /// Engineering system states that callers test the facade's <see cref="EngineeringSystemStates"/> against, which
    /// the engineering system of this program never enters: no code sets a batch configuration or snapshot state.
    /// Each is therefore the empty flag, so a test for it finds nothing set.
    /// </summary>
    public static class EngSysState
    {
        /// <summary>A batch configuration is running (never, here).</summary>
        public const EngineeringSystemStates BatchConfig = EngineeringSystemStates.Undefined;

        /// <summary>A snapshot is being taken or restored (never, here).</summary>
        public const EngineeringSystemStates Snapshot = EngineeringSystemStates.Undefined;
    }
}
