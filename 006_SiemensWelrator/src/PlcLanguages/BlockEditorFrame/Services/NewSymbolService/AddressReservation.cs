/*
 * Declares five address kinds numbered 0 to 4, and a reservation contract with an Add that takes a
 * kind and an IBLDataType and a Commit without parameters. AddressType is also the parameter type
 * of IAddressServiceFacade.GetNextUnusedAddresses.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public enum AddressType
    {
        InputAddress, OutputAddress, MemoryAddress, TimerAddress, CounterAddress
    }

    public interface IAddressReservation
    {
        void Add(AddressType addressType, IBLDataType dataType);
        void Commit();
    }
}
