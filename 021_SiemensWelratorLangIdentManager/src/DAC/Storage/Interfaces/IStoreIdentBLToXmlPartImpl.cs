using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Writing an ident is split into root start, data and root end, and the three must be called in
   /// that order so the element is closed.
   /// </summary>
   internal interface IStoreIdentBLToXmlPartImpl
   {
      /// <summary>
      /// Stores the partial information of the ident.
      /// </summary>
      /// <param name="identBl">Current ident business logics</param>
      /// <param name="writer">Xml writer to store the data in</param>
      void StoreIdentRootStart(IdentBusinessLogics identBl, XmlWriter writer);
      void StoreIdentData(IRequiredDataAndServicesForStore requirements);
      void StoreIdentRootEnd(XmlWriter writer);

      // Diese Methode ist 'TEMPORARY' und nur für den TIA-Storage-Technikdemo angelegt worden.
      // Für die spätere OM-Ablöse wird dann eine genauere Spezifikation folgen.
      FixedIndex StoreExternalLink(IIdent iident, IFixedIndexLinkCollectionService linkCollectionService);
   }
}
