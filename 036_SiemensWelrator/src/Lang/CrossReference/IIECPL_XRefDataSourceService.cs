using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference
{
    /// <summary>
    /// Writes cross-reference source entries and locations into the database. Group changes inside
    /// a transaction and dispose the transaction on the same service that created it.
    /// </summary>
    public interface IIECPL_XRefDataSourceService
    {
        /// <summary>
        /// Begins a data source transaction on the target net.
        /// Connections created within a transaction will typically be
        /// stored in the specific net, but empty elements added to the net will not be
        /// written to the DB, until the transaction ends.
        /// If the source service is invoked with a normal connection, the transaction will be added to this connection, even if explicitly created
        /// e.g. by using GetXRefDataSourceTransaction() on an existing transaction
        /// </summary>
        /// <remarks>
        /// It is not possible transfer a transaction from a source service to another.
        /// This leads in serious consistency issues (e.g. net is not displayed, but xref references exist and are deleted when block is deleted)
        /// </remarks>
        IDisposable GetTransaction();

        /// <summary>
        /// Create a xref data source transaction on the source service.
        /// </summary>
        IDisposable GetXRefDataSourceTransaction();

        /// <summary>
        /// Add a location with the given description. Update the transaction counter 
        /// of the given block accordingly.
        /// Remarks: All changes of underlying model and db have to be saved once this method is called
        /// otherwise model inconsistency will happen when data is reloaded (see DBNavigationUtil.CreateLink)
        /// relationType area outside xref service only needed for migration of EPIB via <see cref="XrefModelChangeSynchronizeTypes"/>
        /// </summary>
        /// <param name="sourceDescription">Describes source entry</param>
        /// <param name="referenceDescription">Describes reference entry</param>
        /// <param name="relationType">Describes type of relation</param>
        /// <param name="usageKind">Describes kind of usage</param>
        /// <param name="updateContext">Data to permit a xref update. Has to contain ModelObject to update. contains further curent update informations e.g. partner or block, optional net update information</param>
        void AddLocation(
            XrefSourceObjectDescription sourceDescription,
            XrefObjectDescription referenceDescription,
            XRefRelationType relationType,
            UsageKind usageKind,
            XRefUpdateContext updateContext        
            );

        /// <summary>
        /// Delete a location with the given description. Update the transaction counter
        /// of the given block accordingly.
        /// relationType area outside xref service only needed for migration of EPIB via <see cref="XrefModelChangeSynchronizeTypes"/>
        /// </summary>
        /// <param name="sourceDescription">Describes source entry</param>
        /// <param name="referenceDescription">Describes reference entry</param>
        /// <param name="relationType">Describes type of relation</param>
        /// <param name="usageKind">Describes kind of usage</param>
        /// <param name="updateContext">Data to permit a xref update. Has to contain ModelObject to update. contains further curent update informations e.g. partner or block, optional net update information</param>
        void DeleteLocation(
            XrefSourceObjectDescription sourceDescription,
            XrefObjectDescription referenceDescription, 
            XRefRelationType relationType,
            UsageKind usageKind,
            XRefUpdateContext updateContext
            );

        /// <summary>
        /// Synchronize all relevant usages of the given sourceObject. Primarily useful for model changes that do not
        /// directly affect Xref functionality (e.g. Multiple Instance migration)
        /// </summary>
        /// <param name="sourceObject"></param>
        /// <param name="synchronizeTypes"></param>
        void FillUsages(ICoreObject sourceObject, XrefModelChangeSynchronizeTypes synchronizeTypes);

        /// <summary>
        /// Delete all source entries corresponding to the given primary object and the type mapping. 
        /// This will also delete all corresponding relationships.
        /// Only for objects where the id (e.g. messageClass) is not available
        /// </summary>
        /// <param name="primaryObject">Is used to determine the id of the source entry</param>
        void RemoveObject(ICoreObject primaryObject);

        /// <summary>
        /// Delete all source entries corresponding to the given xref hierarchy object and object type.
        /// This will also delete all corresponding relationships.
        /// </summary>
        void RemoveObject(IXRefHierarchyObject sourceObject);

        /// <summary>
        /// Delete all relationships, where the given source object is the first entry.
        /// </summary>
        /// <param name="sourceObject">Source object</param>
        void RemoveReferencesOfSourceObject(ICoreObject sourceObject);

        /// <summary>
        /// Delete all relationships, where the given source object is the first entry.
        /// </summary>
        /// <param name="sourceObject">Source object</param>
        /// <param name="incrementChangeCounter">
        /// If true and the source object is a block the
        /// XRef change counter is incremented
        /// </param>
        void RemoveReferencesOfSourceObject(ICoreObject sourceObject,
          bool incrementChangeCounter);

        /// <summary>
        /// Delete source entry and corresponding location entry and surrounding empty xref source groups
        /// </summary>
        /// <param name="sourceDescription">Source component</param>
        /// <param name="rerferencexr">Reference object cource</param>
        /// <param name="updateContext">Data to permit a xref update. Has to contain ModelObject to update. contains further curent update informations e.g. partner or block, optional net update information</param>
        void DeleteSourceEntryWithLocation(XrefSourceObjectDescription sourceDescription, XRefObjectType rerferencexr, XRefUpdateContext updateContext);
    }
}
