/*
 * Resolves the device items on the sender side and on each receiver side of one direct data
 * exchange connection, starting from its module object, for use by the delete strategies. The
 * sender path runs from the module's Publisher link to an interface submodule, then to the child
 * whose config type is the virtual sender device, then to that child's item holding a diagnostic
 * transfer area. Receivers are found through the sender diagnostic area's TransferDeviceItems
 * links whose target matches the Consumer interface submodule's target, followed by Parent links
 * upward. Everything is resolved once, lazily, on first access to Sender or Receivers, and a
 * missing essential object throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.IOData.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Container
{
    internal class PnDxConnectionContainer : IPnDxConnectionContainer
    {
        /// <summary>
        /// Init fills both fields together, and null means not yet resolved. If Init throws, both
        /// stay null, so the next access to Sender or Receivers runs the whole walk again.
        /// </summary>
        private PnDxDeviceItems m_Sender;
        private List<IPnDxDeviceItems> m_Receivers;
        
        public PnDxConnectionContainer(ICoreObject pnDxModule)
        {
            PnDxModule = pnDxModule ?? throw new ArgumentNullException(nameof(pnDxModule));
            // Only objects whose type derives from DirectDataExchangeBaseData are accepted,
            // because Init reads their Publisher and Consumer links.
            if (!pnDxModule.IsTypeOf(IOData.Model.DirectDataExchangeBaseData.FullName))
            {
                throw new ArgumentException($@"The PnDxModule {pnDxModule} must have an object type that’s derived from {IOData.Model.DirectDataExchangeBaseData.FullName}, but has not.", "pnDxModule");
            }
        }

        public ICoreObject PnDxModule { get; }

        public IPnDxDeviceItems Sender
        {
            get
            {
                if (m_Sender == null)
                {
                    Init();
                }

                return m_Sender;
            }
        }

        public IEnumerable<IPnDxDeviceItems> Receivers
        {
            get
            {
                if (m_Receivers == null)
                {
                    Init();
                }

                return m_Receivers;
            }
        }


        /// <summary>
        /// Builds the sender and all receivers in one pass. The sender's ordinary transfer areas
        /// are not read below the sender itself; they are collected from each receiver's transfer
        /// areas through their TransferredIOData links.
        /// </summary>
        private void Init()
        {
            var receivers = new List<IPnDxDeviceItems>();
            ICoreObject senderDxDeviceAccessPoint = GetSenderDeviceAccessPoint();
            CheckEssentialDeviceItemNullReference(senderDxDeviceAccessPoint, nameof(senderDxDeviceAccessPoint));

            ICoreObject senderDxVirtualModule = GetSenderVirtualModule(senderDxDeviceAccessPoint);
            CheckEssentialDeviceItemNullReference(senderDxVirtualModule, nameof(senderDxVirtualModule));

            ICoreObject senderDiagnosticTransferArea = GetSenderDiagnosticTransferArea(senderDxVirtualModule);
            CheckEssentialDeviceItemNullReference(senderDiagnosticTransferArea, nameof(senderDiagnosticTransferArea));

            // This is a lazy sequence, so the Target comparisons run while the loop below
            // enumerates it.
            var receiverDiagnosticTransferAreas = GetReceiverDiagnosticTransferAreas(senderDiagnosticTransferArea);
            
            var allSenderTransferArea = new List<ICoreObject>();

            foreach (var receiverDiagnosticTransferArea in receiverDiagnosticTransferAreas)
            {
                CheckEssentialDeviceItemNullReference(receiverDiagnosticTransferArea, nameof(receiverDiagnosticTransferArea));

                ICoreObject receiverDxVirtualModule = receiverDiagnosticTransferArea.GetLinkedObject(DeviceItemData.Parent);
                CheckEssentialDeviceItemNullReference(receiverDxVirtualModule, nameof(receiverDxVirtualModule));

                // Climbs two Parent links in total, from diagnostic transfer area to virtual
                // module to device access point. GetReceiverTransferAreas checks the access point
                // for null.
                ICoreObject receiverDxDeviceAccessPoint = receiverDxVirtualModule.GetLinkedObject(DeviceItemData.Parent);
                List<ICoreObject> transferAreas = GetReceiverTransferAreas(receiverDxDeviceAccessPoint);

                transferAreas.Remove(transferAreas.FirstOrDefault(ta => IsDiagnosticTransferArea(ta)));
                // Sender areas accumulate across receivers without removing duplicates. For
                // example, two receivers with two areas each, every area linked to one IO data
                // item, leave the sender list with four entries.
                allSenderTransferArea.AddRange(CollectSenderTransferAreas(transferAreas));

                receivers.Add(new PnDxDeviceItems(receiverDxDeviceAccessPoint, receiverDxVirtualModule, receiverDiagnosticTransferArea, transferAreas));
            }

            m_Sender = new PnDxDeviceItems(senderDxDeviceAccessPoint, senderDxVirtualModule, senderDiagnosticTransferArea, allSenderTransferArea );
            m_Receivers = receivers;
        }

        /// <summary>
        /// Returns the first direct child of the module that is a diagnostic transfer area, or null
        /// when there is none. The children are copied into an array before the using block
        /// disposes the collection.
        /// </summary>
        private ICoreObject GetSenderDiagnosticTransferArea(ICoreObject senderDxVirtualModule)
        {
            using(ICoreObjectCollection deviceItems = senderDxVirtualModule.GetLinkedObjects(DeviceItemData.DeviceItems, GetLinkedObjectsFlags.None))
            {
                return deviceItems.ToArray().FirstOrDefault(ta => IsDiagnosticTransferArea(ta));
            }
        }

        private ICoreObject GetSenderVirtualModule(ICoreObject senderDxDeviceAccessPoint)
        {
            using (ICoreObjectCollection deviceItems = senderDxDeviceAccessPoint.GetLinkedObjects(DeviceItemData.DeviceItems, GetLinkedObjectsFlags.None))
            {
                // The sender virtual module is the first child of the access point that has a
                // diagnostic transfer area among its own children, or null if no child has one.
                return deviceItems.ToArray().FirstOrDefault(virtualSubmodule => (GetSenderDiagnosticTransferArea(virtualSubmodule) != null));
            }
        }

        /// <summary>
        /// Looks up the attribute set registered on the object's type under the full name of
        /// IPersistentExpandoData. It returns null when the type has no such set or when reading
        /// throws NotSupportedException; other exceptions propagate.
        /// </summary>
        private IGenericAttributeSet GetPersistentExpandoDataAttributeSet(ICoreObject virtualSubmodule)
        {
            IGenericAttributeSet persistentExpandoDataAttributeSet = null;
            try
            {
                var persistentExpandoData = virtualSubmodule.GetObjectType().AttributeSets[typeof(IPersistentExpandoData).FullName];
                if (persistentExpandoData != null)
                {
                    persistentExpandoDataAttributeSet = virtualSubmodule.GetAttributeSet(persistentExpandoData, GenericInterfaceMode.AutoCreate, GenericAccessMode.None, false) as IGenericAttributeSet;
                }
            }
            catch (NotSupportedException)
            {
                persistentExpandoDataAttributeSet = null;
            }

            return persistentExpandoDataAttributeSet;
        }

        private ICoreObject GetSenderDeviceAccessPoint()
        {
            var publisherInterfacesubmodule = PnDxModule.GetLinkedObject(DirectDataExchangeBaseData.Publisher, GetLinkedObjectsFlags.None);
            CheckEssentialDeviceItemNullReference(publisherInterfacesubmodule, nameof(publisherInterfacesubmodule));

            using (ICoreObjectCollection deviceItems = publisherInterfacesubmodule.GetLinkedObjects(DeviceItemData.DeviceItems, GetLinkedObjectsFlags.None))
            {
                // The first child whose config object type name equals VirtualDeviceSenderName is
                // taken as the sender device access point.
                return deviceItems.ToArray().FirstOrDefault(di => (di.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData).ConfigObjectTypeName == Basics.PnDxCommonStrings.VirtualDeviceSenderName);
            }
        }

        private List<ICoreObject> GetReceiverTransferAreas(ICoreObject receiverDxDeviceAccessPoint)
        {
            CheckEssentialDeviceItemNullReference(receiverDxDeviceAccessPoint, nameof(receiverDxDeviceAccessPoint));
            var receiverTransferAreas = new List<ICoreObject>();
            using (ICoreObjectCollection receiverDeviceItems = receiverDxDeviceAccessPoint.GetLinkedObjects(DeviceItemData.DeviceItems, GetLinkedObjectsFlags.None))
            {
                foreach (var item in receiverDeviceItems)
                {
                    // Walks two levels below the access point: each child item, then each of that
                    // item's children. Only the second level is collected, with diagnostic areas
                    // left out, so ordinary areas of every module under the access point are
                    // included.
                    using (ICoreObjectCollection receiverTAsCollectionOVM = ((ICoreObject)item).GetLinkedObjects(DeviceItemData.DeviceItems, GetLinkedObjectsFlags.None))
                    {
                        foreach (ICoreObject receiverTA in receiverTAsCollectionOVM)
                        {
                            if (!IsDiagnosticTransferArea(receiverTA))
                            {
                                receiverTransferAreas.Add(receiverTA);
                            }
                        }
                    }
                }
            }

            return receiverTransferAreas;
        }

        /// <summary>
        /// Gathers the objects on each receiver area's TransferredIOData link. An empty list yields
        /// an empty result, and a null list throws InvalidOperationException.
        /// </summary>
        private List<ICoreObject> CollectSenderTransferAreas(IList<ICoreObject> receiverTransferAreas)
        {
            CheckEssentialDeviceItemNullReference(receiverTransferAreas, nameof(receiverTransferAreas));
            var senderTransferAreas = new List<ICoreObject>();

            foreach (var ta in receiverTransferAreas)
            {
                using(ICoreObjectCollection ioDatas = ta.GetLinkedObjects(DeviceItemData.TransferredIOData, GetLinkedObjectsFlags.None))
                {
                    foreach(ICoreObject ioData in ioDatas)
                    {
                        senderTransferAreas.Add(ioData);
                    }
                }
            }

            return senderTransferAreas;
        }

        /// <summary>
        /// Receiver diagnostic areas are those TransferDeviceItems of the sender diagnostic area
        /// whose Target equals the consumer interface submodule's Target.
        /// </summary>
        private IEnumerable<ICoreObject> GetReceiverDiagnosticTransferAreas(ICoreObject senderDiagnosticTransferArea)
        {
            CheckEssentialDeviceItemNullReference(senderDiagnosticTransferArea, nameof(senderDiagnosticTransferArea));
            var consumerInterfacesubmodule = PnDxModule.GetLinkedObject(DirectDataExchangeBaseData.Consumer, GetLinkedObjectsFlags.None);
            CheckEssentialDeviceItemNullReference(consumerInterfacesubmodule, nameof(consumerInterfacesubmodule));

            using(ICoreObjectCollection related2TargetCollection = senderDiagnosticTransferArea.GetLinkedObjects(DeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.None))
            {
                // For a non-programmable target, an item also matches when the Target of its own
                // Target equals the consumer's Target, which accepts one extra level of links.
                if (consumerInterfacesubmodule.IsTypeOf(typeof(NonProgrammableTargetData)))
                {
                    return related2TargetCollection.ToArray().Where(t => (t.GetLinkedObject(DeviceItemData.Target)).Equals(consumerInterfacesubmodule.GetLinkedObject(DeviceItemData.Target)) || 
                        (t.GetLinkedObject(DeviceItemData.Target).GetLinkedObject(DeviceItemData.Target)).Equals(consumerInterfacesubmodule.GetLinkedObject(DeviceItemData.Target)));
                }
                // ToArray copies the items before disposal, but Where is deferred, so the Target
                // lookups run only when Init enumerates the result.
                return related2TargetCollection.ToArray().Where(ta => (ta.GetLinkedObject(DeviceItemData.Target)).Equals(consumerInterfacesubmodule.GetLinkedObject(DeviceItemData.Target)));
            }
        }
        
        /// <summary>
        /// Returns true only when the object's IoTypeStorage expando attribute holds
        /// IoType.OutputInputDiagnostic. A null object, or one whose type has no expando attribute
        /// set, gives false.
        /// </summary>
        private bool IsDiagnosticTransferArea(ICoreObject virtualSubmodule)
        {
            bool isDiagnosticTransferArea = false;
            if (virtualSubmodule != null)
            {
                IGenericAttributeSet persistentExpandoDataAttributeSet = GetPersistentExpandoDataAttributeSet(virtualSubmodule);
                if (persistentExpandoDataAttributeSet != null)
                {
                    object ioTypeStorage = persistentExpandoDataAttributeSet.GetAttribute("IoTypeStorage");
                    // The value is disposed after the comparison if it implements IDisposable. A
                    // using statement on a null expression is allowed and does nothing.
                    using (ioTypeStorage as IDisposable)
                    {
                        isDiagnosticTransferArea = ((IoType)ioTypeStorage) == IoType.OutputInputDiagnostic;
                    }
                }
            }
            return isDiagnosticTransferArea;
        }

        /// <summary>
        /// Throws InvalidOperationException naming the missing object. Because every hop of the
        /// model walk goes through this check, and the single-connection strategy reads Receivers
        /// first, a broken model stops that strategy before it deletes anything.
        /// </summary>
        private void CheckEssentialDeviceItemNullReference<T>(T item, string objectName) where T : class
        {
            if(item == null)
            {
                throw new InvalidOperationException("DDX Connection Model is invalid because of missing essential object: " + objectName);
            }
        }
    }
}
