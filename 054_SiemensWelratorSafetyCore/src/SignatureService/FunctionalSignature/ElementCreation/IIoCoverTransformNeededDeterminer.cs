/*
 * Same query-and-mark pair as the F-link determiner, here for IO covers.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IIoCoverTransformNeededDeterminer
   {
      bool CoverAlreadyHandled(IIoCoverBlockInfoAccessor coverBlockInfoAccessor);

      void CoverFinished(IIoCoverBlockInfoAccessor coverBlockInfoAccessor);
   }
}
