/*
 * Implements IAddressReservation with methods that do nothing, so code can add and commit address
 * reservations with no effect at all.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    using Siemens.Automation.DomainServices;

    internal sealed class NullAddressReservation : IAddressReservation
    {
        public void Add(AddressType addressType, IBLDataType dataType)
        {
        }

        public void Commit()
        {
        }
    }
}
