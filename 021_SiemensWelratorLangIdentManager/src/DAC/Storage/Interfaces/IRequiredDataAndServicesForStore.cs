/*
 * Bundles what storing one ident needs: its temporary data, its business logic, the XmlWriter, its
 * external link as a FixedIndex, and the type string serializer.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IRequiredDataAndServicesForStore
   {
      TempIdentData IdentData { get; }

      IdentBusinessLogics IdentBl { get; }

      XmlWriter XmlWriter { get; }

      FixedIndex ExternalLink { get; }

      IImTypeStringSerializer ImTypeStringSerializer { get; }
   }
}
