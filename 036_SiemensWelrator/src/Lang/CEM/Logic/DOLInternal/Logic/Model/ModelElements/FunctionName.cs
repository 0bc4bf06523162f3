/*
 * Holds the fixed strings that name CEM functions: the empty box, logic gates, cause and effect
 * assignments, set and reset, comparisons and timers.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements
{
    /// <summary>
    /// Provides the names of the cem functions.
    /// </summary>
    public static class FunctionName
    {
        public const string EmptyBox = "EMPTY";
        public const string AND = "AND";
        public const string XOR = "XOR";
        public const string OR = "OR";
        /// <summary>
        /// Cause and effect assignment use different strings, so a name alone tells which side it
        /// belongs to.
        /// </summary>
        public const string CauseAssignment = "CauseASSIGN";
        public const string EffectAssignment = "EffectASSIGN";
        public const string EffectSet = "EffectSet";
        public const string EffectReset = "EffectReset";
        public const string EffectEmpty = "EffectEmpty";
        /// <summary>
        /// The comparison names are bare operator tokens without the Compare prefix the constant
        /// names carry.
        /// </summary>
        public const string Compare_LT = "LT";
        public const string Compare_LEQ = "LEQ";
        public const string Compare_EQ = "EQ";
        public const string Compare_NEQ = "NEQ";
        public const string Compare_GEQ = "GEQ";
        public const string Compare_GT = "GT";
        /// <summary>
        /// Timer constant names and their string values differ, so match on the values.
        /// </summary>
        public const string Timer_DelayedOn = "OnDelay";
        public const string Timer_DelayedOff = "OffDelay";
        public const string Timer_PulsedOn = "Pulse";
    }
}
