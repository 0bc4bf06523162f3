namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup
{
    /// <summary>
    /// Contains the channel names, in coded datatype.
    /// </summary>
    internal static class PlainCodedDataType
    {
        /// <summary>
        /// The source type
        /// </summary>
        public const string SrcType = "SrcType";

        /// <summary>
        /// The destination type
        /// </summary>
        public const string DestType = "DstType";
    }
}
