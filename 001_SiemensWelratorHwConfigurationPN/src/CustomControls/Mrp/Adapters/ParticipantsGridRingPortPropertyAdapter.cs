/*
 * Edits one of a device interface's two MRP ring ports, chosen by the property name MrpRingport1
 * or MrpRingport2. Subscribing also registers hardware notifications for every port module, and
 * Dispose reverses both. On each change event, the handler fetches the ports selected for the
 * current instance. It builds a choice list without the other row's port and picks the port at
 * index 0 or 1. PropertyValueChanged records the replaced port, so a write can hand both the old
 * and the new port to the wrapper.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.DataContractUtility.AdapterPropertyBLLayer;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
	internal class ParticipantsGridRingPortPropertyAdapter : ParticipantsGridPropertyAdapterBase, IPnCommonCommandPropertyAdapter, System.IDisposable
	{
		/// <summary>
		/// The port held before the last value change. It is null until PropertyValueChanged first
		/// runs, and it is passed as the previous port on writes.
		/// </summary>
		private ICoreObject m_PreviouslySelectedPort;

		public ParticipantsGridPropertyContainer Owner { get; private set; }

		/// <summary>
		/// Fixed at construction, unlike the per-write check in the domain adapter.
		/// </summary>
		public bool IsMultipleInstancesAvailable { get; private set; }

		public ParticipantsGridRingPortPropertyAdapter(DomainRingParticipantsGridBLWrapper bLWrapper, IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject, bool isMultipleInstancesAvailable)
			: base(bLWrapper, owner, propertyName, hardwareObject)
		{
			IsMultipleInstancesAvailable = isMultipleInstancesAvailable;
			// This is null when the owner is another type; GetPorts and the multiple-instance
			// write call it without a null check.
			Owner = base.PropertyOwner as ParticipantsGridPropertyContainer;
		}

		public new void Dispose()
		{
			base.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(Object_Changed_EventHandler);
			// If there are no port modules, no notifications were registered, so the method stops
			// after unsubscribing.
			IConfigObjectCollection portModules = NavigationUtilities.GetPortModules((IConfigObject)base.HardwareObject.GetConfigObject());
			if (portModules == null)
			{
				return;
			}
			System.Linq.Enumerable.ToList(portModules).ForEach(delegate(IConfigObject port)
			{
				Owner?.DeactivateHardwareObjectNotification(this, port.ConfigObject.CoreObject);
			});
		}

		public void InitializeObjectChangeSubscription()
		{
			base.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(Object_Changed_EventHandler);
			IConfigObjectCollection portModules = NavigationUtilities.GetPortModules((IConfigObject)base.HardwareObject.GetConfigObject());
			if (portModules == null)
			{
				return;
			}
			System.Linq.Enumerable.ToList(portModules).ForEach(delegate(IConfigObject port)
			{
				Owner?.ActivateHardwareObjectNotification(this, port.ConfigObject.CoreObject);
			});
		}

		public override void SetValueWithoutCommand(object value)
		{
			if (IsMultipleInstancesAvailable)
			{
				int selectedInstanceNumber = Owner.GetSelectedInstanceNumber();
				BLWrapper.AdjustMultipleMrpRingPortInPersistency(base.HardwareObject.GetConfigObject(), selectedInstanceNumber, m_PreviouslySelectedPort, base.PropertyValue as ICoreObject);
			}
			else
			{
				// The single-instance write also passes the port chosen in the other ring-port
				// row, or null when there is no owner.
				BLWrapper.AdjustMrpRingPortInPersistency(base.HardwareObject.GetConfigObject(), m_PreviouslySelectedPort, base.PropertyValue as ICoreObject, Owner?.GetSelectedOtherRingport(base.PropertyName));
			}
		}

		protected override void PropertyValueChanged(object oldValue, object newValue)
		{
			base.PropertyValueChanged(oldValue, newValue);
			// Recorded after the base call so that SetValueWithoutCommand can tell the wrapper
			// which port was replaced.
			m_PreviouslySelectedPort = oldValue as ICoreObject;
		}

		private void Object_Changed_EventHandler(object sender, PropertyAdapterUpdateEventArgs e)
		{
			IConfigBase configObject = base.HardwareObject.GetConfigObject();
			List<IConfigBase> ports = GetPorts();
			ICoreObject otherRingPortValue = SelectPortFor(GetOtherRingportName(), ports);
			// Example: with selected ports [A, B] and property MrpRingport1, the other port is B,
			// so the choice list omits B and the value becomes A. With no other port, every port
			// stays in the list. The as cast yields null if the wrapper returns a different list
			// type.
			NamedValues = BLWrapper.GetFilteredRingPortComboBoxValues(configObject, (ICoreObject portCoreObj) => otherRingPortValue == null || portCoreObj.Id != otherRingPortValue.Id) as List<Basics.Basics.Actions.NamedValue>;
			base.PropertyValue = SelectPortFor(base.PropertyName, ports);
		}

		private ICoreObject SelectPortFor(string propertyName, List<IConfigBase> ports)
		{
			// Only the two ring-port names map to an index. Any other name, or too few ports,
			// gives null; for example, MrpRingport2 with only one port.
			switch (propertyName)
			{
			case "MrpRingport1":
				if (ports.Count >= 1)
				{
					return ports[0].CoreObject;
				}
				break;
			case "MrpRingport2":
				if (ports.Count >= 2)
				{
					return ports[1].CoreObject;
				}
				break;
			}
			return null;
		}

		private List<IConfigBase> GetPorts()
		{
			// Uses the selected instance even when multiple instances are not available.
			int selectedInstanceNumber = Owner.GetSelectedInstanceNumber();
			return BLWrapper.GetSelectedPortsOfInstance(base.HardwareObject.GetConfigObject(), selectedInstanceNumber);
		}

		private string GetOtherRingportName()
		{
			// Any name other than MrpRingport1 maps to MrpRingport1 as its partner.
			if (!(base.PropertyName == "MrpRingport1"))
			{
				return "MrpRingport1";
			}
			return "MrpRingport2";
		}
	}
}
