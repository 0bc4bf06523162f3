/*
 * Wraps a core object of the VarItemData type whose ItemData attribute holds an XML blob of var
 * line storages. ReadXmlItems parses that blob into the cached list m_VarLineStorages. Insert and
 * Delete edit the cache, save a snapshot of it on the first edit and set the dirty flag.
 * WriteXmlItems serializes the cache into a new blob when anything is dirty. GetChangedItems
 * parses the blob again, compares it by UId with the snapshot (or a copy of the cache), reports
 * added, deleted and changed rows and merges them into the cache. The notification helper built in
 * the constructor calls back into this instance through GetVatItemXml and GetStorageByUId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// Class VarItemXml.
    /// Implements the <see cref="IVarItemXml" />
    /// </summary>
    /// <seealso cref="IVarItemXml" />
    internal class VarItemXml : IVarItemXml
    {
        #region member
        /// <summary>
        /// The constructor multiplies this by PartId to get BaseIndex. PartId 0 gives a base of 0
        /// and PartId 1 gives int.MaxValue.
        /// </summary>
        public const int NumberOfElementsPerPart = int.MaxValue;
        private int m_BaseIndex;
        private readonly ICoreObject m_VarItemData;
        private readonly IVarItemXmlNotifications m_Notifications;
        /// <summary>
        /// This is null until ReadXmlItems or Insert creates it, and the instance GetStorageByUId
        /// returns null while it is null.
        /// </summary>
        private IList<IVarLineStorage> m_VarLineStorages;
        /// <summary>
        /// This is the reference list for GetChangedItems. Insert or Delete fills it with a copy of
        /// the cache on the first edit, and it stays null until then. It is reset only when a
        /// change to "ItemData" has been evaluated.
        /// </summary>
        private IList<IVarLineStorage> m_OldVarLineStorages;
        /// <summary>
        /// This is invoked on every parse of the blob, and its dictionary of comment texts keyed by
        /// int is handed to the XML processing.
        /// </summary>
        private readonly Func<Dictionary<int, ICoreTextDataAccess>> m_GetLineComments;
        /// <summary>
        /// Insert and Delete set this and WriteXmlItems clears it. Dirty also reports true when any
        /// cached row is dirty on its own.
        /// </summary>
        private bool m_IsDirty;

        private readonly Func<IVarTableStorage> m_GetTableObjectFunc;

        #endregion

        #region properties

        public int BaseIndex => m_BaseIndex;

        /// <summary>
        /// This is read from the attribute set on each access. BaseIndex, however, is computed once
        /// from it in the constructor.
        /// </summary>
        public int PartId => m_VarItemData.GetAttributeSet<IVarItemAttributes>().PartId;

        public IVarItemXmlNotifications Notifications => m_Notifications;

        public DateTime ModifiedTime
        {
            get
            {
                if (m_VarItemData != null)
                {
                    return m_VarItemData.GetAttributeSet<ICoreAttributes>().ModifiedTime;
                }

                return default(DateTime);
            }
        }
        
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VarItemXml" /> class.
        /// </summary>
        /// <param name="varItemData">The data object of any VarItem.</param>
        /// <param name="getLineComments">Thea function gets the comment for a given var line.</param>
        /// <param name="getTableObjectFunc">Gets table object, from which a VarLineStorage Object has been created.</param>
        /// <param name="updateCollectionAction">action that updates collection with a given action.</param>
        /// <exception cref="System.ArgumentNullException">Throws if no value is passed for the given var item.</exception>
        /// <exception cref="System.ArgumentException">
        /// Throws if varItemData object has not type VarItemData.
        /// </exception>
        public VarItemXml(ICoreObject varItemData, Func<Dictionary<int, ICoreTextDataAccess>> getLineComments, Func<IVarTableStorage> getTableObjectFunc, Action<SortedList<int, IVarLineStorage>, IList<IVarLineStorage>> updateCollectionAction = null)
        {
            if (varItemData == null)
            {
                throw new ArgumentNullException(nameof(varItemData));
            }

            // Only objects of the VarItemData type are accepted, so every later attribute-set
            // access can assume IVarItemAttributes is present.
            if (!varItemData.IsTypeOf(VarItemData.FullName))
            {
                throw new ArgumentException("Object has not supported type " + varItemData.GetType(), nameof(varItemData));
            }

            m_GetTableObjectFunc = getTableObjectFunc;
            m_GetLineComments = getLineComments;
            m_VarItemData = varItemData;
            // The notification helper gets this instance's lookup callbacks, so it resolves rows
            // against the same cache that Insert and Delete modify.
            m_Notifications = new VarItemXmlNotifications(
                m_VarItemData,
                GetVatItemXml,
                GetStorageByUId,
                m_GetLineComments,
                updateCollectionAction);

            // This is computed once, so a later change of PartId does not move BaseIndex.
            m_BaseIndex = PartId*NumberOfElementsPerPart;
        }
        
        public IList<IVarLineStorage> ReadXmlItems()
        {
            IVarItemAttributes myAttribSet = m_VarItemData.GetAttributeSet<IVarItemAttributes>();

            // An empty blob yields a new empty list, and the cached row list is emptied as well.
            if (myAttribSet.ItemData.Length == 0)
            {                
                m_VarLineStorages = new List<IVarLineStorage>();
                return new List<IVarLineStorage>();
            }

            using (XmlReader xmlReader = myAttribSet.ItemData.GetXmlReader())
            {
                // Each read replaces the cache with freshly parsed storages and drops any row
                // objects held before. The snapshot in m_OldVarLineStorages is left as it is.
                m_VarLineStorages = VarItemXmlProcessing.ReadXmlItems(xmlReader,
                                                                this,
                                                                m_GetTableObjectFunc,
                                                                m_GetLineComments());

                // The caller gets a copy of the list, so adding or removing entries in it does not
                // change the cache. The row objects themselves are shared.
                return new List<IVarLineStorage>(m_VarLineStorages);
            }
        }
        
        public void WriteXmlItems()
        {
            // Nothing is written unless the flag is set or some cached row reports Dirty, so an
            // unchanged item keeps its existing blob.
            if (!Dirty)
            {
                return;
            }

            IVarItemAttributes myAttribSet = m_VarItemData.GetAttributeSet<IVarItemAttributes>();

            // The rows are written into a fresh blob that then replaces the attribute value as a
            // whole, rather than editing the old blob in place.
            CoreXmlBlob newBlob = new CoreXmlBlob();

            using (XmlWriter newXmlWriter = newBlob.GetXmlWriter())
            {
                VarItemXmlProcessing.WriteXmlItems(newXmlWriter, m_VarLineStorages, null);
            }

            myAttribSet.ItemData = newBlob;

            m_IsDirty = false;
        }
        /// <summary>
        /// Gets the changed items that occurred  between before and after the change.
        /// </summary>
        /// <param name="changedObjectName">Name of the changed object, that shall be used.</param>
        /// <param name="addedItems">The added items.</param>
        /// <param name="deletedItems">The deleted items.</param>
        /// <param name="changedItems">The changed items.</param>
        public void GetChangedItems(string changedObjectName, out SortedList<int, IVarLineStorage> addedItems, out IList<IVarLineStorage> deletedItems, out IDictionary<IVarLineStorage, IList<string>> changedItems)
        {
            IVarItemAttributes myAttribSet = m_VarItemData.GetAttributeSet<IVarItemAttributes>();


            using (XmlReader xmlReader = myAttribSet.ItemData.GetXmlReader())
            {
                // The blob is parsed into new storages for comparison only. The cache is updated
                // afterwards by FindDifferences.
                IList<IVarLineStorage> currentLines = VarItemXmlProcessing.ReadXmlItems(xmlReader, this, m_GetTableObjectFunc, m_GetLineComments());
                // When no edit has saved a snapshot, a copy of the cache is used instead. In that
                // case m_VarLineStorages must already exist, because the List constructor throws
                // ArgumentNullException on null.
                IList<IVarLineStorage> refList = (m_OldVarLineStorages != null) ? m_OldVarLineStorages : new List<IVarLineStorage>(m_VarLineStorages);
                FindDifferences(refList, currentLines, changedObjectName,  out addedItems, out deletedItems, out changedItems);

                // Only a change of the ItemData attribute discards the snapshot. Changes reported
                // under other names keep comparing against the same pre-edit list.
                if ("ItemData".Equals(changedObjectName))
                {
                    m_OldVarLineStorages = null;
                }
            }
        }

        /// <summary>
        /// Inserts the specified var line storage object and creates a clone to manage the changes correctly.
        /// </summary>
        /// <param name="index">The index of the insertion.</param>
        /// <param name="varLineStorage">Var item line object for inserting to m_VarLineStorages List.</param>
        /// <exception cref="System.ArgumentNullException">Throws if no value is passed for the given var item.</exception>
        public void Insert(int index, IVarLineStorage varLineStorage)
        {
            if(varLineStorage == null)
            {
                throw new ArgumentNullException(nameof(varLineStorage));
            }

            if (m_VarLineStorages == null)
            {
                m_VarLineStorages = new List<IVarLineStorage>();
            }

            // Inserting a storage that is already cached does nothing and leaves the dirty flag
            // unchanged.
            if (m_VarLineStorages.Contains(varLineStorage))
            {
                return;
            }

            // The snapshot is taken only before the first edit, so later inserts and deletes are
            // all measured against the state before any of them.
            if (m_OldVarLineStorages == null)
            {
                m_OldVarLineStorages = new List<IVarLineStorage>(m_VarLineStorages);
            }

            // The index must lie between 0 and Count, otherwise List.Insert throws
            // ArgumentOutOfRangeException after the snapshot has already been taken.
            m_VarLineStorages.Insert(index, varLineStorage);
            ((VarLineStorage)varLineStorage).ApplyNotifications(this);
            m_IsDirty = true;
        }

        /// <summary>
        /// Deletes the specified var line storage object.
        /// </summary>
        /// <param name="varLineStorage">Var item line object for deleting from m_VarLineStorages.</param>
        /// <exception cref="System.ArgumentNullException">Throws if no value is passed for the given var item.</exception>
        public void Delete(IVarLineStorage varLineStorage)
        {
            if (varLineStorage == null)
            {
                throw new ArgumentNullException(nameof(varLineStorage));
            }

            // Deleting from a cache that was never loaded, or deleting a storage that is not in
            // it, is a no-op and sets no flag.
            if (m_VarLineStorages == null)
            {
                return;
            }

            if (!m_VarLineStorages.Contains(varLineStorage))
            {
                return;
            }

            if (m_OldVarLineStorages == null)
            {
                m_OldVarLineStorages = new List<IVarLineStorage>(m_VarLineStorages);
            }
            m_VarLineStorages.Remove(varLineStorage);
            m_IsDirty = true;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="VarItemXml" /> is dirty.
        /// </summary>
        /// <value><c>true</c> if dirty; otherwise, <c>false</c>.</value>
        public bool Dirty
        {
            get
            {
                // When the cache has never been loaded, the null-conditional gives null, and only
                // m_IsDirty decides the result.
                return m_IsDirty || (m_VarLineStorages?.Any(storage => storage.Dirty) == true);
            }
        }

        #region helper

        /// <summary>
        /// Rows are matched by UId. For example, with reference [A(1), B(2)] and current [A'(1),
        /// C(3)], A' is passed to A's update and A is reported as changed if any attribute names
        /// come back. C has no reference match, so the cache is searched for UId 3. An object
        /// already inserted there is reported at index 1, otherwise the parsed C is. B has no match
        /// in current, so it is reported as deleted.
        /// </summary>
        private void FindDifferences(IList<IVarLineStorage> referenceList, IList<IVarLineStorage> currentVarLineStorages, string changedObjectName, out SortedList<int, IVarLineStorage> addedItems, out IList<IVarLineStorage> deletedItems, out IDictionary<IVarLineStorage, IList<string>> changedItems)
        {
            addedItems = new SortedList<int, IVarLineStorage>();
            deletedItems = new List<IVarLineStorage>();
            changedItems = new Dictionary<IVarLineStorage, IList<string>>();

            for (int i = 0; i < currentVarLineStorages.Count; i++)
            {
                IVarLineStorage currStorage = currentVarLineStorages[i];
                IVarLineStorage refStorage = GetStorageByUId(referenceList, currStorage.UId);
                if (refStorage == null)
                {
                    // Taking an existing cached object with the same UId keeps the instance that
                    // Insert already placed in the cache, rather than replacing it with the parsed
                    // copy.
                    refStorage = GetStorageByUId(m_VarLineStorages, currStorage.UId);
                    if (refStorage == null)
                    {
                        // The key is the row's position in the current blob, so the keys are
                        // unique and ApplyAddedItems later inserts the row at that position.
                        addedItems.Add(i, currStorage);   
                    }
                    else
                    {
                        addedItems.Add(i, refStorage);
                    }
                }
                else
                {
                    IList<string> referenceNames;
                    if (CompareAndUpdateStorages(refStorage, currStorage, changedObjectName, out referenceNames))
                    {
                        // The dictionary is keyed by the known reference object. Two current rows
                        // sharing one UId would match the same reference, and Add would throw
                        // ArgumentException.
                        changedItems.Add(refStorage, referenceNames);
                    }
                }
            }

            for (int i = 0; i < referenceList.Count; i++)
            {
                IVarLineStorage refStorage = referenceList[i];
                IVarLineStorage currStorage = GetStorageByUId(currentVarLineStorages, refStorage.UId);
                if (currStorage == null)
                {
                    deletedItems.Add(refStorage);
                }
            }
            // Deletions are applied before additions so that the insert positions, which are
            // indices in the current blob, apply to a cache that no longer holds the removed rows.
            ApplyDeletedItems(deletedItems);
            ApplyAddedItems(addedItems);
        }

        private void ApplyDeletedItems(IEnumerable<IVarLineStorage> deletedItems)
        {

            foreach (IVarLineStorage item in deletedItems)
            {
                if (m_VarLineStorages.Contains(item))
                {
                    m_VarLineStorages.Remove(item);
                }
                ((IUpdateVarLineStorage)item).SetIsDeleted();
            }
        }

        private void ApplyAddedItems(SortedList<int, IVarLineStorage> addedItems)
        {
            // SortedList enumerates in ascending key order, so each insert lands at its final
            // position before rows with higher positions are placed.
            foreach (KeyValuePair<int, IVarLineStorage> kvp in addedItems)
            {
                if (!m_VarLineStorages.Contains(kvp.Value))
                {
                    m_VarLineStorages.Insert(kvp.Key, kvp.Value);
                }
            }
        }

        private bool CompareAndUpdateStorages(IVarLineStorage knownStorage, IVarLineStorage currStorage, string changedObjectName, out IList<string> changedAttributes)
        {
            var storageToUpdate = (IUpdateVarLineStorage)knownStorage;
            // UpdateStorage on the known row receives the freshly parsed row and the changed
            // object name. A non-empty list of returned names marks the row as changed.
            changedAttributes = storageToUpdate.UpdateStorage(currStorage, changedObjectName);
            return changedAttributes.Count > 0;
        }

        private IVarItemXml GetVatItemXml(ICoreObject varItemData)
        {
            #region Sanity checks

            if (varItemData == null)
            {
                throw new ArgumentNullException(nameof(varItemData));
            }

            // The comparison is by reference, so the notification helper can only resolve the
            // exact core object this instance wraps.
            if (m_VarItemData != varItemData)
            {
                throw new ArgumentException("Wrong CoreObject given. Expected: " + m_VarItemData.Id + " but was: " + varItemData.Id, nameof(varItemData));
            }

            #endregion

            return this;
        }

        private IVarLineStorage GetStorageByUId(int uId)
        {
            if (m_VarLineStorages == null)
            {
                return null;
            }

            return GetStorageByUId(m_VarLineStorages, uId);
        }
            
        /// <summary>
        /// Unlike the instance overload, this one throws on a null list. Callers that pass the
        /// cache must therefore check it first.
        /// </summary>
        private static IVarLineStorage GetStorageByUId(IEnumerable<IVarLineStorage> storageList, int uId)
        {
            if (storageList == null)
            {
                throw new ArgumentNullException(nameof(storageList));
            }

            // When UIds repeat, the first match in list order wins. When there is no match, the
            // result is null.
            return storageList.FirstOrDefault(storage => storage.UId == uId);
        }

        #endregion

        private bool BelongsToForceTable(ICoreObject varItemData)
        {
            if (varItemData == null)
            {
                throw new ArgumentNullException(nameof(varItemData));
            }

            // The item's grandparent is taken as the table object. It must be of the VarTableData
            // type, and the result tells whether it is also of the VarTableForceData type.
            ICoreObject varItemAttribute = varItemData.GetParent();
            ICoreObject varTableAttribute = varItemAttribute.GetParent();
            if(!(varTableAttribute.IsTypeOf(VarTableData.FullName)))
            {
                throw new ArgumentException("The VarItemData object does not belong to a VarTableData object.", nameof(varItemData));
            }

            return varTableAttribute.IsTypeOf(VarTableForceData.FullName);
        }
    }
}
