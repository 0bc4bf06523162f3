/*
 * Bundles the state a parser handler works on: the block element being filled, the basic block
 * that currently receives new elements, and a variable scope keyed by TKey.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IParserContext<TKey>
    {
        ICodeBlockFunctionalElement CurrentBlockElement { get; }
        /// <summary>
        /// Settable, so a handler can switch the basic block that later elements go into.
        /// </summary>
        IBasicBlock<IFunctionalElement> CurrentBasicBlock { get; set; }
        VariablesScope<TKey> VariablesScope { get; }
    }
}
