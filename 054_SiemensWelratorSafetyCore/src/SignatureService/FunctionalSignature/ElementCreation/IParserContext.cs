namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Utils;

   /// <summary>
   /// Basic interface for separated parser contexts
   /// </summary>
   internal interface IParserContext<TKey>
   {
      /// <summary>
      /// Current code block element that serves as a context for the next instructions
      /// </summary>
      ICodeBlockFunctionalElement CurrentBlockElement { get; }

      /// <summary>
      /// Settable, so parsing can move on to a new basic block.
      /// </summary>
      IBasicBlock<IFunctionalElement> CurrentBasicBlock { get; set; }

      /// <summary>
      /// Variable scope, with keys of TKey.
      /// </summary>
      VariablesScope<TKey> VariablesScope { get; }
   }
}
