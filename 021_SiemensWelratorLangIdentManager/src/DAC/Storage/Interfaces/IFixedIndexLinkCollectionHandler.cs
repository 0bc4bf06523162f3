using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   // Merkt sich Abhängigkeiten (typischerweise als ObjektId) und stellt diese über einen (FIXEDEN!!!) Index zur Verfügung
   // Über die Make-Persistent-Methoden der Ident wird dieser Index geregelt -> für alle Idents die diese Abhängigkeit nutzen gilt somit derselbe Index
   // Da die Indexe für alle Benutzer der Abhängigkeiten gleich sind, können die IdentsBLs im Xml direkt darauf zu greifen.
   internal interface IFixedIndexLinkCollectionHandler
   {
      /// <summary>
      /// The index is fixed, so every ident registered for the same index shares one linked object
      /// and reads it by that index.
      /// </summary>
      void RegisterIdentForIndex(RefId identRefId, IdentBusinessLogics identBl, int collectionIndex, Boolean removeObsoleteLink);

      /// <summary>
      /// By default a link that no ident uses any more is removed when its last user is
      /// unregistered.
      /// </summary>
      void UnregisterIdentForIndex(RefId identRefId, int collectionIndex, Boolean removeLinkIfNotUsedAnymore = true);

      IExternalObject GetLinkedObjectAtIndex(int index);

      int GetIndexOfLinkedObject(IExternalObject linkedObject);

      /// <summary>
      /// Looks up the index through the ident's RefId, not through the linked object itself.
      /// </summary>
      int GetIndexOfLinkedObjectForIdent(RefId identRefId);

      // Diese Methode ist 'TEMPORARY' und nur für den TIA-Storage-Technikdemo angelegt worden.
      // Für die spätere OM-Ablöse wird dann eine genauere Spezifikation folgen.
      // Zunächst nur TypeRIds sollen hierüber unterstützt werden.
      int CreateLinkToObject(IExternalObject externalObject);

      /// <summary>
      /// Yields RefIds rather than business logic objects, like GetAllUsers.
      /// </summary>
      IEnumerable<RefId> GetUsersOfIndex(int collectionIndex);

      // Arbeitet auf den RefIds statt auf den Bls!
      IEnumerable<RefId> GetAllUsers();

      IEnumerable<RefId> HandleTRefClosure(IExternalObject tRef, int closingObjectIndex);

      /// <summary>
      /// presentFunc is applied to the stored RefIds; the service's PerformCheck describes what a
      /// true or false result means.
      /// </summary>
      CheckResult PerformCheck(Func<RefId, bool> presentFunc);

      Boolean HasAnyLinks { get; }

      /// <summary>
      /// Meta information is written for one relation identifier; ReadMetaInformation reads it back
      /// from a single element.
      /// </summary>
      void WriteMetaInformation(XmlWriter xmlWriter, RelationIdentifier relationIdentifier);

      void ReadMetaInformation(XmlElement filcElement);

      /// <summary>
      /// Yields RefIds found by comparing this handler's meta information with that of another
      /// handler.
      /// </summary>
      IEnumerable<RefId> CompareFilcMetaInformation(IFixedIndexLinkCollectionHandler handlerToCompare);
   }
}
