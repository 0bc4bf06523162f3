namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Numbers of the errors the logic gates' node checks report in an ErrorMessage. The OR gate's check
    /// reports the same three cases as the AND gate's, which gives them as 34, 23 and 24.
    /// </summary>
    internal static class DiagErrorId
    {
        /// <summary>The node has no parent (the AND and OR gates' 34).</summary>
        public const int E_FLD_PARENT_NODE_GATE_TYPE_AND_OR = 34;
        /// <summary>The node has too few inputs (the AND gate's 23).</summary>
        public const int E_FLD_INPUT_OUTPUT_SIZE_MISS = 23;
        /// <summary>An input is neither a set box nor a connected leaf (the AND gate's 24).</summary>
        public const int E_FLD_INPUT_OUTPUT_CORRUPT = 24;
    }
}
