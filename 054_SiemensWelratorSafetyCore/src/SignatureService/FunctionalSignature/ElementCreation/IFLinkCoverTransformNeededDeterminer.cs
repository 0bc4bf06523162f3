/*
 * Pairs a query whether an F-link cover was already handled with a call that marks one finished.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IFLinkCoverTransformNeededDeterminer
   {
      bool CoverAlreadyHandled(IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor);

      void CoverFinished(IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor);
   }
}
