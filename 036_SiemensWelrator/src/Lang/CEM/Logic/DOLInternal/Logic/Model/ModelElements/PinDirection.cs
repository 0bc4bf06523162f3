namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements
{
    /// <summary>
    /// Enumeration of possible intersection variables operations. See F_AWID27
    /// </summary>
    public enum IntersectionOperation
    {
        /// <summary>
        /// No operation specified.
        /// </summary>
        None,

        /// <summary>
        /// N = Negation (inversion)
        /// </summary>
        N,

        /// <summary>
        /// R = Reset (Set to "0" and stored in memory)
        /// </summary>
        Reset,

        /// <summary>
        /// S = Set (Set to "1" and stored in memory)
        /// </summary>
        Set,
    }

    /// <summary>
    /// Enumerates possible directions of the declared operand in the specific block pin.
    /// </summary>
    public enum PinDirection
    {
        /// <summary>
        /// Initial or currently in deserialization state.
        /// </summary>
        Invalid,

        /// <summary>
        /// Represents declared-<see cref="TypeClassInOfPin.INPUT" /> (variable in).
        /// </summary>
        In,

        /// <summary>
        /// Represents declared-<see cref="TypeClassInOfPin.OUTPUT" /> (variable out).
        /// </summary>
        Out,

        /// <summary>
        /// Represents declared-<see cref="TypeClassInOfPin.INOUT"/> (variable in_out).
        /// </summary>
        InOut,
    }
}
