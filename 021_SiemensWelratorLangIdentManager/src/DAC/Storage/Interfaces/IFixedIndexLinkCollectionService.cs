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
   // Da die Indexe für alle Benutzer der Abhängigkeiten gleich sind, können die IdentsBLs im Xml direkt drauf greifen.
   /* QUAD00006285459: Marking or serialized storage data
    * The IFixedIndexLinkCollectionService has been changed to use relation IDs to create or add links resulting in multiple FileLinkCollection being
    * used. For historic reasons this service still contains a GetExternalDependenciesForIndex() and GetOrCreate_IndexForExternalDependency() which
    * use the first IFixedIndexLinkCollectionHandler. Also the RegisterIdent() based upon an index and the UnregisterIdent function have to be
    * removed since they do no longer make sense in the World of GUIDs.
    */
   internal interface IFixedIndexLinkCollectionService
   {
      /// <summary>
      /// Links are kept per relation identifier, so the same object can get a different index under
      /// another relation.
      /// </summary>
      FixedIndex GetOrCreate_IndexForExternalDependency(IExternalObject externalObject, RelationIdentifier relationId);

      /// <summary>
      /// The index is looked up from the RefId and relation identifier together, not from the ident
      /// object.
      /// </summary>
      FixedIndex GetIndexForIdent(RefId identRefId, RelationIdentifier relationIdentifier);

      IExternalObject GetExternalDependencyForIndex(FixedIndex index);

      void RegisterIdent(IIdentPrivate ident);

      /// <summary>
      /// Registers a RefId at an index the caller already holds, without needing the ident object.
      /// </summary>
      void RegisterIdent(FixedIndex indexInformation, RefId identRefId, IdentBusinessLogics identBl);

      /// <summary>
      /// duringUndoOperation tells the implementation that the call comes from an undo or redo.
      /// </summary>
      void UnregisterIdent(IIdentPrivate ident, Boolean duringUndoOperation);

      /// <param name="presentFunc">
      ///    Function to check against - if this function returns 'false for a given refId, than the corresponding
      ///    ident cannot be found via the stored refIds. If it returns true, this ident is present in the xmlparts
      ///    (This normally means something is wrong)
      /// </param>
      /// <returns>The result of the individual checks</returns>
      CheckResult PerformCheck(Func<RefId, Boolean> presentFunc);

      IEnumerable<RefId> GetUsersOfExternalObject(IExternalObject externalObject, RelationIdentifier relationIdentifier);

      IEnumerable<RefId> GetAllUsers();

      /// <summary>
      /// The same closure call as on the handler, but the handler is chosen through relationId.
      /// </summary>
      IEnumerable<RefId> HandleTRefClosure(IExternalObject tRef, int closingObjectIndex, RelationIdentifier relationId);

      Boolean HasAnyLinks { get; }

      Boolean IsDirty
      {
         get;
         set;
      }

      void WriteMetaInformation(XmlWriter xmlWriter);

      void ReadMetaInformation(XmlDocument xmlDocument, XmlNamespaceManager nsmgr);

      /// <summary>
      /// Compares the meta information of both services and yields the RefIds that result.
      /// </summary>
      IEnumerable<RefId> CompareMetaInformation(IFixedIndexLinkCollectionService serviceToCompare);

      /// <summary>
      /// Each relation identifier has its own handler, so callers must pass the relation they want.
      /// </summary>
      IFixedIndexLinkCollectionHandler GetFixedIndexLinkCollectionHandler(RelationIdentifier relationId);
   }
}
