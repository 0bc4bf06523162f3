using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// Connector based on module in which ioSystem Dlc lives
    /// </summary>
    public class PnIOSystemConnectors : DlcBase, IPnIOSystemConnectors
    {
        #region private fields 
        /// <summary>
        /// dictionary of all connected modules 
        /// </summary>
        private readonly IDictionary<ObjectId, ICoreObjectCollection> m_Storage = new Dictionary<ObjectId, ICoreObjectCollection>();
        #endregion

        #region IPnIOSystemConnectors implementation
        ///<summary>
        /// return connectors of io system 
        ///</summary>
        public ICoreObjectCollection GetIOSystemConnectorCollection(ICoreObject owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            ICoreObjectCollection ioSystemConnectorCollection;

            // A missing entry leaves the collection null, so the lookup result is checked instead
            // of the return value.
            m_Storage.TryGetValue(owner.Id, out ioSystemConnectorCollection);

            // The collection is created lazily on first request, so only AddItem after this call
            // can store anything for the owner.
            if (ioSystemConnectorCollection == null)
            {
                ioSystemConnectorCollection = owner.Persistence.CreateCoreObjectCollection();
                m_Storage.Add(owner.Id, ioSystemConnectorCollection);
            }

            return ioSystemConnectorCollection;
        }

        /// <summary>
        /// Add the object model item of the module that provides IO system connection 
        /// </summary>
        public void AddItem(ObjectId ownerId, ICoreObject connectorItem)
        {
            // Items for an owner with no collection yet are silently dropped, as are null items.
            if (null != connectorItem && m_Storage.ContainsKey(ownerId))
            {
                ICoreObjectCollection ioSystemConnectorCollection;

                m_Storage.TryGetValue(ownerId, out ioSystemConnectorCollection);

                // Duplicates are skipped, so each connector appears at most once per owner.
                if (ioSystemConnectorCollection != null && false == ioSystemConnectorCollection.Contains(connectorItem))
                {
                    ioSystemConnectorCollection.Add(connectorItem);
                }
            }
        }

        /// <summary>
        /// Remove the object model item of the module that provided the io system connection
        /// </summary>
        public void RemoveItem(ObjectId ownerId, ICoreObject connectorItem)
        {
            ICoreObjectCollection ioSystemConnectorCollection;

            // Null items, unknown owners and items not in the collection are ignored without
            // error.
            if (null != connectorItem
                && m_Storage.ContainsKey(ownerId)
                && m_Storage.TryGetValue(ownerId, out ioSystemConnectorCollection)
                && false == (ioSystemConnectorCollection == null)
                && true == ioSystemConnectorCollection.Contains(connectorItem))
            {
                ioSystemConnectorCollection.Remove(connectorItem);

                // When the last connector goes, the owner's entry is dropped; the next
                // GetIOSystemConnectorCollection call then creates a fresh empty collection.
                if(((ICollection)ioSystemConnectorCollection).Count == 0)
                {
                    m_Storage.Remove(ownerId);
                }
            }
        }
        #endregion

        #region DlcBase overrides
        /// <summary>
        /// Clone is not implemented in this case
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // Callers receive null rather than a copy, so stored connectors never carry over to a
            // clone.
            return null;
        }
        /// <summary>
        /// called by the OM when the DLC is detached. We need to release all object references 
        /// </summary>
        public override void Detach()
        {
            // Clearing before the base detach releases every held collection and the object
            // references inside it.
            m_Storage.Clear();

            base.Detach();
        }
        #endregion
    }
}
