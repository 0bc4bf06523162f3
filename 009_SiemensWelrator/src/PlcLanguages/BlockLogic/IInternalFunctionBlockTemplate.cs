namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A function block template (the block that steps of a sequence are made from), as the block
    /// logic and the parser see it.
    /// </summary>
    internal interface IInternalFunctionBlockTemplate : IExpandoAttributeAccess
    {
        /// <summary>The template's block number.</summary>
        int Number { get; }
    }
}
