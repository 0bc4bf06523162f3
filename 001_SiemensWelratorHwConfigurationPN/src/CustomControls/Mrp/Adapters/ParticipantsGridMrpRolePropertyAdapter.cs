using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
	/// <summary>
	/// Edits the MRP role of a participant (of the interface, or of the MRP instance shown). A role is checked against the
	/// interface's MRP domain before it is written; when the role attributes change, the cell reads the role anew.
	/// </summary>
	internal class ParticipantsGridMrpRolePropertyAdapter : ParticipantsGridPropertyAdapterBase, IPnCommonCommandPropertyAdapter, IPropertyValidateValue
	{
		private readonly IConfigBase m_InterfaceSubmodule;

		private readonly ParticipantsGridPropertyContainer m_Owner;

		public ParticipantsGridMrpRolePropertyAdapter(DomainRingParticipantsGridBLWrapper bLWrapper, IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject, IConfigBase interfaceSubmodule)
			: base(bLWrapper, owner, propertyName, hardwareObject)
		{
			m_InterfaceSubmodule = interfaceSubmodule;
			m_Owner = owner as ParticipantsGridPropertyContainer;
		}

		private bool m_FollowsChanges;

		/// <summary>From now on the cell follows the role attributes' changes the grid hears of.</summary>
		public void InitializeObjectChangeSubscription()
		{
			m_FollowsChanges = true;
		}

		public void Dispose()
		{
			m_FollowsChanges = false;
		}

		/// <summary>With several active instances, the role is written to the instance chosen in the grid.</summary>
		public override void SetValueWithoutCommand(object value)
		{
			if (MultipleMrpUtilities.AreMultipleInstancesAvailable(m_InterfaceSubmodule) && MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule) && m_Owner != null)
			{
				BLWrapper.AdjustMultipleMrpRoleInPersistency(HardwareObject, m_Owner.GetSelectedInstanceNumber(), value);
			}
			else
			{
				BLWrapper.AdjustMrpRoleInPersistency(HardwareObject, value);
			}
		}

		/// <summary>The role must fit the MRP domain the interface belongs to.</summary>
		public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			return BLWrapper.SecondLevelValidatonMrpRolePA(BLWrapper.GetMrpDomain(m_InterfaceSubmodule) as IConfigObject, m_InterfaceSubmodule as IConfigObject, inputValue, errorInfo);
		}

		/// <summary>The role attributes changed: the cell shows the role the interface has now.</summary>
		public override void NotifyPropertyChange()
		{
			if (m_FollowsChanges)
			{
				base.PropertyValue = BLWrapper.GetMrpRole(m_InterfaceSubmodule);
			}
			base.NotifyPropertyChange();
		}
	}
}
