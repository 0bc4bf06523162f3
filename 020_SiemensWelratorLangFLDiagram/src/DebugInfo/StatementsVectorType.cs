namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Types of possible statements vectors. Used to optimize performance.
    /// </summary>
    public enum StatementsVectorType
    {
        /// <summary>
        /// No debug-relevant statements, usually can be skipped.
        /// </summary>
        None,

        /// <summary>
        /// Most of the statements, without jumps.
        /// </summary>
        Part,

        /// <summary>
        /// Used only for negation in case of classic.
        /// </summary>
        Part2,

        /// <summary>
        /// Used only in case of negation for plus.
        /// </summary>
        Negation,

        /// <summary>
        /// Used to use operand squeece optimization for classic.
        /// </summary>
        Operand,

        /// <summary>
        /// Used only for jumps.
        /// </summary>
        Jump,

        /// <summary>
        /// Used only for jumps.
        /// </summary>
        Jump2,

        /// <summary>
        /// Used only for network labels. The networks with labels need to be recalculated.
        /// </summary>
        NetworkLabel
    }
}
