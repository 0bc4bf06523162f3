/*
 * Combines loading, unloading and flushing of XML part storage with consistency checks,
 * statistics, and adding, updating or removing single idents. The FixedIndexLinkCollectionService
 * it exposes holds the fixed-index links from idents to external objects.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Undo replay, RefId and type lookups of idents, and XML part lookups come from the three
   /// inherited interfaces.
   /// </summary>
   internal interface IIdentXmlStorageManager : IIdentXmlStorageManager_Undo, IStorageIdentRepository, IXmlPartRepository
   {
      void UnloadContent();

      void EnsureDataIsLoaded_OfAllXmlParts();

      /// <summary>
      /// The default, IfAlreadyLoadedThen.DontReload, is used when the caller passes no choice for
      /// content that is already loaded.
      /// </summary>
      void LoadContent(IfAlreadyLoadedThen ialt = IfAlreadyLoadedThen.DontReload);

      void Flush(Boolean flushContextObjectNamespace);

      CheckResult CheckConsistency();

      CheckResult PerformValidation_OnStoredRefIds_InsideFixedIndexHandling(Func<RefId, Boolean> presentFunc);

      IFixedIndexLinkCollectionService FixedIndexLinkCollectionService { get; }

      void SynchronizeExternalLinkOfIdent(IIdent identBl, Boolean isRelevantForNotifications);

      Boolean XmlPartHandler_SupportsIdentType(IdentBusinessLogics ibl);

      IIdentXmlPart_Statistics CalculateStatistics();

      void PostFlush();

      void ReloadFILCMeta();

      void RegisterDirtyPart(IdentXmlPart xmlPartObject);

      Boolean ImplicitLoadAllowed { get; }

      // Responsible for storing and deleting an ident in xml
      void RemoveIdentFromStorage(IIdentPrivate ident);

      void AddIdentToStorage(IIdentPrivate ident);

      void UpdateIdentInStorage(IIdentPrivate ident);

      Boolean CheckCanUseXmlPartStorage(IIdentManagerContextInternal identManagerContext);

      String StoredNamespaceOfContextObject { get; }
   }
}
