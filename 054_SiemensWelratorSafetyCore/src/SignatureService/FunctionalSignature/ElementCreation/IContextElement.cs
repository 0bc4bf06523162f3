/*
 * Pairs an object with its Type and a flag telling whether it may be overwritten.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System;

   public interface IContextElement
   {
      Type ElementType { get; }

      object ElementObject { get; }

      bool Overwritable { get; }
   }
}
