/*
 * Public facade over address handling built on IAddressDescriptor. Strings convert to descriptors
 * for a given IBLDataType and back, and descriptors map to a Section. Unused addresses can be
 * fetched, validated, reserved and released.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    public interface IAddressServiceFacade
    {
        string GetAddressString(IAddressDescriptor addressDescriptor);
        Section GetAddressSection(IAddressDescriptor addressDescriptor);
        Mnemonic CurrentMnemonic { get; }
        Boolean ValidateAddressString(String addressString, IBLDataType dataType, IErrorInfo errorInfo = null);
        IAddressDescriptor GetAddressDescriptor(String addressString, IBLDataType dataType);
        /// <summary>
        /// Returns a Queue, so callers take the addresses with Dequeue in the order the queue holds
        /// them.
        /// </summary>
        Queue<IAddressDescriptor> GetNextUnusedAddresses(AddressType addressType, ICollection<IBLDataType> dataTypes);
        /// <summary>
        /// Works on one descriptor, while ReleaseReservedAddresses works on collections; both
        /// return a Boolean.
        /// </summary>
        Boolean ReserveAddress(IAddressDescriptor addressDescriptor, IBLDataType dataType);
        Boolean ReleaseReservedAddresses(ICollection<IAddressDescriptor> addressDescriptors, ICollection<IBLDataType> dataTypes);
    }
}
