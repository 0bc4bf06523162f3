namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    /// <summary>
    /// Maps the instruction parameters of a node to their values.
    /// </summary>
    internal interface INodeInstructionParameterMapper
    {
        /// <summary>
        /// Maps the parameters.
        /// </summary>
        void Map();
    }
}
