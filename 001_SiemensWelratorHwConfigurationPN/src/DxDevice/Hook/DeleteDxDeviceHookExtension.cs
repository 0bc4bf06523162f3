/*
 * Keeps direct-data-exchange configuration consistent while hardware objects are deleted. For
 * every deleted object it first handles virtual DX sender and receiver devices, which can reset
 * the frame class on the IO controller and the flags on the parent. If the deleted item is an IO
 * controller device of one particular item type, it then does more. It gathers the partner
 * interfaces linked through direct-data-exchange objects, deletes the exchanges in which the
 * parent consumes, and removes partner device items on the transfer relations. Finally it
 * recomputes the sender and receiver flags of each gathered interface. Attach loads the basics
 * facade that this recomputation needs.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using PnIoFrameClass = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoFrameClass;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Hook
{
    /// <summary>
    /// 删除DX设备时保持数据一致性，例如将盒子IO对应的SubModule中DX相关连接全部删除。
    /// </summary>
    public class DeleteDxDeviceHookExtension : DlcBase, IHookExtensionProvider, IDeletingHook
    {
        /// <summary>
        /// Set only when Attach succeeds. It is used when an interface has no referencing device
        /// items left, so that path depends on a successful Attach.
        /// </summary>
        private IHwcnBasicsFacade m_HwcnBasicsFacade;
        /// <summary>
        /// Compared with DeviceItemType.AttributeValue to pick out the one IO controller device
        /// type this hook cleans up after.
        /// </summary>
        private const long IOControllerCCDXDeviceItemType = 1114112L;

        /// <summary>
        /// A clone shares no state with this instance: it is a new instance attached to the given
        /// context, and it loads its own facade.
        /// </summary>
        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            DeleteDxDeviceHookExtension clonedObject = new DeleteDxDeviceHookExtension();
            clonedObject.Attach(workingContext);
            return clonedObject;
        }

        public override bool Attach(Automation.Basics.IWorkingContext workingContext)
        {
            bool result = base.Attach(workingContext);
            if (result)
            {
                // Resolved by type name through the working context's DLC manager. The direct cast
                // throws if a different type is loaded.
                m_HwcnBasicsFacade = (IHwcnBasicsFacade)WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade");
            }

            return result;
        }

        #region IHookExtensionProvider Members

        /// <summary>
        /// Returns this instance for any hook type it implements, such as IDeletingHook, and null
        /// for any other type.
        /// </summary>
        object IHookExtensionProvider.GetHookExtension(System.Type hookType)
        {
            if (hookType.IsInstanceOfType(this))
            {
                return this;
            }

            return null;
        }

        #endregion

        #region IHook Members

        void IDeletingHook.OnDeleting(ICoreObject deletedObject, IDeleteContext deleteContext)
        {
            // Virtual DX devices are handled for every deleted object, before and independently of
            // the IO controller check below.
            HandleVirtualDxDevice(deletedObject);
            DeviceItemType deviceItemType = DeviceItemType.Get(deletedObject);
            // The rest runs only when the deleted item is an IO controller device whose type value
            // equals IOControllerCCDXDeviceItemType.
            if (deviceItemType != null
                && deviceItemType.IOControllerDevice
                && deviceItemType.AttributeValue == IOControllerCCDXDeviceItemType)
            {
                // Collects the partner interfaces whose flags are recomputed at the end. Only the
                // consumer-side loop skips interfaces already in the list.
                List<ICoreObject> interfaces = new List<ICoreObject>();

                ICoreObject parent = deletedObject.GetParent();
                bool isSender = false;
                bool isReceiver = false;
                // Both flags start as false. Cleanup continues only if the parent is an interface
                // submodule and at least one flag is true.
                CoreAttributeAccess.GetAttribute<bool>(parent,
                                                        HwConfiguration.Model.IPersistentExpandoData.C_IsSender,
                                                        typeof(HwConfiguration.Model.IPersistentExpandoData).FullName,
                                                        out isSender,
                                                        false, false);
                CoreAttributeAccess.GetAttribute<bool>(parent,
                                                        HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver,
                                                        typeof(HwConfiguration.Model.IPersistentExpandoData).FullName,
                                                        out isReceiver,
                                                        false, false);

                if (parent != null && DeviceItemType.Get(parent).InterfaceSubmodule && (isSender || isReceiver))
                {
                    // For exchanges in which the parent publishes, the partner is the object at
                    // each exchange's Consumer end. These partners are only recorded here, not
                    // deleted.
                    using (ICoreObjectCollection objs = parent.GetLinkedObjects(HwConfiguration.Model.ConfigDeviceItemData.Publisher2DirectDataExchange,
                                                                                    GetLinkedObjectsFlags.GetReferencingObjects))
                    {
                        if (objs != null && objs.Count > 0)
                        {
                            foreach (var directDataExchange in objs)
                            {
                                ICoreObject dxObject = ((ICoreObject)directDataExchange).GetLinkedObject(HwConfiguration.IOData.Model.DirectDataExchangeBaseData.Consumer, GetLinkedObjectsFlags.GetTargetObject);
                                if (dxObject != null)
                                {
                                    interfaces.Add(dxObject);
                                }
                            }
                        }
                    }

                    // For exchanges in which the parent consumes, the exchange objects themselves
                    // are deleted, and each exchange's parent is recorded as a partner interface.
                    using (ICoreObjectCollection objs = parent.GetLinkedObjects(HwConfiguration.Model.ConfigDeviceItemData.Consumer2DirectDataExchange,
                                                                                GetLinkedObjectsFlags.GetReferencingObjects))
                    {
                        if (objs != null && objs.Count > 0)
                        {
                            int objsCount = objs.Count;
                            // The exchange objects are copied into a list and deleted in a second
                            // pass, so the linked collection is not being enumerated while objects
                            // are removed from the model.
                            List<ICoreObject> objsToDelete = new List<ICoreObject>(objsCount);
                            foreach (ICoreObject directDataExchange in objs)
                            {
                                objsToDelete.Add(directDataExchange);
                                ICoreObject parentObject = directDataExchange.GetParent();
                                if (parentObject != null && !interfaces.Contains(parentObject))
                                {
                                    interfaces.Add(parentObject);
                                }
                            }

                            for (int i = 0; i < objsCount; i++)
                            {
                                // Objects already marked IsDeleting are skipped, so Delete is not
                                // called on them again.
                                if (!objsToDelete[i].IsDeleting)
                                {
                                    objsToDelete[i].Delete();
                                }
                            }
                        }
                    }

                    // This runs after the exchange deletions and before the flag recount, so
                    // SetIsSenderAndIsReceiverAttributes counts device items only after all
                    // removals are done.
                    DeletePartnerDxDeviceObject(parent);

                    SetIsSenderAndIsReceiverAttributes(interfaces);
                }
            }
        }

        /// <summary>
        /// Walks from the interface down to its device items, then through two levels of objects
        /// that reference them over HWObjectData.DeviceItems. For each object at the second level,
        /// it removes partner entries on the TransferDeviceItems and TransferredIOData relations in
        /// both directions.
        /// </summary>
        private void DeletePartnerDxDeviceObject(ICoreObject interfaceObj)
        {
            if (interfaceObj == null)
            {
                return;
            }
            using (ICoreObjectCollection objs1 = interfaceObj.GetLinkedObjects(HwConfiguration.Model.DeviceItemData.DeviceItems, GetLinkedObjectsFlags.GetTargetObject))
            {
                foreach (ICoreObject deviceItem in objs1)
                {
                    bool pnIsLocalVirtualIDevice = false;
                    // The descent happens only for device items whose PnIsLocalVirtualIDevice read
                    // returns an access code other than OK.
                    if (CoreAttributeAccess.GetAttribute<bool>(deviceItem, "PnIsLocalVirtualIDevice",
                                                              typeof(HwConfiguration.Model.IPersistentExpandoData).FullName,
                                                              out pnIsLocalVirtualIDevice, false, false) != HwConfiguration.Basics.Basics.CoreAttributeAccess.AccessCode.OK)
                    {
                        using (ICoreObjectCollection objs2 = deviceItem.GetLinkedObjects(Automation.DomainModel.HWObjectData.DeviceItems, GetLinkedObjectsFlags.GetReferencingObjects))
                        {
                            foreach (var referencingItem in objs2)
                            {
                                using (ICoreObjectCollection objs3 = ((ICoreObject)referencingItem).GetLinkedObjects(Automation.DomainModel.HWObjectData.DeviceItems, GetLinkedObjectsFlags.GetReferencingObjects))
                                {
                                    if (objs3 != null && objs3.Count > 0)
                                    {
                                        foreach (ICoreObject secondLevelReferencingItem in objs3)
                                        {
                                            // Called twice with the relation pair swapped, so that
                                            // referencing objects on either transfer relation are
                                            // handled.
                                            DeletePartnerDxDeviceObject(secondLevelReferencingItem, HwConfiguration.Model.ConfigDeviceItemData.TransferDeviceItems,
                                                                            HwConfiguration.Model.ConfigDeviceItemData.TransferredIOData);
                                            DeletePartnerDxDeviceObject(secondLevelReferencingItem, HwConfiguration.Model.ConfigDeviceItemData.TransferredIOData,
                                                                            HwConfiguration.Model.ConfigDeviceItemData.TransferDeviceItems);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the parents of objects that reference deviceItemObj over relationID, then
        /// deletes grandparents left without device items. A referencing object's parent is removed
        /// only if fewer than two objects reference it over partnerRelationID. For example, with
        /// one partner reference, or none (null or 0), the parent is deleted; with two or more, it
        /// stays.
        /// </summary>
        private void DeletePartnerDxDeviceObject(ICoreObject deviceItemObj,
                                                 Automation.ObjectFrame.Meta.RelationId relationID,
                                                 Automation.ObjectFrame.Meta.RelationId partnerRelationID)
        {
            using (ICoreObjectCollection objs = deviceItemObj.GetLinkedObjects(relationID, GetLinkedObjectsFlags.GetReferencingObjects))
            {
                if (objs != null && objs.Count > 0)
                {
                    int objsCount = objs.Count;
                    // This snapshot is taken before any deletion, so the later passes work on the
                    // objects found at the start and not on a collection that changes as items are
                    // removed.
                    List<ICoreObject> objsToDelete = new List<ICoreObject>(objsCount);
                    List<ICoreObject> objParents = new List<ICoreObject>(objsCount);
                    foreach (ICoreObject referencingObject in objs)
                    {
                        objsToDelete.Add(referencingObject);
                        objParents.Add(referencingObject.GetParent().GetParent());
                    }

                    for (int i = 0; i < objsCount; i++)
                    {
                        using (ICoreObjectCollection objs1 = objsToDelete[i].GetLinkedObjects(partnerRelationID, GetLinkedObjectsFlags.GetReferencingObjects))
                        {
                            if (objs1 == null || objs1.Count < 2)
                            {
                                if (!objsToDelete[i].GetParent().IsDeleting)
                                {
                                    objsToDelete[i].GetParent().Delete();
                                }
                            }
                        }
                    }

                    // Each recorded grandparent is deleted only when nothing references it over
                    // ConfigDeviceItemData.DeviceItems any more and it is not already being
                    // deleted.
                    if (objParents != null && objParents.Count > 0)
                    {
                        foreach (var objParent in objParents)
                        {
                            using (ICoreObjectCollection objs2 = objParent.GetLinkedObjects(HwConfiguration.Model.ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.GetReferencingObjects))
                            {
                                if (objs2 == null || objs2.Count == 0)
                                {
                                    if (!objParent.IsDeleting)
                                    {
                                        objParent.Delete();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes C_IsSender and C_IsReceiver for each collected interface from the device
        /// items that reference it. With none left, both flags become false and
        /// PnDxUtility.UnloadDxAcfs is called on the interface's config object through the facade.
        /// Otherwise each flag is true exactly when some item's Subtype contains "Sender" or
        /// "Receiver" respectively.
        /// </summary>
        private void SetIsSenderAndIsReceiverAttributes(List<ICoreObject> interfaces)
        {
            if (interfaces == null)
            {
                return;
            }

            for (int i = 0; i < interfaces.Count; i++)
            {
                using (ICoreObjectCollection objs = interfaces[i].GetLinkedObjects(HwConfiguration.Model.DeviceItemData.DeviceItems, GetLinkedObjectsFlags.GetReferencingObjects))
                {
                    if (objs == null)
                    {
                        CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsSender, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
                        CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
                        global::Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.PnDxUtility.UnloadDxAcfs(m_HwcnBasicsFacade.GetConfigObject(interfaces[i]));
                    }
                    else if (objs != null && objs.Count < 1)
                    {
                        CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsSender, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
                        CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
                        global::Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.PnDxUtility.UnloadDxAcfs(m_HwcnBasicsFacade.GetConfigObject(interfaces[i]));
                    }
                    else
                    {
                        List<string> modes = new List<string>(objs.Count);
                        if (objs != null && objs.Count > 0)
                        {
                            foreach (ICoreObject deviceItem in objs)
                            {
                                // Each device item's Subtype core attribute decides its mode. A
                                // single item can count as both sender and receiver if its subtype
                                // contains both words.
                                string subtype_sender = string.Empty;
                                string subtype_receiver = string.Empty;
                                CoreAttributeAccess.GetAttribute<string>(deviceItem, "Subtype", typeof(ICoreAttributes).FullName, out subtype_sender, string.Empty, false);
                                CoreAttributeAccess.GetAttribute<string>(deviceItem, "Subtype", typeof(ICoreAttributes).FullName, out subtype_receiver, string.Empty, false);

                                // string.Contains is ordinal and case-sensitive, so a lower-case
                                // "sender" does not match.
                                bool isSender = (subtype_sender.Contains("Sender")) ? true : false;
                                bool isReceiver = (subtype_receiver.Contains("Receiver")) ? true : false;

                                if (isSender)
                                {
                                    modes.Add("Sender");
                                }
                                if (isReceiver)
                                {
                                    modes.Add("Receiver");
                                }
                            }
                        }

                        // modes may hold duplicates, but only presence matters: one sending item
                        // is enough to make the flag true.
                        if (modes.Contains("Sender"))
                        {
                            CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsSender, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, true);
                        }
                        else
                        {
                            CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsSender, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
                        }

                        if (modes.Contains("Receiver"))
                        {
                            CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, true);
                        }
                        else
                        {
                            CoreAttributeAccess.SetAttribute(interfaces[i], HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除虚拟Dx设备时判定是否需要取消Sender/Receiver属性
        /// </summary>
        private void HandleVirtualDxDevice(ICoreObject deletedObject)
        {
            if (deletedObject == null)
            {
                return;
            }

            // Only virtual DX sender or receiver devices that have a non-null parent go past these
            // early returns.
            if (!Basics.PnDxUtility.IsVirtualDxDeviceSender(deletedObject) && !Basics.PnDxUtility.IsVirtualDxDeviceReceiver(deletedObject))
            {
                return;
            }

            //! 获取转换器
            ICoreObject parent = deletedObject.GetParent();
            if (parent == null)
            {
                return;
            }

            // Acts only when the parent has exactly one virtual device. With zero, or with two or
            // more, nothing is changed.
            List<ICoreObject> allVirtualDevices = Basics.PnDxUtility.GetAllVirtualDevices(parent, false);
            if (allVirtualDevices == null || allVirtualDevices.Count != 1)
            {
                return;
            }

            ICoreObject ioController = HwConfiguration.Basics.Utilities.NavigationUtilities.GetIOController(parent);
            // The frame class on the IO controller is reset to Class1Frame only if that single
            // virtual device is the one being deleted, meaning the parent is losing its last
            // virtual device.
            if (allVirtualDevices[0] == deletedObject && ioController != null)
            {
                CoreAttributeAccess.SetAttribute(ioController,
                    "PnIoFrameClass",
                    typeof(HwConfiguration.Model.IPersistentExpandoData).FullName,
                    (long)PnIoFrameClass.Class1Frame);
            }

            // The flags are cleared whenever exactly one virtual device exists, even if it is not
            // the deleted one. They are left alone when the parent itself is being deleted.
            if (!parent.IsDeleting)
            {
                CoreAttributeAccess.SetAttribute(parent, HwConfiguration.Model.IPersistentExpandoData.C_IsSender, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
                CoreAttributeAccess.SetAttribute(parent, HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver, typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, false);
            }
        }
        #endregion
    }
}
