/*
 * Binds the address field of a NewSymbolObject for editing. The getter returns the stored address,
 * and the setter trims the new text and moves the address reservation to it. ValidateValue checks
 * the text with the address service and then sets IsValidAddress on the symbol object. The
 * ReadOnly rule also gates validation, so a read-only address is always reported as valid.
 * Validation resolves the data type by name and asks the address service to validate and describe
 * the address. For a tag table whose unit is not the default unit, it also rejects addresses whose
 * section is of memory, timer or counter type.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Automation.DomainServices;
using ICoreExtensionServiceFacade = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade;
using CoreExtensionFacade = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
    internal sealed class AddressPropertyAdapter : PropertyAdapterBase<string>
    {
        public const string NAME = "Address";

        public AddressPropertyAdapter(NewSymbolObject newSymbolObject)
            : base(newSymbolObject, new StringTypeConverter(newSymbolObject))
        {
        }

        protected override string Name { get { return NAME; } }

        protected override bool ReadOnly
        {
            get
            {
                // Editing is blocked when the data type is invalid, when the symbol sits in a
                // local section, or when the service is in rename mode.
                return !NewSymbolObject.IsValidDatatype
                       || NewSymbolObject.Section.IsLocal()
                       || NewSymbolObject.Service.Mode.IsRename();
            }
        }

        protected override string Value
        {
            get { return NewSymbolObject.Address; }
            set
            {
                // A null value leaves the address and its reservation untouched, and no property
                // refresh is raised.
                if (value == null)
                {
                    // do nothing!
                    return;
                }

                // The reservation for the previous address is released before the assignment and a
                // new one is taken after it, so the reservation follows the trimmed address that
                // is actually stored.
                NewSymbolObject.UnreserveAddress();

                // remove leading and trailing white spaces from new address
                NewSymbolObject.Address = value.Trim();

                NewSymbolObject.ReserveAddress();

                // Section is refreshed together with Address because it is not set here but may
                // change along with the address.
                NewSymbolObject.UpdateProperties(NAME, "Section");
            }
        }

        protected override void ValidateValue(string value, IErrorInfo errorInfo)
        {
            // When the property is read-only, validation is skipped and falls through to NoError
            // with IsValidAddress set to true.
            if (!ReadOnly)
            {
                var isAddressValid = false;

                // A null or empty value never counts as an error: isAddressValid stays false, but
                // the error check below also requires a non-empty value, so the symbol ends up
                // valid.
                if (!string.IsNullOrEmpty(value))
                {
                    var dataType = NewSymbolObject.Service.DataTypeService.GetDataType(NewSymbolObject.DataType.Name);
                    isAddressValid = NewSymbolObject.Service.AddressService.ValidateAddressString(value, dataType, errorInfo);

                    var addressDescriptor = NewSymbolObject.Service.AddressService.GetAddressDescriptor(value, dataType);

                    // If no unit service or unit is found, the unit is null and the section
                    // restriction below is skipped, as it is for the default unit.
                    var unit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitCodeElement>(NewSymbolObject.TagTable)?.Unit;
                    if (addressDescriptor != null && unit != null && !unit.IsDefaultUnit)
                    {
                        var newSection = NewSymbolObject.Service.AddressService.GetAddressSection(addressDescriptor);
                        // When the section's address type is memory, timer or counter, the address
                        // is rejected and the error description is overwritten with
                        // InvalidMemoryAddress, even when the address service accepted the string.
                        if (newSection.ToAddressType() == AddressType.MemoryAddress ||
                            newSection.ToAddressType() == AddressType.TimerAddress ||
                            newSection.ToAddressType() == AddressType.CounterAddress)
                        {
                            isAddressValid = false;
                            errorInfo.ErrorDescription = FeedbackResources.InvalidMemoryAddress;
                        }
                    }

                    // A null descriptor also makes the address invalid, even if the string
                    // validation passed.
                    isAddressValid &= addressDescriptor != null;
                }

                if (!string.IsNullOrEmpty(value) && !isAddressValid)
                {
                    errorInfo.ErrorState = ErrorState.Error;
                    NewSymbolObject.IsValidAddress = false;
                    return;
                }
            }

            errorInfo.ErrorState = ErrorState.NoError;
            NewSymbolObject.IsValidAddress = true;
        }
    }
}
