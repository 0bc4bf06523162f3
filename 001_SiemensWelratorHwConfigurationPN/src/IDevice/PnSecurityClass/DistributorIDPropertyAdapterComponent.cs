/*
 * Connects a property adapter to a distributor ID helper. Reads and writes pass straight through
 * to the helper's DistributorID, and validation asks the helper whether the text is acceptable.
 * The enable flag starts true only for an IDevice interface submodule whose helper supports
 * distributor IDs.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Meta.Attributes;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.EngineeringObjects.Device.IODevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.LegacyAccess;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	internal class DistributorIDPropertyAdapterComponent: IPnSecurityClassEomPropertyAdapterComponent
	{
		private readonly ICoreObject m_interfaceSubmodule;
		private readonly IIDeviceDistributorIDHelper m_IDeviceDistributorIDHelper;
		private bool m_Enabled;

		public DistributorIDPropertyAdapterComponent( ICoreObject interfaceSubmodule, IIDeviceDistributorIDHelper iDeviceDistributorIDHelper ) {
			m_interfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException( nameof( interfaceSubmodule ) );
			m_IDeviceDistributorIDHelper = iDeviceDistributorIDHelper ?? throw new ArgumentNullException( nameof( iDeviceDistributorIDHelper ) );
			// This is evaluated once, so the flag does not follow later changes to IDevice mode or
			// helper support; only the Enable setter changes it afterwards.
			m_Enabled = AttributeUtilities.IsIDevice(m_interfaceSubmodule.GetConfigObject())
			            && m_IDeviceDistributorIDHelper.IsDistributorIDSupported();
		}

		#region PropertyAdapterComponent
		public bool Enable {
			get => m_Enabled;
			set => m_Enabled = value;
		}

		public object GetHandler( IPropertyAdapter propertyAdapter ) {
			
			// The adapter argument is ignored, so every adapter gets the helper's current value.
			return m_IDeviceDistributorIDHelper.DistributorID;
		}

		public void SetHandler( IPropertyAdapter propertyAdapter, object propertyValue ) {
			if( propertyValue == null ) {
				throw new ArgumentNullException( nameof( propertyValue ) );
			}

			// Non-string input is stored in its ToString form.
			m_IDeviceDistributorIDHelper.DistributorID = propertyValue?.ToString();
		}

		public bool ValidateInputValue( object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo ) {
			if( inputValue == null ) {
				throw new ArgumentNullException( nameof( inputValue ) );
			}

			// If UseDistributorID is false, every input is rejected, whatever its content.
			if (m_IDeviceDistributorIDHelper.UseDistributorID && m_IDeviceDistributorIDHelper.IsValidDistributorID(inputValue.ToString()))
			{
				 return true;
			} 
		
			return false;
		}
		#endregion
	}
}
