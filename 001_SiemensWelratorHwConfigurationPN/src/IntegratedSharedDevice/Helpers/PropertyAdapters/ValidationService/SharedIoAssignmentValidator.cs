/*
 * Checks a proposed shared-access value against the interface submodule given to the constructor
 * and reports the outcome through errorInfo. An assigned value passes. An unknown value fails only
 * when the interface submodule belongs to an I/O system. An outside-of-project value fails when
 * the assigned connectors already reach the submodule's PnIoMaxNumberOfAR attribute. Any other
 * value, and any input that is not a SharedAccessResult, fails with an error state.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters.ValidationService
{
    internal class SharedIoAssignmentValidator : IPropertyValidateValue
    {
        private readonly IConfigBase m_InterfaceSubmodule;

        public SharedIoAssignmentValidator(IConfigBase interfaceSubmodule)
        {
            this.m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof (interfaceSubmodule));
        }

        /// <summary>
        /// A null input returns false without touching errorInfo; every other path sets ErrorState.
        /// </summary>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (inputValue == null)
                return false;
            if (inputValue is SharedAccessResult)
            {
                SharedAccessResult sharedAccessResult = (SharedAccessResult) inputValue;
                bool isValid;
                if (sharedAccessResult.IsAssigned)
                {
                    errorInfo.ErrorState = ErrorState.Ok;
                    isValid = true;
                }
                else if (sharedAccessResult.IsUnknown)
                {
                    // An unknown assignment is acceptable only while the interface submodule is
                    // not attached to an I/O system.
                    bool hasIoSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(this.m_InterfaceSubmodule.CoreObject) != null;
                    errorInfo.ErrorState = hasIoSystem ? ErrorState.Error : ErrorState.Ok;
                    isValid = !hasIoSystem;
                }
                else
                {
                    if (!sharedAccessResult.IsOutsideOfProject)
                    {
                        errorInfo.ErrorState = ErrorState.Error;
                        return false;
                    }
                    // If this lookup yields 0, the check below fails for every connector count,
                    // including zero.
                    int nvalue = ((IConfigObject) this.m_InterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnIoMaxNumberOfAR", new AttributeAccessCode(), 0);
                    // Example: with PnIoMaxNumberOfAR set to 2 and two connectors already
                    // assigned, 2 >= 2 holds, so the value is rejected with the formatted message.
                    // With one connector assigned, it passes.
                    if (IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(((IConfigObject) this.m_InterfaceSubmodule).ConfigObject.CoreObject).Count >= nvalue)
                    {
                        errorInfo.ErrorDescription = string.Format(CultureInfo.CurrentCulture, Utility.GetResourceString("Msg_PisdConsistencyCheck_NoOutsideOfProjectWithMaxArsFilled"), (object) this.m_InterfaceSubmodule.CoreObject.GetName(), (object) nvalue);
                        errorInfo.ErrorState = ErrorState.Error;
                        return false;
                    }
                    isValid = true;
                }
                return isValid;
            }
            errorInfo.ErrorState = ErrorState.Error;
            return false;
        }
    }
}
