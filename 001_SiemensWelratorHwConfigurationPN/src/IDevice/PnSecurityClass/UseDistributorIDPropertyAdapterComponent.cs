/*
 * Exposes the distributor ID use flag as a bool property by passing reads and writes to the
 * distributor ID helper, which stores the flag in PnUseDistributorID. The component is enabled at
 * construction only when the submodule is an IDevice and the helper reports distributor ID
 * support. Validation accepts any value that bool.TryParse understands.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	internal class UseDistributorIDPropertyAdapterComponent : IPnSecurityClassEomPropertyAdapterComponent
	{
		private readonly ICoreObject m_interfaceSubmodule;

		private readonly IIDeviceDistributorIDHelper m_IDeviceDistributorIDHelper;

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

		public UseDistributorIDPropertyAdapterComponent(ICoreObject interfaceSubmodule, IIDeviceDistributorIDHelper iDeviceDistributorIDHelper)
		{
			m_interfaceSubmodule = (interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule"));
			m_IDeviceDistributorIDHelper = (iDeviceDistributorIDHelper ?? throw new ArgumentNullException("iDeviceDistributorIDHelper"));
			// Evaluated once; later changes in support do not update it unless Enable is set.
			m_Enabled = m_interfaceSubmodule.GetConfigObject().IsIDevice() && m_IDeviceDistributorIDHelper.IsDistributorIDSupported();
		}

		public object GetHandler(IPropertyAdapter propertyAdapter)
		{
			return m_IDeviceDistributorIDHelper.UseDistributorID;
		}

		public void SetHandler(IPropertyAdapter propertyAdapter, object propertyValue)
		{
			if (propertyValue == null)
			{
				throw new ArgumentNullException("propertyValue");
			}
			// Values that don't parse, such as "1", leave the flag unchanged.
			if (bool.TryParse(propertyValue?.ToString(), out var result))
			{
				m_IDeviceDistributorIDHelper.UseDistributorID = result;
			}
		}

		public bool ValidateInputValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			if (inputValue == null)
			{
				throw new ArgumentNullException("inputValue");
			}
			// Input passes on parsing alone, with no support check.
			if (!bool.TryParse(inputValue?.ToString(), out var _))
			{
				return false;
			}
			return true;
		}
	}
}
