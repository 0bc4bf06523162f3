namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

   internal interface IParserHandler<in TElem, TKey> where TElem : ISourceElement
   {
      /// <summary>
      /// Determines if the element can get handled or not
      /// </summary>
      /// <param name="elem"> source element </param>
      /// <returns> true if the handler can get the functional element from a source element</returns>
      bool CanHandle(TElem elem);

      /// <summary>
      /// Converts the source element into a functional element
      /// </summary>
      /// <param name="elem"> source element </param>
      /// <returns>true, if the parser context creation can continue otherwise false if something went wrong</returns>
      bool Handle(TElem elem, IParserContext<TKey> context);
   }
}
