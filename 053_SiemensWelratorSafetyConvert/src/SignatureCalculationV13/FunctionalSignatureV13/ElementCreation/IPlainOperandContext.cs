/*
 * Extends the operand context for IFNode with the parent node's info and with the list of local
 * converters created while an operand is handled.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IPlainOperandContext : IOperandContext<IFNode>
    {
        IFNodeInfo ParentNodeInfo { get; }
        IList<Variable<IFNode>> CreatedLocalConverters { get; }
        /// <summary>
        /// Lets callers test for created converters without reading the list.
        /// </summary>
        bool HasCreatedLocalConverters { get; }
    }
}
