/*
 * Writes one ident to XML from the bundled store requirements, and stores its external link
 * through the link service, returning the FixedIndex.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IStoreIdentBLToXmlPart
   {
      void StoreIdent(IRequiredDataAndServicesForStore requirements);

      FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService);
   }
}
