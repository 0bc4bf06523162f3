using System.Xml;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// A payload writer is first asked through IsStoreNeeded whether anything must be written and
   /// then writes into the container XML. Both calls get the same required services, which carry
   /// the stored namespace, the current namespace and the part mapping. Implementations are only
   /// found once they are registered as services.
   /// </summary>
   internal interface IIdentContainerPayloadWriter
   {
      /// <summary>
      ///   Determines if the information, which need to be stored into the payload of the identcontainer must be stored.
      ///   Please note! Implementations of this interfaces must be registered as services!
      /// </summary>
      /// <param name="requiredServices">
      ///   Services, which are required to perform the operation
      /// </param>
      /// <returns>true, if the data must be stored or false, when not. </returns>
      bool IsStoreNeeded(IRequiredDataAndServicesForIdentContainerStore requiredServices);

      /// <summary>
      ///   Stores a resource element.
      /// </summary>
      /// <param name="xmlWriter">The xml writer to use</param>
      /// <param name="requiredServices">
      ///   Services, which are required to perform the operation
      /// </param>
      void Store(XmlWriter xmlWriter, IRequiredDataAndServicesForIdentContainerStore requiredServices);
   }
}
