/*
 * Exposes the DCPEnableReadOnly attribute of an interface submodule as a bool property. Reads go
 * straight to the attribute, and writes set it together with PnDCPEnableReadOnlyUI. Input passes
 * validation only when it parses as a bool and the security class helper reports DCP read-only
 * state 2. Whether the property is enabled is fixed at construction from the controller's security
 * class 1 support and can be changed later through Enable.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	internal class DCPEnableReadOnlyPropertyAdapterComponent : IPnSecurityClassEomPropertyAdapterComponent
	{
		private readonly ICoreObject m_interfaceSubmodule;

		private readonly IIDeviceSecurityClassHelper m_IDeviceSecurityClassHelper;

		/// <summary>
		/// Starts as the controller's security class 1 support; only the Enable setter changes it
		/// afterwards.
		/// </summary>
		private bool m_Enabled;

		public bool Enable
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				m_Enabled = value;
			}
		}

		public DCPEnableReadOnlyPropertyAdapterComponent(ICoreObject interfaceSubmodule, IIDeviceSecurityClassHelper iDeviceSecurityClassHelper)
		{
			m_interfaceSubmodule = (interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule"));
			m_IDeviceSecurityClassHelper = (iDeviceSecurityClassHelper ?? throw new ArgumentNullException("iDeviceSecurityClassHelper"));
			m_Enabled = m_IDeviceSecurityClassHelper.IsSecurityClass1SupportedByController(interfaceSubmodule);
		}

		public object GetHandler(IPropertyAdapter propertyAdapter)
		{
			AttributeAccessCode code = new AttributeAccessCode();
			// A failed read (code not okay) yields false rather than the stored value, so callers
			// always get a bool.
			bool anyAttribute = m_interfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute("DCPEnableReadOnly", code, defaultValue: false);
			if (!code.IsOkay)
			{
				return false;
			}
			return anyAttribute;
		}

		public void SetHandler(IPropertyAdapter propertyAdapter, object propertyValue)
		{
			if (propertyValue == null)
			{
				throw new ArgumentNullException("propertyValue");
			}
			// bool.TryParse accepts only "True" or "False" in any case, so a boolean true
			// (ToString gives "True") is written, but an input such as "1" is ignored without
			// error.
			if (bool.TryParse(propertyValue?.ToString(), out var result))
			{
				IConfigObject configObject = m_interfaceSubmodule.GetConfigObject();
				// Both attributes get the same value, keeping the UI attribute in step with the
				// stored one.
				configObject.AttributeAccess.SetAnyAttribute("DCPEnableReadOnly", result);
				configObject.AttributeAccess.SetAnyAttribute("PnDCPEnableReadOnlyUI", result);
			}
		}

		public bool ValidateInputValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			if (inputValue == null)
			{
				throw new ArgumentNullException("inputValue");
			}
			bool result = bool.TryParse(inputValue?.ToString(), out var result2);
			// Example: "false" parses, but the result is true only if GetDcpReadOnlyState returns
			// 2; with state 1 every value is rejected.
			if (inputValue != null && result && m_IDeviceSecurityClassHelper.GetDcpReadOnlyState(m_interfaceSubmodule) == 2)
			{
				return true;
			}
			return false;
		}
	}
}
