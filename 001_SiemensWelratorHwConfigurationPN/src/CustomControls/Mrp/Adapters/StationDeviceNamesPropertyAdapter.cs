/*
 * Shows the device names of a participant station as a string property. The names are built by the
 * grid wrapper from the interface submodule and the head module given at construction. No hardware
 * object is passed to the base. After subscription, each PropertyChanged event fetches the names
 * again and updates the value when it differs.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.DataContractUtility.AdapterPropertyBLLayer;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
	internal class StationDeviceNamesPropertyAdapter : ParticipantsGridPropertyAdapterBase, System.IDisposable
	{
		private IConfigBase m_IfSubmodule;

		private IConfigBase m_Headmodule;

		public StationDeviceNamesPropertyAdapter(DomainRingParticipantsGridBLWrapper bLWrapper, IHwcnCommonCommandPropertyContainer owner, string propertyName, IConfigBase ifSubmodule, IConfigBase headModule)
			: base(bLWrapper, owner, propertyName, null)
		{
			// The base constructor has already run by this point, so it receives these arguments
			// before they are checked.
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			if (bLWrapper == null)
			{
				throw new ArgumentNullException("bLWrapper");
			}
			if (propertyName == null)
			{
				throw new ArgumentNullException("propertyName");
			}
			if (ifSubmodule == null)
			{
				throw new ArgumentNullException("ifSubmodule");
			}
			if (headModule == null)
			{
				throw new ArgumentNullException("headModule");
			}
			m_Headmodule = headModule;
			m_IfSubmodule = ifSubmodule;
		}

		public void InitializeObjectChangeSubscription()
		{
			base.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(Object_Changed_EventHandler);
		}

		private void Object_Changed_EventHandler(object sender, PropertyAdapterUpdateEventArgs e)
		{
			string stationDeviceNames = BLWrapper.GetStationDeviceNames(m_IfSubmodule, m_Headmodule);
			// ToString needs PropertyValue to be set before the first change event. The value is
			// replaced only when the fetched names differ.
			if (base.PropertyValue.ToString() != stationDeviceNames)
			{
				base.PropertyValue = stationDeviceNames;
			}
		}

		/// <summary>
		/// Hides the base Dispose and only removes the change handler.
		/// </summary>
		public new void Dispose()
		{
			base.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(Object_Changed_EventHandler);
		}
	}
}
