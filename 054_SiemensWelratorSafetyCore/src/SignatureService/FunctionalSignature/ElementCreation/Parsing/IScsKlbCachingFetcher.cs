/*
 * Offers two Try-pattern lookups of ISystemElreViatemSignatureInfo, one keyed by an
 * IInterfaceValue and one by an IOfflineBlockBase; the two overloads differ only in key type.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
  internal interface IScsKlbCachingFetcher
  {
    bool TryGetSystemElreViatemSignatureInfo(IInterfaceValue value, out ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo);

    bool TryGetSystemElreViatemSignatureInfo(IOfflineBlockBase relatedBlock, out ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo);
  }
}
