/*
 * Declares two calls that bracket an address change, one before it and one after it.
 */
namespace Siemens.Welrator.Lang.VatService.Businesslogic
{
    internal interface IHandleValueOnAddressChange
    {
        void UnCheckValuesBeforeChange(bool applyUserIntention);

        void CheckValuesAfterChange();
    }
}
