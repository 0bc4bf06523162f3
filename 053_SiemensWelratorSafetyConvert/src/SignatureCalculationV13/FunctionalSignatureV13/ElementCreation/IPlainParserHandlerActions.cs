/*
 * Gathers the operations that plain parser handlers call back into. It exposes the factories for
 * node info and functional signature elements, and it creates functional elements from node info.
 * It then adds those elements to the current block through the parser context. Elements returned
 * by TryCreateFunctionalElement or CreateFeForIrrelevantNode are the kind that
 * LinkParameterTargets and AddChildElementToBlock take.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IPlainParserHandlerActions : IParserHandlerActions
    {
        IFNodeInfoFactory FNodeInfoFactory { get; }

        IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }

        /// <summary>
        /// Follows the Try pattern: it returns false when no element can be made, and the out value
        /// then carries no result.
        /// </summary>
        bool TryCreateFunctionalElement(IParserContext<IFNode> parserContext, IFNodeInfo sourceObject, out IFunctionalElement functionalElement);

        IFunctionalElement CreateFeForIrrelevantNode(IParserContext<IFNode> parserContext);

        /// <summary>
        /// Links one parameter node of an operation element to a second functional element.
        /// </summary>
        void LinkParameterTargets(IFunctionalElement operationFe, IFNode param, IFunctionalElement contactFe);

        /// <summary>
        /// Overload for several elements at once; the overload below covers a single element.
        /// </summary>
        void AddChildElementToBlock(IParserContext<IFNode> parserContext, IEnumerable<IFunctionalElement> functionalElements);

        void AddChildElementToBlock(IParserContext<IFNode> parserContext, IFunctionalElement functionalElement);
    }
}
