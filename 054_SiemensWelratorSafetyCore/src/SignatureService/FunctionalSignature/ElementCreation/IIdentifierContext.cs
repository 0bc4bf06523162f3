/*
 * Type-keyed store of context objects, read with a presence check and a getter.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IIdentifierContext
   {
      T GetContextObject<T>();

      bool HasContextObject<T>();
   }
}
