/*
 * Exposes up to three named settings of a network interface (MRP role, MRP diagnostic interrupts
 * and alternative redundancy) as property adapters whose get and set callbacks read and write the
 * interface's attributes. GetAllPropertyAdapterNames decides from the current attributes which
 * names are offered, and GetPropertyAdapter builds the adapter for a given name. Role values pass
 * through a display map that folds REDUNDANT_CLIENT_MANAGER into REDUNDANT_MANAGER. On set, the
 * role is checked against the roles the interface enumerates and then mapped back to the internal
 * role. The context provider and MRP helper are resolved on first use and cached in fields.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Roles;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnMrp
{
	internal class MrpIFEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
	{
		protected const string s_MediaRedundancyRole = "MediaRedundancyRole";
		protected const string s_MrpDiagnosticInterrupts = "MrpDiagnosticInterrupts";
		protected const string s_AlternativeRedundancy = "AlternativeRedundancy";
		/// <summary>
		/// These priorities are passed to the adapter creation calls unchanged; the alternative
		/// redundancy priority is lower than the other two.
		/// </summary>
		private const int PriorityMediaRedundancyRole = 3000;
		private const int PriorityMrpDiagnosticInterrupts = 3100;
		private const int PriorityAlternativeRedundancy = 999;

		private IPnIfMrpContextProvider m_PnInterfaceMrpContextProvider;

		private IPnIfMrpHelper m_PnMrpHelper;

		private IConfigBase m_CurrentObject;

		/// <summary>
		/// Maps a stored role to the role shown to callers. A role outside these five keys makes
		/// the indexer throw KeyNotFoundException in the get handler and in GetVisibleMrpRoles.
		/// </summary>
		private Dictionary<PnMrpRole, PnMrpRole> m_DictVisibleMrpRoles = new Dictionary<PnMrpRole, PnMrpRole>();

		/// <summary>
		/// The helper is only created the first time GetVisibleMrpRoles finds NONE missing from the
		/// enumerated roles.
		/// </summary>
		private readonly Lazy<NotInRingHelper> m_NotInRingHelper = new Lazy<NotInRingHelper>();

		protected IConfigBase CurrentObject
		{
			get
			{
				return m_CurrentObject;
			}
		}

		private IPnIfMrpContextProvider PnInterfaceMrpContextProvider
		{
			get
			{
				// Resolved once through the working context of the current object and kept
				// afterwards, so a null current object fails here on first access.
				return m_PnInterfaceMrpContextProvider ?? (m_PnInterfaceMrpContextProvider = m_CurrentObject.GetWorkingContext().DlcResolver.Get<IPnIfMrpContextProvider>());
			}
		}

		private IPnIfMrpHelper PnMrpHelper
		{
			get
			{
				return m_PnMrpHelper ?? (m_PnMrpHelper = PnInterfaceMrpContextProvider.GetPnIfMrpContext<IPnIfMrpHelper>());
			}
		}

		public MrpIFEomPropertyAdapterFactory(IConfigBase currentObject)
		{
			m_CurrentObject = currentObject;
			// Shared device capability is fixed at construction from the head device attribute and
			// is not re-read later.
			if (SharedDeviceSupported())
			{
				SharedDeviceCapable = true;
			}

			m_DictVisibleMrpRoles = new Dictionary<PnMrpRole, PnMrpRole>();
			m_DictVisibleMrpRoles.Add(PnMrpRole.CLIENT_MANAGER, PnMrpRole.CLIENT_MANAGER);
			m_DictVisibleMrpRoles.Add(PnMrpRole.MANAGER, PnMrpRole.MANAGER);
			m_DictVisibleMrpRoles.Add(PnMrpRole.REDUNDANT_MANAGER, PnMrpRole.REDUNDANT_MANAGER);
			m_DictVisibleMrpRoles.Add(PnMrpRole.REDUNDANT_CLIENT_MANAGER, PnMrpRole.REDUNDANT_MANAGER);
			m_DictVisibleMrpRoles.Add(PnMrpRole.NONE, PnMrpRole.NONE);
		}

		public override IList<string> GetAllPropertyAdapterNames()
		{
			List<string> adapterNames = new List<string>();
			
			// Both conditions must hold before any name is offered; otherwise the list is empty.
			if (IsMrpSupported() && GetMediaRedundancyDomain() != null)
			{
				// While alternative redundancy is on, the role and diagnostics settings are hidden
				// and only AlternativeRedundancy is returned.
				if (IsAlternativeRedundancy() == false)
				{
					adapterNames.Add(s_MediaRedundancyRole);
					// Diagnostic interrupts need an active role and at least one selected ring
					// port that reports a nonzero link state diagnosis capability.
					if (GetMrpRole() != PnMrpRole.NONE && RingPortHasDiagCapability() == true)
					{
						adapterNames.Add(s_MrpDiagnosticInterrupts);
					}
				}
				adapterNames.Add(s_AlternativeRedundancy);
			}
			return adapterNames;
		}

		public override IList<string> GetAllPropertyAdapterNamesForPriority()
		{
			// Returns all three names regardless of the interface state, unlike
			// GetAllPropertyAdapterNames.
			return new List<string>() { s_MediaRedundancyRole, s_MrpDiagnosticInterrupts, s_AlternativeRedundancy };
		}

		public override IPropertyAdapter GetPropertyAdapter(string name)
		{
			IPropertyAdapter propertyAdapter = null;
			// Any other name yields a null adapter rather than an exception.
			switch (name)
			{
				case s_MediaRedundancyRole:
					propertyAdapter = CreateMediaRedundancyRolePropertyAdapter(name);
					break;
				case s_MrpDiagnosticInterrupts:
					propertyAdapter = CreateMrpDiagInterruptsPropertyAdapter(name);
					break;
				case s_AlternativeRedundancy:
					propertyAdapter = CreateAlternativeRedundancyPropertyAdapter(name);
					break;
				default:
					break;
			}
			return propertyAdapter;
		}

		private IPropertyAdapter CreateMediaRedundancyRolePropertyAdapter(string requestedAdapterName)
		{
			return CreateEnumPropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(Int32), "Siemens.Engineering.HW.MediaRedundancyRole",
					new GetPropertyCallback(GetHandlerMediaRedundancyRole),
					new SetPropertyCallback(SetHandlerMediaRedundancyRole), false, PriorityMediaRedundancyRole);
		}

		private object GetHandlerMediaRedundancyRole(PropertyAdapterBase adapter)
		{
			PnMrpRole mrpRole = GetMrpRole();
			// For example, a stored REDUNDANT_CLIENT_MANAGER is looked up in the map and returned
			// as the integer of REDUNDANT_MANAGER.
			return Convert.ToInt32(m_DictVisibleMrpRoles[mrpRole], CultureInfo.CurrentCulture);
		}

		private void SetHandlerMediaRedundancyRole(PropertyAdapterBase info, object value)
		{
			// While multiple MRP instances are active, the write is ignored without an error.
			if(MultipleMrpUtilities.AreMultipleInstancesActive(CurrentObject, 0))
				return;
			int enumVal = Convert.ToInt32(value, CultureInfo.InvariantCulture);
			IList<PnMrpRole> mrpRoles = GetVisibleMrpRoles();
			// Integers that are not enum members get the same error as defined roles that the
			// device does not offer.
			if (Enum.IsDefined(typeof(PnMrpRole), enumVal) == true)
			{
				PnMrpRole targetMrpRole = (PnMrpRole)enumVal;
				// Only roles from the visible list are accepted, so a hidden role such as MANAGER
				// (removed when REDUNDANT_MANAGER is also offered) is rejected here.
				if (mrpRoles.Contains(targetMrpRole) == false)
				{
					throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_MrpRoleNotSupported", new MultilingualText[] { (MultilingualText)Convert.ToString(value, CultureInfo.CurrentCulture) });
				}

				PnMrpRole mappedRole = GetInternalMrpRole((PnMrpRole)value);
				// The wrapper is disposed by the using block, and its event handlers are
				// registered before the role is written as a uint.
				using (IPnIOIFDecentralBLWrapper plugInBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(CurrentObject))
				{
					plugInBlWrapper.RegisterBLEventHandlers();
					plugInBlWrapper.RedundancyRole = (uint)mappedRole;
				}
			}
			else
			{
				throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_MrpRoleNotSupported", new MultilingualText[] { (MultilingualText)Convert.ToString(value, CultureInfo.CurrentCulture) });
			}
		}

		private IList<PnMrpRole> GetVisibleMrpRoles()
		{
			IList<PnMrpRole> visibleRoles = new List<PnMrpRole>();

			AttributeAccessCode acNoValue = new AttributeAccessCode();
			// If the enumerated attribute cannot be read, the method returns an empty list, and
			// every set is then rejected.
			ICompositeAttribute enumeratedRole = m_CurrentObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", acNoValue);
			if (acNoValue.IsOkay == true)
			{
				bool isNone = false;
				bool isRedundantManager = false;
				bool isManager = false;
				foreach (ICompositeAttribute child in enumeratedRole.Children)
				{
					// The parse ignores case, and a child value that names no enum member throws
					// ArgumentException.
					PnMrpRole enumeratedMrpRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), child.Value, true);
					switch (enumeratedMrpRole)
					{
						case PnMrpRole.MANAGER:
							isManager = true;
							break;
						case PnMrpRole.REDUNDANT_MANAGER:
							isRedundantManager = true;
							break;
						case PnMrpRole.NONE:
							isNone = true;
							break;
					}

					// Needed because REDUNDANT_MANAGER and REDUNDANT_CLIENT_MANAGER both map to
					// REDUNDANT_MANAGER and would otherwise appear twice.
					if (visibleRoles.Contains(m_DictVisibleMrpRoles[enumeratedMrpRole]) == false)
					{
						visibleRoles.Add(m_DictVisibleMrpRoles[enumeratedMrpRole]);
					}
				}

				// If both (normal) Manager and RedundantManager are possible roles then we cannot distinguish Manager and RedundantClientManager
				if (isManager && isRedundantManager)
				{
					// Example: enumerated MANAGER, REDUNDANT_MANAGER and CLIENT_MANAGER give
					// REDUNDANT_MANAGER and CLIENT_MANAGER after this removal.
					visibleRoles.Remove(PnMrpRole.MANAGER);
				}

				// special handling to display NotInRing mrp interface role
				if (isNone == false && m_NotInRingHelper.Value.IsSupported(m_CurrentObject) == true)
				{
					// NONE is appended last, and only when the device did not already enumerate
					// it.
					visibleRoles.Add(PnMrpRole.NONE);
				}
			}
			return visibleRoles;
		}


		
		/// <summary>
		/// Reverses the display folding: REDUNDANT_MANAGER becomes REDUNDANT_CLIENT_MANAGER when
		/// the device enumerates that role, and every other role is returned unchanged. For
		/// example, enumerated REDUNDANT_MANAGER and REDUNDANT_CLIENT_MANAGER with input
		/// REDUNDANT_MANAGER give REDUNDANT_CLIENT_MANAGER.
		/// </summary>
		private PnMrpRole GetInternalMrpRole(PnMrpRole mrpRole)
		{
			PnMrpRole mappedRole = mrpRole;
			if (mrpRole == PnMrpRole.REDUNDANT_MANAGER)
			{
				AttributeAccessCode acNoValue = new AttributeAccessCode();
				ICompositeAttribute enumeratedRole = m_CurrentObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", acNoValue);
				if (acNoValue.IsOkay == true)
				{
					foreach (ICompositeAttribute child in enumeratedRole.Children)
					{
						PnMrpRole enumeratedMrpRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), child.Value, true);
						if (enumeratedMrpRole == PnMrpRole.REDUNDANT_CLIENT_MANAGER)
						{
							mappedRole = PnMrpRole.REDUNDANT_CLIENT_MANAGER;
						}
					}
				}
			}
			return mappedRole;
		}

		#region MRP diagnostic interrupts

		private IPropertyAdapter CreateMrpDiagInterruptsPropertyAdapter(string requestedAdapterName)
		{
			return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(bool),
					new GetPropertyCallback(GetHandlerMrpDiagnosis), new SetPropertyCallback(SetHandlerMrpDiagnosis), false, PriorityMrpDiagnosticInterrupts, false, null, null, true);
		}

		private object GetHandlerMrpDiagnosis(PropertyAdapterBase info)
		{
			// Passes true as the fallback value, where the other boolean reads in this class pass
			// false.
			return m_CurrentObject.AttributeAccess.GetAnyAttribute<bool>("PnMrpDiagnosis", new AttributeAccessCode(), true);
		}

		private void SetHandlerMrpDiagnosis(PropertyAdapterBase info, object value)
		{
			// A value that is not a boxed bool throws InvalidCastException before anything is
			// written.
			bool plugInValue = (bool)value;
			m_CurrentObject.AttributeAccess.SetAnyAttribute<bool>("PnMrpDiagnosis", plugInValue);
		}

		#endregion

		#region Alternative redundancy
		private IPropertyAdapter CreateAlternativeRedundancyPropertyAdapter(string requestedAdapterName)
		{
			return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(bool),
					new GetPropertyCallback(GetHandlerAlternativeRedundancy), new SetPropertyCallback(SetHandlerAlternativeRedundancy), false, PriorityAlternativeRedundancy, false, null, null, true);
		}

		private object GetHandlerAlternativeRedundancy(PropertyAdapterBase info)
		{
			// Both alternative redundancy handlers delegate to the cached helper with the core
			// object, and the set value is passed on without conversion.
			return PnMrpHelper.GetAlternativeRedundancy(m_CurrentObject.CoreObject);
		}

		private void SetHandlerAlternativeRedundancy(PropertyAdapterBase info, object value)
		{
			PnMrpHelper.SetAlternativeRedundancy(m_CurrentObject.CoreObject, value);
		}
		#endregion	// Alternative redundancy



		private bool IsMrpSupported()
		{
			return CurrentObject.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", new AttributeAccessCode(), false);
		}

		private IConfigBase GetMediaRedundancyDomain()
		{
			return m_CurrentObject.GetMediaRedundancyDomainOfInterface();
		}

		private PnMrpRole GetMrpRole()
		{
			AttributeAccessCode ac = new AttributeAccessCode();
			// The raw uint is cast with 0 as the fallback, and the result is used directly as a
			// key into the display map.
			return (PnMrpRole)m_CurrentObject.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", ac, 0);
		}

		private IList<IConfigBase> GetRingPorts()
		{
			IList<IConfigBase> ringPorts = new List<IConfigBase>();
			// The ring ports come from invoking the named method on the current object and reading
			// its SelectedRingPorts output argument, and a null result gives an empty list.
			IMethodData methodData = m_CurrentObject.HwcnBasicsFacade.CreateMethodData();
			methodData.Name = "GetSelectedRingPorts";
			m_CurrentObject.BaseActions.CallMethod(methodData);
			IConfigObjectCollection selectedRingPorts = (IConfigObjectCollection)methodData.Arguments["SelectedRingPorts"];
			if (selectedRingPorts != null)
			{

				foreach(IConfigBase portBase in selectedRingPorts)
				{
					ringPorts.Add(portBase);
				}
			}
			return ringPorts;
		}

		private bool RingPortHasDiagCapability()
		{
			IList<IConfigBase> ringPorts = GetRingPorts();
			AttributeAccessCode ac = new AttributeAccessCode();
			// Returns at the first capable port, and no ring ports means false. Each read uses a
			// fresh access code from GetNew.
			foreach (IConfigBase port in ringPorts)
			{
				uint diagincl = port.AttributeAccess.GetAnyAttribute<uint>("PnLinkStateDiagnosisCapability", ac.GetNew());
				if (diagincl != 0)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsAlternativeRedundancy()
		{
			return CurrentObject.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", new AttributeAccessCode(), false);
		}

		private bool SharedDeviceSupported()
		{
			// Without a head device the result stays false. Otherwise the attribute is read with
			// forceUpdate set, and the result keeps whatever value the read leaves in it.
			Siemens.Automation.ObjectFrame.ICoreObject headDeviceOfInterface = PnNavigationUtility.GetHeadDeviceOfInterface(m_CurrentObject.CoreObject);
			bool result = false;
			if (headDeviceOfInterface != null)
			{
				CoreAttributeAccess.GetAttributeFast<bool>(headDeviceOfInterface, "PnIoSharedDeviceSupported", typeof(Model.IPersistentExpandoData), out result, allowAlternateAttributes: false, forceUpdate: true);
			}
			return result;
		}
	}
}
