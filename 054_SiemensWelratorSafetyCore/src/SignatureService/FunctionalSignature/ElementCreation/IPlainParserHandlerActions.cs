/*
 * Adds plain-parsing actions on top of IParserHandlerActions, with contexts keyed by IFNode:
 * creating elements for node infos or irrelevant nodes, linking parameter nodes to contact
 * elements, adding child elements, and exposing the factories involved.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
   using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

   internal interface IPlainParserHandlerActions : IParserHandlerActions
   {
      /// <summary>
      /// The bool tells whether an element was created for the node info and handed out through the
      /// out parameter.
      /// </summary>
      bool TryCreateFunctionalElement(IParserContext<IFNode> parserContext, IFNodeInfo sourceObject, out IFunctionalElement functionalElement);

      IFunctionalElement CreateFeForIrrelevantNode(IParserContext<IFNode> parserContext);

      /// <summary>
      /// Plain counterpart of the coded LinkParameterTargets, taking the parameter as a node rather
      /// than an interface parameter.
      /// </summary>
      void LinkParameterTargets(IFunctionalElement operationFe, IFNode param, IFunctionalElement contactFe);

      void AddChildElementToBlock(IParserContext<IFNode> parserContext, IEnumerable<IFunctionalElement> functionalElements);
      void AddChildElementToBlock(IParserContext<IFNode> parserContext, IFunctionalElement functionalElement);

      IFNodeInfoFactory FNodeInfoFactory { get; }

      IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }
   }
}
