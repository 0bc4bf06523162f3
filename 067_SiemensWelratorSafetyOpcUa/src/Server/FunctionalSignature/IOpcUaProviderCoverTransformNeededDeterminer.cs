/*
 * Tracks cover handling per block info accessor: one method queries whether a cover was already
 * handled, the other marks it finished.
 */
namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal interface IOpcUaProviderCoverTransformNeededDeterminer
  {
    bool CoverAlreadyHandled(IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor);
    void CoverFinished(IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor);
  }
}
