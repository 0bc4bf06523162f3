namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Tests of the engineering system's state flags.</summary>
    public static class EngineeringSystemStatesExtensions
    {
        /// <summary>Whether all the given states are set.</summary>
        public static bool Is(this EngineeringSystemStates states, EngineeringSystemStates state)
        {
            return (states & state) == state;
        }

        /// <summary>Whether one of the given states is set.</summary>
        public static bool IsAny(this EngineeringSystemStates states, EngineeringSystemStates anyOf)
        {
            return (states & anyOf) != 0;
        }
    }
}
