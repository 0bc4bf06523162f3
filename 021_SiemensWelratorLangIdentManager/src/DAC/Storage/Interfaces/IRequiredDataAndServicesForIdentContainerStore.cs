using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Data handed to container payload writers.
   /// </summary>
   internal interface IRequiredDataAndServicesForIdentContainerStore
   {
      /// Namespace of the context, as stored in the identContainer
      string StoredNamespaceOfContext { get; }

      /// Namespace of the context in the current state (in memory)
      string CurrentNamespaceOfContext { get; }

      /// The PartMapping of the identContainer
      IPartMapping PartMapping { get; }
   }
}
