/*
 * Groups the DX receiver virtual devices fed by one sender's diagnostic submodule on one
 * interface, then spreads their modules across those receivers. The constructors find the sender
 * diagnostic submodule and the receiving interface from either a sender or a receiver virtual
 * submodule. They then collect the distinct receiver virtual devices on that interface.
 * Synchronize first pulls the modules of every extra receiver onto the first one. It then walks
 * those modules and, at each change of sender frame index, adds a receiver (while fewer than five
 * exist) and moves the later modules down to the next receiver. Finally it deletes empty receivers
 * but keeps the last live one.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CatalogData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Model.Services;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
    class PnDx1AR4CRHelper: IEquatable<PnDx1AR4CRHelper>
   {

        /// <summary>
        /// Distinct receiver objects in insertion order; stays null until InitReceivers finds a
        /// match, so every method that reads it checks for null or a count first. Index 0 is the
        /// receiver that collects modules in Synchronize and is never deleted there.
        /// </summary>
        List<ICoreObject> Receivers;
        /// <summary>
        /// Interface of the receiving side in both roles: for a sender it is taken from the first
        /// transferred device item, and for a receiver it is the receiver's own interface.
        /// InitReceivers skips receivers on any other interface.
        /// </summary>
        ICoreObject currentInterface;
        /// <summary>
        /// Diagnostic submodule of the sender; its TransferDeviceItems links are the source from
        /// which InitReceivers enumerates receivers.
        /// </summary>
        ICoreObject senderVirtualSubmoduleDiag;


        private int pnMulticastMaxOutputLength;

        /// <summary>
        /// Only stored and returned; no method in this class reads it.
        /// </summary>
        public int MulticastMaxOutputLength
        {
            get { return pnMulticastMaxOutputLength; }
            set { pnMulticastMaxOutputLength = value; }
        }

        /// <summary>
        /// Leaves every field null, so Synchronize only builds a PnDxHelper and returns, and Equals
        /// returns false.
        /// </summary>
        public PnDx1AR4CRHelper() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="virtualSubmodule">virtual submodule (DX sender or receiver)</param>
        /// <param name="pnMulticastMaxOutputLength">maximum output length of multicast data</param>
        public PnDx1AR4CRHelper(ICoreObject virtualSubmodule, int pnMulticastMaxOutputLength): this(virtualSubmodule)
        {
           // Assigned after the chained constructor has finished, so the initialization there
           // cannot see this value.
           this.pnMulticastMaxOutputLength = pnMulticastMaxOutputLength;
        }

        public PnDx1AR4CRHelper(ICoreObject virtualSubmodule)
        {
            InitSenderVirtualSubmoduleDiag(virtualSubmodule);

            // With either value null, Receivers stays null, so Synchronize does nothing and Equals
            // returns false for this helper.
            if (senderVirtualSubmoduleDiag == null || currentInterface == null)
            {
                //Missing partner in "Device Completion" mode
                return;
            }

            InitReceivers();
        }


        #region Helper Methods
        /// <summary>
        /// The address IoType picks the role. Output means this is the sender: the diagnostic
        /// submodule comes from itself, and the interface from its first visible transferred device
        /// item. Input means this is a receiver: the interface comes from itself, and the
        /// diagnostic submodule from its first TransferredIOData partner. Any other IoType, or an
        /// empty link collection, leaves the affected fields null.
        /// </summary>
        private void InitSenderVirtualSubmoduleDiag(ICoreObject virtualSubmodule)
        {
            PnDxHelper helper = new PnDxHelper();

            // DX Sender
            if (helper.GetAddressIoType(virtualSubmodule) == (int)IoType.Output)
            {
                senderVirtualSubmoduleDiag = helper.GetDiagSubmoduleFromSubmodule(virtualSubmodule);

                using (ICoreObjectCollection cObjCol = virtualSubmodule.GetLinkedObjects(ConfigDeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.OnlyVisible))
                {
                    if (cObjCol != null && cObjCol.Count > 0)
                    {
                        currentInterface = PnDxUtility.GetInterfaceFromVirtualSubmodule(cObjCol[0]);
                    }

                }
            }

            // DX Receiver
            if (helper.GetAddressIoType(virtualSubmodule) == (int)IoType.Input)
            {
                currentInterface = PnDxUtility.GetInterfaceFromVirtualSubmodule(virtualSubmodule);
                using (ICoreObjectCollection cObjCol = virtualSubmodule.GetLinkedObjects(ConfigDeviceItemData.TransferredIOData, GetLinkedObjectsFlags.OnlyVisible))
                {
                    if (cObjCol != null && cObjCol.Count > 0)
                    {
                        senderVirtualSubmoduleDiag = helper.GetDiagSubmoduleFromSubmodule(cObjCol[0]);
                    }
                }
            }

        }

        private void InitReceivers()
        {

            // Each visible transfer link of the sender's diagnostic submodule points at a
            // receiver-side virtual submodule.
            using (ICoreObjectCollection cObjCol = senderVirtualSubmoduleDiag.GetLinkedObjects(ConfigDeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.OnlyVisible))
            {
                if (cObjCol != null && cObjCol.Count > 0)
                {
                    foreach (ICoreObject cObj in cObjCol)
                    {
                        ICoreObject interfaceSubmodule = PnDxUtility.GetInterfaceFromVirtualSubmodule(cObj);

                        // Matches are made by Id, not by reference. Only submodules whose
                        // interface equals currentInterface contribute a receiver.
                        if (interfaceSubmodule != null && interfaceSubmodule.Id == currentInterface.Id)
                        {

                            if (Receivers == null)
                            {
                                Receivers = new List<ICoreObject>();
                            }

                            ICoreObject recevingDevice = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(cObj);
                            // Several linked submodules can belong to the same receiving device,
                            // so this check keeps each device only once.
                            if (!Receivers.Contains(recevingDevice))
                            {
                                Receivers.Add(recevingDevice);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the first visible device item of the module, or null when it has none.
        /// </summary>
        private ICoreObject GetSubmodule(ICoreObject module)
        {
            using (ICoreObjectCollection cObjCol = module.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.OnlyVisible))
            {
                if (cObjCol != null && cObjCol.Count > 0)
                {
                    return cObjCol[0];
                }
            }

            return null;
        }
       #endregion

        /// <summary>
        /// Synchronizes the receiver devices for the given output virtual submodule.
        /// </summary>
        /// <param name="outputVirtualSubmodule"></param>
        public void Synchronize(IConfigBase outputVirtualSubmodule)
        {
            PnDxHelper helper = new PnDxHelper();
            // Starts at -1 so that the first pre-increment at the MoveDownReceiverModules call
            // yields 0, which moves modules from Receivers[0] to Receivers[1].
            int ReceiverIndex = -1;

         
            // Merge step: for each receiver after the first, its device items from index 1 onward
            // are relinked under Receivers[0]. The item at index 0 stays with its own device.
            if (Receivers != null && Receivers.Count > 1)
            {
                for (int index = 1; index < this.Receivers.Count;index++)
                {
                    using(ICoreObjectCollection coreObjCol = this.Receivers[index].GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.OnlyVisible))
                    {
                        if ((coreObjCol != null) && (coreObjCol.Count >= 1))
                        {
                            for (int count = 1; count < coreObjCol.Count; count++ )
                            {
                                helper.ReLinkModuleParent(coreObjCol[count], this.Receivers[0]);
                            }
                        }
                    }
                  

                }

            }

            ICoreObjectCollection linkedReceiverModules = null;
            if (Receivers != null && Receivers.Count > 0)
            {           
                linkedReceiverModules = Receivers[0].GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.OnlyVisible);
            }



            if (linkedReceiverModules != null)
            {
                using (linkedReceiverModules)
                {
                    // The loop below starts at index 1, so at least two modules are needed for a
                    // first frame index to compare against.
                    if (linkedReceiverModules.Count < 2)
                    {
                        //Second Module doesn't exist;
                        return;
                    }

                    ICoreObject linkedReceiverSubmodule = GetSubmodule(linkedReceiverModules[1]);

                    ICoreObject linkedReceiverDDXSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(linkedReceiverSubmodule);
                    // Two GetParent steps go from the DDX submodule up through its module to the
                    // virtual device. That device stays fixed for every frame index lookup in the
                    // loop.
                    ICoreObject linkedReceiverVirtualDevice = linkedReceiverDDXSubmodule.GetParent().GetParent();

                    ICoreObject linkedCurrentDirectExchangeObject = linkedReceiverSubmodule.GetParent().GetParent();

                    // Frame index of module 1 is the baseline; each later module is compared with
                    // the most recent index seen.
                    int senderFrameIndex_initial = helper.GetSenderFrameIndex(linkedReceiverVirtualDevice, linkedReceiverDDXSubmodule.GetParent());

                    IConfigBase outputVirtualSubmoduleConfigBase = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(linkedReceiverDDXSubmodule);

                    for (int linkedvirtualReceiverModuleIndex = 1; linkedvirtualReceiverModuleIndex < linkedReceiverModules.Count; linkedvirtualReceiverModuleIndex++)
                    {
                        linkedReceiverDDXSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(GetSubmodule(linkedReceiverModules[linkedvirtualReceiverModuleIndex]));

                        int senderFrameIndex_current = helper.GetSenderFrameIndex(linkedReceiverVirtualDevice, linkedReceiverDDXSubmodule.GetParent());

                        // Example: modules 1 to 4 have frame indices 0, 0, 1, 2 and there are two
                        // receivers. At module 3 the index changes, so a receiver is added (count
                        // 3). Because -1 + 2 < 3, modules at or after module 3's position move
                        // from Receivers[0] to Receivers[1], and ReceiverIndex becomes 0. At
                        // module 4 the same happens again and moves modules from Receivers[1] to
                        // Receivers[2].
                        if (senderFrameIndex_initial != senderFrameIndex_current)
                        {
                            if (this.Receivers.Count < 5)
                            {
                                AddReceiverDevice(outputVirtualSubmoduleConfigBase,
                                          linkedCurrentDirectExchangeObject);
                            }
                            senderFrameIndex_initial = senderFrameIndex_current;
                            // Checked before the pre-increment so that ReceiverIndex + 1 stays a
                            // valid index inside MoveDownReceiverModules.
                            if (ReceiverIndex + 2 < this.Receivers.Count)
                            {
                                MoveDownReceiverModules(AttributeUtilities.GetPositionNumber(linkedReceiverModules[linkedvirtualReceiverModuleIndex]), ++ReceiverIndex);
                            }
                        }
                    }

                    // Runs backwards so that Remove does not shift indexes not yet visited. Index
                    // 0 is never reached, and IsLastRecevier keeps at least one live receiver.
                    for (int receiverCount = this.Receivers.Count - 1; receiverCount > 0; receiverCount--)
                    {
                        if (helper.GetVirtualDeviceCurrentLength(this.Receivers[receiverCount]) == 0 && !this.Receivers[receiverCount].IsDeleted && !IsLastRecevier())
                        {
                            this.Receivers[receiverCount].Delete();
                            this.Receivers.Remove(this.Receivers[receiverCount]);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Creates an input virtual module under the parent of the receiver device's config object.
        /// It links the sender's diagnostic virtual submodule to the new module, sets the station
        /// number, and appends the new submodule's core object to Receivers. When
        /// CreateVirtualModules returns false nothing is added, so Receivers.Count in Synchronize
        /// stays unchanged.
        /// </summary>
        private void AddReceiverDevice(IConfigBase outputVirtualSubmodule, ICoreObject receiverVirtualDeviceCore)
        {
                  
            IConfigBase receiverVirtualDevice = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(receiverVirtualDeviceCore);
            
            ICoreObject outputVirtualDeviceCore = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(outputVirtualSubmodule.CoreObject);
            IConfigBase outputVirtualDevice = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(outputVirtualDeviceCore);

            ICoreObject virtualModuleSubmoduleCore = null;
            IConfigBase virtualModuleSubmodule = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(virtualModuleSubmoduleCore);

            IConfigBase virtualModule;

            if (PnDxUtility.CreateVirtualModules(receiverVirtualDevice.LinkAccess.ParentObject, AttributeValues.IoType.Input, false, ref virtualModuleSubmodule, out virtualModule, outputVirtualSubmodule, string.Empty, true, null))
            {
                 virtualModuleSubmoduleCore = virtualModuleSubmodule.CoreObject;

                //Create Diagnostic Link
                PnDxUtility.CreateVirtualSubmoduleLink(outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetDiagnosticVirtualSubmodule(outputVirtualDevice.CoreObject)), virtualModule);

                PnDxUtility.SetPnStationNumber(outputVirtualDevice, virtualModuleSubmodule);

                this.Receivers.Add(virtualModuleSubmoduleCore);
            }
        }

        /// <summary>
        /// This returns true when the two helpers share at least one receiver. Because of that, the
        /// relation is not transitive, and it returns false if either side has no receivers.
        /// </summary>
        public bool Equals(PnDx1AR4CRHelper other)
        {
            if (this.Receivers != null && other != null && other.Receivers != null)
            {
                foreach (ICoreObject coreObj in other.Receivers)
                {
                    if (this.Receivers.Contains(coreObj))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Moves every device item of Receivers[ReceiverIndex] whose position number is at least
        /// positionNumber under Receivers[ReceiverIndex + 1]. Items with position 0 always stay.
        /// Example: with positionNumber 3 and items at positions 0 to 4, the items at 3 and 4 move.
        /// Callers must keep ReceiverIndex + 1 below Receivers.Count.
        /// </summary>
        public void MoveDownReceiverModules(int positionNumber, int ReceiverIndex)
        {
            if (Receivers != null && Receivers.Count > 1)
            {
                int CurrentReceiverPosition = ReceiverIndex;
                int NextReceiverPosition = ReceiverIndex + 1;

                PnDxHelper helper = new PnDxHelper();

                using (ICoreObjectCollection  coreObjCol = Receivers[CurrentReceiverPosition].GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.OnlyVisible))
                {
                    if (coreObjCol != null && coreObjCol.Count > 0)
                    {
                        for (int coreObjsCounter = 0; coreObjsCounter < coreObjCol.Count; coreObjsCounter++)
                        {
                            int currentPositionNumber = AttributeUtilities.GetPositionNumber(coreObjCol[coreObjsCounter]);

                            if (currentPositionNumber == 0 || currentPositionNumber < positionNumber)
                            {
                                continue;
                            }

                            helper.SetNewDeviceReceiverParent(coreObjCol[coreObjsCounter],
                                                              Receivers[NextReceiverPosition]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts receivers that are not deleted, or that are still in the middle of deleting, and
        /// returns true only when exactly one is counted. Example: of three receivers, two are
        /// deleted and not deleting, so the count is 1 and the result is true. Throws if Receivers
        /// is null.
        /// </summary>
        private bool IsLastRecevier()
        {
            int notDeletedReceiverCounter = 0;
            for (int receiverCount = 0; receiverCount < Receivers.Count; receiverCount++)
            {
                if (!Receivers[receiverCount].IsDeleted || Receivers[receiverCount].IsDeleting)
                {
                    notDeletedReceiverCounter++;
                }
            }

            return notDeletedReceiverCounter == 1;
        }
    }
}
