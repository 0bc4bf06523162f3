/*
 * Lets a participants-grid row choose the MRP domain of one interface submodule. On each
 * PropertyChanged event, the handler first releases the hardware notifications for the domains in
 * the current choice list. It then fetches all MRP domains as the new list and registers a
 * notification for each one. Finally it reads the interface's current domain, per selected
 * instance when multiple MRP instances exist. Writes go through the same instance check to the
 * wrapper's set methods. Dispose releases the notifications and detaches the handler.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.DataContractUtility.AdapterPropertyBLLayer;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
	internal class ParticipantsGridMrpDomainPropertyAdapter : ParticipantsGridPropertyAdapterBase, IPnCommonCommandPropertyAdapter, System.IDisposable
	{
		/// <summary>
		/// The interface submodule whose MRP domain is read and written.
		/// </summary>
		private Basics.Basics.IConfigBase m_interfaceSubmodule;

		private ParticipantsGridPropertyContainer m_Owner;

		public ParticipantsGridMrpDomainPropertyAdapter(DomainRingParticipantsGridBLWrapper bLWrapper, IHwcnCommonCommandPropertyContainer owner, string propertyName, Basics.Basics.IConfigBase interfaceSubmodule, ICoreObject hardwareObject)
			: base(bLWrapper, owner, propertyName, hardwareObject)
		{
			m_interfaceSubmodule = interfaceSubmodule;
			// This is null when the owner is another type; the multiple-instance paths then throw
			// when they call GetSelectedInstanceNumber.
			m_Owner = owner as ParticipantsGridPropertyContainer;
		}

		public new void Dispose()
		{
			// Releases the notifications registered for each listed domain object before
			// unsubscribing. An entry whose Value is not an IConfigObject passes a null core
			// object.
			NamedValues.ForEach(delegate(Basics.Basics.Actions.NamedValue item)
			{
				(base.PropertyOwner as ParticipantsGridPropertyContainer)?.DeactivateHardwareObjectNotification(this, (item.Value as Basics.Basics.IConfigObject)?.ConfigObject.CoreObject);
			});
			base.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(Object_Changed_EventHandler);
		}

		public void InitializeObjectChangeSubscription()
		{
			base.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(Object_Changed_EventHandler);
		}

		public override void SetValueWithoutCommand(object value)
		{
			// Checked on each write rather than cached, so it follows the submodule's current
			// state.
			if (MultipleMrpUtilities.AreMultipleInstancesAvailable(m_interfaceSubmodule))
			{
				int selectedInstanceNumber = m_Owner.GetSelectedInstanceNumber();
				BLWrapper.SetMultipleMrpdomainofInterfaceInPersistency(m_interfaceSubmodule, value, selectedInstanceNumber);
			}
			else
			{
				BLWrapper.SetMrpDomainOfInterfaceInPersistency(m_interfaceSubmodule, value);
			}
		}

		private void Object_Changed_EventHandler(object sender, PropertyAdapterUpdateEventArgs e)
		{
			// Notifications for the old list are released first; otherwise domains dropped from
			// the new list would stay registered.
			NamedValues.ForEach(delegate(Basics.Basics.Actions.NamedValue item)
			{
				(base.PropertyOwner as ParticipantsGridPropertyContainer)?.DeactivateHardwareObjectNotification(this, (item.Value as Basics.Basics.IConfigObject)?.ConfigObject.CoreObject);
			});
			NamedValues = BLWrapper.GetAllMrpDomain();
			NamedValues.ForEach(delegate(Basics.Basics.Actions.NamedValue item)
			{
				(base.PropertyOwner as ParticipantsGridPropertyContainer)?.ActivateHardwareObjectNotification(this, (item.Value as Basics.Basics.IConfigObject)?.ConfigObject.CoreObject);
			});
			// Makes the same instance choice as SetValueWithoutCommand, so reads and writes target
			// the same MRP instance.
			if (MultipleMrpUtilities.AreMultipleInstancesAvailable(m_interfaceSubmodule))
			{
				int selectedInstanceNumber = m_Owner.GetSelectedInstanceNumber();
				base.PropertyValue = BLWrapper.GetMrpDomain(m_interfaceSubmodule, selectedInstanceNumber);
			}
			else
			{
				base.PropertyValue = BLWrapper.GetMrpDomain(m_interfaceSubmodule);
			}
		}
	}
}
