/*
 * Adds actions for coded parsing on top of IParserHandlerActions, with contexts keyed by string:
 * creating elements for inlined contacts, linking operation parameters to them, and adding one or
 * many child elements to the block of the context.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Interface.Trees.Coded;

   internal interface ICodedParserHandlerActions : IParserHandlerActions
   {
      /// <summary>
      /// Creates a new functionl element for an operation using an inlined contact
      /// </summary>
      IFunctionalElement CreateFeForContact(IParserContext<string> parserContext, IInterfaceParameter param, bool isInput);

      /// <summary>
      /// Links an operation's interface parameter to a contact element, such as one made by
      /// CreateFeForContact.
      /// </summary>
      void LinkParameterTargets(IFunctionalElement operationFe, IInterfaceParameter param, IFunctionalElement contactFe);

      void AddChildElementToBlock(IParserContext<string> parserContext, IEnumerable<IFunctionalElement> functionalElements);
      void AddChildElementToBlock(IParserContext<string> parserContext, IFunctionalElement functionalElement);
   }
}
