/*
 * Describes where a transfer area sits: the IO system, controller interface, owner device and
 * owner interface ids, a model type, and a slot and subslot number. Equality and hashing use all
 * seven fields, so two values match only when every id, both numbers and the model type agree.
 * AddSlotData fills the two numbers from a transfer area object based on modelType, so modelType
 * must be set before it is called. The value -1 marks a number that could not be found.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal struct GeoLocationData : IEquatable<GeoLocationData>
    {
        public ObjectId AssignedIOSystemId;
        public ObjectId IOControllerInterfaceSubmoduleId;
        public ObjectId OwnerDeviceId;
        public ObjectId OwnerInterfaceSubmoduleId;
        public int Slotnumber;
        public int SubslotNumber;
        public ModelType modelType;

        public bool Equals(GeoLocationData geoLocationData)
        {
            return AssignedIOSystemId.Equals(geoLocationData.AssignedIOSystemId) && IOControllerInterfaceSubmoduleId.Equals(geoLocationData.IOControllerInterfaceSubmoduleId) && OwnerDeviceId.Equals(geoLocationData.OwnerDeviceId) && OwnerInterfaceSubmoduleId.Equals(geoLocationData.OwnerInterfaceSubmoduleId) && Slotnumber == geoLocationData.Slotnumber && SubslotNumber == geoLocationData.SubslotNumber && modelType == geoLocationData.modelType;
        }

        public override bool Equals(object obj)
        {
            // A null or any non-GeoLocationData object returns false here, so the cast below
            // cannot fail.
            if (!(obj is GeoLocationData))
            {
                return false;
            }
            return Equals((GeoLocationData)obj);
        }

        public override int GetHashCode()
        {
            // Equal values give equal hashes because every field compared in Equals is combined
            // here with XOR.
            return AssignedIOSystemId.GetHashCode() ^ IOControllerInterfaceSubmoduleId.GetHashCode() ^ OwnerDeviceId.GetHashCode() ^ OwnerInterfaceSubmoduleId.GetHashCode() ^ Slotnumber.GetHashCode() ^ SubslotNumber.GetHashCode() ^ modelType.GetHashCode();
        }

        public void AddSlotData(ICoreObject transferArea)
        {
            // The three Config kinds read both numbers from mapping attributes: the slot from the
            // transfer area's parent and the subslot from the transfer area itself.
            switch (modelType)
            {
                case ModelType.ConfigDevice:
                case ModelType.ConfigModule:
                case ModelType.ConfigSubmodule:
                    Slotnumber = GetPnAddressMappingNumber(transferArea.GetParent());
                    SubslotNumber = GetPnAddressMappingNumber(transferArea);
                    break;
                case ModelType.ConfigDeviceItem:
                    {
                        // A transfer area with no linked container gets -1 for both numbers.
                        ICoreObject item = transferArea.GetLinkedObject(ConfigDeviceItemData.Container);
                        if (item == null)
                        {
                            Slotnumber = -1;
                            SubslotNumber = -1;
                        }
                        else
                        {
                            Slotnumber = AttributeUtilities.GetPositionNumber(item);
                            // The transfer area's own position number is mapped through the
                            // container item. An empty or null result gives subslot -1, and
                            // non-numeric text makes Convert.ToInt32 throw.
                            string mappedPositionNumber = GeneralUtilities.GetMappedPositionNumber(item, AttributeUtilities.GetPositionNumber(transferArea));
                            SubslotNumber = (string.IsNullOrEmpty(mappedPositionNumber) ? (-1) : Convert.ToInt32(mappedPositionNumber));
                        }
                        break;
                    }
                // Any other model type gets -1 for both numbers.
                default:
                    Slotnumber = -1;
                    SubslotNumber = -1;
                    break;
            }
        }

        private int GetPnAddressMappingNumber(ICoreObject target)
        {
            int value;
            // Any access code other than Success returns -1, so a missing attribute and a failed
            // read look the same to callers. A stored value of 3 is returned as 3.
            if (CoreAttributeAccess.GetAttribute<int>(target, "PnAddressMappingNumber", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out value, -1, false) != CoreAttributeAccess.AccessCode.Success)
            {
                return -1;
            }
            return value;
        }
    }
}
