/*
 * Wraps the address service and the validation checker for the new-symbol workflow, passing the
 * current controller target and a fixed tag data target into each call. The address scope for a
 * controller target is read from its IControllerTarget attribute set and kept in a ValueCache
 * keyed by that target. Callers turn address strings into descriptors and back and map a
 * descriptor to a global section. They can also search free addresses from a start descriptor
 * built for each address type, and reserve or release addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    internal sealed class AddressServiceFacade : IAddressServiceFacade
    {
        /// <summary>
        /// Target type name passed with every validation, descriptor creation and descriptor lookup
        /// call.
        /// </summary>
        private const string c_AddressTarget = "EAMTZTagData";

        private readonly IControllerTargetProvider m_ControllerTargetProvider;
        private readonly IAddressService m_AddressService;
        private readonly IValidationChecker m_ValidationChecker;
        /// <summary>
        /// Address scope for each controller target, computed on demand by
        /// GetAddressScopeByControllerTarget.
        /// </summary>
        private readonly ValueCache<ICoreObject, string> m_AddressScope;

        public AddressServiceFacade(IControllerTargetProvider controllerTargetProvider, IAddressService addressService, IValidationChecker validationChecker)
        {
            m_ControllerTargetProvider = controllerTargetProvider;
            m_AddressService = addressService;
            m_ValidationChecker = validationChecker;

            m_AddressScope = new ValueCache<ICoreObject, string>(GetAddressScopeByControllerTarget, 1);
        }

        public Mnemonic CurrentMnemonic => m_AddressService.CurrentMnemonic;

        public string GetAddressString(IAddressDescriptor addressDescriptor)
        {
            // A null descriptor yields an empty string instead of a UI text.
            if (addressDescriptor != null)
            {
                return m_AddressService.GetUIRepresentation(addressDescriptor);
            }

            return string.Empty;
        }

        public Section GetAddressSection(IAddressDescriptor addressDescriptor)
        {
            // OperandRange codes 1 to 5 map to the global input, output, memory, timer and counter
            // sections, the same codes GetNextUnusedAddresses writes; any other code throws
            // ArgumentOutOfRangeException.
            switch (addressDescriptor.GetDecimalValueByCategory("OperandRange"))
            {
                case 1:
                    return Section.GlobalInput;
                case 2:
                    return Section.GlobalOutput;
                case 3:
                    return Section.GlobalMemory;
                case 4:
                    return Section.GlobalTimer;
                case 5:
                    return Section.GlobalCounter;
            }
            throw new ArgumentOutOfRangeException(nameof(addressDescriptor));
        }

        public bool ValidateAddressString(string addressString, IBLDataType dataType, IErrorInfo errorInfo = null)
        {
            // Callers that do not need the error details may omit errorInfo; a private throwaway
            // instance then receives them so the checker always has a target.
            if (errorInfo == null)
            {
                errorInfo = new InternalErrorInfo();
            }

            // The string is checked as the "LogicalAddress" attribute of the tag data target
            // within the scope of the current controller target.
            return m_ValidationChecker.IsValid(
                m_AddressScope.Get( m_ControllerTargetProvider.ControllerTarget ),
                c_AddressTarget,
                dataType,
                "LogicalAddress", addressString,
                errorInfo);
        }

        public IAddressDescriptor GetAddressDescriptor(string addressString, IBLDataType dataType)
        {
            return m_AddressService.GetAddressDescriptor(m_AddressScope.Get(m_ControllerTargetProvider.ControllerTarget), c_AddressTarget, addressString, dataType);
        }

        public Queue<IAddressDescriptor> GetNextUnusedAddresses(AddressType addressType, ICollection<IBLDataType> dataTypes)
        {
            // The start descriptor is created in the cached scope, and a null result throws
            // LanguageFrameException before any search runs.
            var start = m_AddressService.CreateAddressDescriptor(m_AddressScope.Get(m_ControllerTargetProvider.ControllerTarget), c_AddressTarget);
            if (start == null)
            {
                throw new LanguageFrameException("address descriptor could not be created");
            }

            // Each address type writes the OperandRange code that GetAddressSection reads back and
            // starts at address 0. Input, output and memory use operand type 1 and bit 0, while
            // timer and counter set operand type and bit address to -1. For example, MemoryAddress
            // writes OperandRange 3, which GetAddressSection maps to GlobalMemory.
            switch (addressType)
            {
                case AddressType.InputAddress:
                    start.SetValueByCategory("OperandRange", 1);
                    start.SetValueByCategory("OperandType", 1);
                    start.SetValueByCategory("Address", 0);
                    start.SetValueByCategory("BitAddress", 0);
                    break;

                case AddressType.OutputAddress:
                    start.SetValueByCategory("OperandRange", 2);
                    start.SetValueByCategory("OperandType", 1);
                    start.SetValueByCategory("Address", 0);
                    start.SetValueByCategory("BitAddress", 0);
                    break;

                case AddressType.MemoryAddress:
                    start.SetValueByCategory("OperandRange", 3);
                    start.SetValueByCategory("OperandType", 1);
                    start.SetValueByCategory("Address", 0);
                    start.SetValueByCategory("BitAddress", 0);
                    break;

                case AddressType.TimerAddress:
                    start.SetValueByCategory("OperandRange", 4);
                    start.SetValueByCategory("OperandType", -1);
                    start.SetValueByCategory("Address", 0);
                    start.SetValueByCategory("BitAddress", -1);
                    break;

                case AddressType.CounterAddress:
                    start.SetValueByCategory("OperandRange", 5);
                    start.SetValueByCategory("OperandType", -1);
                    start.SetValueByCategory("Address", 0);
                    start.SetValueByCategory("BitAddress", -1);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(addressType));
            }

            // The search runs on the controller target itself, not on the cached scope, and the
            // data types are passed as an array copy of the collection.
            var addressesDescriptors = m_AddressService.GetNextUnusedAddresses(m_ControllerTargetProvider.ControllerTarget, start, dataTypes.ToArray());


            // The queue keeps the order in which the service returned the descriptors, so callers
            // dequeue them in that order.
            return new Queue<IAddressDescriptor>(addressesDescriptors);
        }

        /// <summary>
        /// Reserving and releasing also address the controller target directly and report the
        /// service's boolean result unchanged.
        /// </summary>
        public bool ReserveAddress(IAddressDescriptor addressDescriptor, IBLDataType dataType)
        {
            return m_AddressService.ReserveAddress(m_ControllerTargetProvider.ControllerTarget, addressDescriptor, dataType);
        }

        public bool ReleaseReservedAddresses(ICollection<IAddressDescriptor> addressDescriptors, ICollection<IBLDataType> dataTypes)
        {
            return m_AddressService.ReleaseReservedAddresses(m_ControllerTargetProvider.ControllerTarget, addressDescriptors, dataTypes);
        }

        #region Help

        /// <summary>
        /// Error sink used only when ValidateAddressString receives no errorInfo; what it collects
        /// is never read.
        /// </summary>
        private class InternalErrorInfo : IErrorInfo
        {
            #region Auto-properties

            public ErrorState ErrorState { get; set; }
            public string ErrorDescription { get; set; }

            #endregion
        }

        /// <summary>
        /// Cache factory that reads AddressScope from the IControllerTarget attribute set of the
        /// given controller target.
        /// </summary>
        private static string GetAddressScopeByControllerTarget(ICoreObject controllerTarget)
        {
            var controllerAttributes = (IControllerTarget)controllerTarget.GetAttributeSet(typeof(IControllerTarget));
            return controllerAttributes.AddressScope;
        }
        #endregion
    }
}
