/*
 * Exposes the DCPSynchronizeSettings attribute of an interface submodule as a bool property. Reads
 * return the attribute, or false when the read fails, and writes store any value that parses as a
 * bool. Validation accepts any text that bool.TryParse understands. Its enabled state comes from
 * the controller's security class 1 sync support at construction and can be reset through Enable.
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
	internal class DCPSynchronizeActiveEomPropertyAdapterComponent : IPnSecurityClassEomPropertyAdapterComponent
	{
		private readonly ICoreObject m_InterfaceSubmodule;

		private readonly IIDeviceSecurityClassHelper m_IDeviceSecurityClassHelper;

		/// <summary>
		/// Initialized from the controller's sync support; only Enable changes it later.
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

		public DCPSynchronizeActiveEomPropertyAdapterComponent(ICoreObject interfaceSubmodule, IIDeviceSecurityClassHelper iDeviceSecurityClassHelper)
		{
			m_InterfaceSubmodule = (interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule"));
			m_IDeviceSecurityClassHelper = (iDeviceSecurityClassHelper ?? throw new ArgumentNullException("iDeviceSecurityClassHelper"));
			m_Enabled = m_IDeviceSecurityClassHelper.IsSecurityClass1SyncSupportedByController(interfaceSubmodule);
		}

		public object GetHandler(IPropertyAdapter propertyAdapter)
		{
			AttributeAccessCode code = new AttributeAccessCode();
			// A failed read returns false instead of the stored value, so the result is always a
			// bool.
			bool anyAttribute = m_InterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute("DCPSynchronizeSettings", code, defaultValue: false);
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
			// Values that don't parse, such as "1" or "yes", are ignored without error.
			if (bool.TryParse(propertyValue.ToString(), out var result))
			{
				m_InterfaceSubmodule.GetConfigObject().AttributeAccess.SetAnyAttribute("DCPSynchronizeSettings", result);
			}
		}

		public bool ValidateInputValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			if (inputValue == null)
			{
				throw new ArgumentNullException("inputValue");
			}
			// There is no state check here, unlike the read-only component; parsing alone decides.
			return bool.TryParse(inputValue.ToString(), out var _);
		}
	}
}
