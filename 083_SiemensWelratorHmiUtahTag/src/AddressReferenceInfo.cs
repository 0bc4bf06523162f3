/*
 * Exposes, as an array of object handles, the tags referenced by the multiplex elements of the
 * address that a handle-valued property of an HMI object points to. Reading resolves the
 * property's handle to an address in the object's context and maps each entry of its multiplex
 * list to that entry's tag handle. Writing does nothing, and the reference always reports itself
 * as writable.
 */
using System.Collections;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class AddressReferenceInfo : HandleArrayReferenceInfo
    {
        #region interface IReferenceInfo

        public AddressReferenceInfo(PropertyDescriptor property) :
            base(property, null)
        {
        }

        #endregion

        #region Implementation

        // ProSave specific
        protected override bool InternalGetIsReadOnly()
        {
            return false;
        }

        protected override HmiObjectHandle[] InternalGetValues(IHmiObject o)
        {
            // The property value is cast directly, so a value that is not an HmiObjectHandle
            // throws InvalidCastException.
            HmiObjectHandle plcHandle = (HmiObjectHandle) attributes.Property.GetValue(o);
            Communication.IHmiAddressBase plcAddress = null;
            // An empty handle skips resolution, so plcAddress stays null and an empty array is
            // returned.
            if (HmiObjectHandle.Empty != plcHandle)
            {
                plcAddress = (Communication.IHmiAddressBase)plcHandle.GetHmiBaseObject(o.Context);
            }

            if (null != plcAddress)
            {
                IList plcAddresses = plcAddress.MultiplexList;
                if (null != plcAddresses)
                {
                    int count = plcAddresses.Count;
                    HmiObjectHandle[] retHandles = new HmiObjectHandle[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Entries that are not multiplex elements keep their slot as an empty
                        // handle, so the result length always equals the list count; for example,
                        // a three-entry list whose middle entry is foreign yields [tagA, Empty,
                        // tagC].
                        Communication.VelvoTroAddressMultiplexElement address = plcAddresses[i] as Communication.VelvoTroAddressMultiplexElement;
                        retHandles[i] = (null != address) ? address.Tag : HmiObjectHandle.Empty;
                    }
                    return retHandles;
                }
            }

            // With no address or no multiplex list the result is a zero-length array, never null.
            return new HmiObjectHandle[0];
        }

        protected override void InternalSetValues(IHmiObject o, HmiObjectHandle[] handles,
                                                            BackRefHandling backRefHandling)
        {
            // The assigned handles are discarded and nothing is written back.
            return;
        }

        #endregion
    }
}
