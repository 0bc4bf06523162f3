/*
 * Bundles what loading one ident from XML needs: the XmlReader, the fixed-index link service, the
 * type string serializer, the ident business logic and the parse constants.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IRequiredDataAndServicesForLoad
   {
      XmlReader XmlReader { get; }

      IFixedIndexLinkCollectionService FixedIndexLinkCollectionService { get; }

      IImTypeStringSerializer ImTypeStringSerializer { get; }

      IdentBusinessLogics IdentBusinessLogic { get; }

      IParseConstants ParseConstants { get; }
   }
}
