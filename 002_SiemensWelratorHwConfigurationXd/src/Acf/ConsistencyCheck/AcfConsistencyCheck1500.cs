/*
 * Hooks an add-on function onto a hardware configuration object to enforce count limits and
 * placement rules for CPUs. InitAcf subscribes copy, move and exchange init handlers and registers
 * a multicast consistency check, two generic methods and a read-only attribute, and PrepareRemove
 * undoes each of these. When the consistency check runs on a rack, the limits on the rack's CPU
 * for I/O systems, modules and decentral stations are compared with counts passed in the method
 * arguments, plus the central modules counted here, and each excess is logged. Paste checks in the
 * check-only phase deny an extra CPU or head module in a device, with an exception for a redundant
 * partner CPU. The exchange handler queues a bus adapter item when a CPU without interface
 * submodules is swapped in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using DWORD = System.UInt32;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Security.AuditLog;
using Siemens.Automation.Umac;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using ConfigObjectModes = Siemens.Welrator.HwConfiguration.Basics.Basics.OperationalModes;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ConsistencyCheck
{
	/// <summary>
	/// This class provides the ACF information for the Consistency Check.
	/// </summary>
	///
    [Acf("AcfConsistencyCheck1500", 12, 0, 0, 0)]
	public class AcfConsistencyCheck1500 : AcfBase
	{
		/// <summary>
		/// Config object taken from the manager in InitAcf. PrepareRemove unsubscribes through it,
		/// so InitAcf must have run with a non-null manager first.
		/// </summary>
		private IConfigBase m_ConfigObject;

		/// <summary>
		/// Shared by registration and unregistration so that both use the same generic method name.
		/// </summary>
		private const string c_GenericMethodGetCountProDiagSupervisions = "GetCountProDiagSupervisions";

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="acfInfo">Informationen about this additional core function (ACF).</param>
		public AcfConsistencyCheck1500(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}

        /// <summary>
        /// Initialize methods, attributes, events and relationships of the additional functionality,
        /// ACF: additional core function.
        /// </summary>
        /// <param name="mgr">The ACF manager.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // With a null manager nothing is stored, subscribed or registered.
            if (mgr != null)
            {
                m_ConfigObject = mgr.ConfigObject;
                // The base init runs after the config object is stored and before anything is
                // registered, because the registration helpers reach the attribute access and base
                // actions through AcfManager.
                base.InitAcf(mgr);

                // These three handlers run at the init stage of copy, move and exchange actions on
                // this object, before the action is carried out.
                m_ConfigObject.BaseActions.CopyInit +=
                new ActionInitEventHandler(CopyInit);
                m_ConfigObject.BaseActions.MoveInit +=
                    new ActionInitEventHandler(MoveInit);
                m_ConfigObject.BaseActions.ExchangeInit +=
                    new ActionInitEventHandler(ExchangeInit);

                RegisterAttributes();
                RegisterForBaseActions();
            }
        }

		/// <summary>
		/// Prepare the removal of an ACF. Release all initialized relationships.
		/// </summary>
        ///  <remarks>Overridden method</remarks>
		public override void PrepareRemove()
		{
			// Removing a newly created delegate works because C# delegate removal compares target
			// and method, not instances, so each -= detaches the handler added in InitAcf.
			base.PrepareRemove();

            m_ConfigObject.BaseActions.CopyInit
                -= new ActionInitEventHandler(CopyInit);
            m_ConfigObject.BaseActions.MoveInit
                -= new ActionInitEventHandler(MoveInit);
            m_ConfigObject.BaseActions.ExchangeInit
                -= new ActionInitEventHandler(ExchangeInit);

			UnregisterAttributes();
			UnregisterForBaseActions();
        }

        # region Registration and Unregisteration

        /// <summary>
        /// Register methods (generic/multicast).
        /// </summary>
        private void RegisterForBaseActions()
        {
            IBaseActions baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                // The order value passed with the multicast method is handed to the base actions
                // unchanged. Unregistering must pass the same name, value and delegate.
                baseActions.RegisterMulticastMethod(
                    "CheckConsistency", 9000, MulticastMethodCheckConsistency);

                baseActions.RegisterMethod(
                    "MoveModulesFromSlotToRight",
                    GenericMethodMoveModulesFromSlotToRight);

                baseActions.RegisterMethod(
                    c_GenericMethodGetCountProDiagSupervisions,
                    GenericMethod_GetCountProDiagSupervisions);
            }
        }

        /// <summary>
        /// Unregister methods (generic/multicast).
        /// </summary>
        private void UnregisterForBaseActions()
        {
            IBaseActions baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.UnregisterMulticastMethod(
                    "CheckConsistency", 9000, MulticastMethodCheckConsistency);

                baseActions.UnregisterMethod(
                    "MoveModulesFromSlotToRight");

                baseActions.UnregisterMethod(
                    c_GenericMethodGetCountProDiagSupervisions);
            }
        }

        /// <summary>
        /// Register Attributes.
        /// </summary>
        private void RegisterAttributes()
        {
            // A getter is registered with a null setter, so CountEnergyObjects can only be read.
            // Each read calls GetHandler_GetCountEnergyObjects again.
            AcfManager.AttributeAccess.AddAnyAttribute<int>(
                "CountEnergyObjects", GetHandler_GetCountEnergyObjects, null);
        }

        /// <summary>
        /// Unregister Attributes.
        /// </summary>
        private void UnregisterAttributes()
        {
            AcfManager.AttributeAccess.RemoveAttribute("CountEnergyObjects");
        }
        #endregion

        #region Action Init

        /// <summary>
        /// Acts only in the check-only phase. It raises the return code to Deny_ActionDenied when
        /// CheckPasteData refuses the paste, and outside that phase it changes nothing.
        /// </summary>
        private void CopyInit(object sender, ActionInitEventArgs e)
        {
			IPasteActionData data = (IPasteActionData) e.ActionData;
            
			if ( e.ActionManager.IsCheckOnly )
			{
				if ( !CheckPasteData( data ) )
				{     
					// The return code is only raised, never lowered: a code that already compares
					// at or above Deny_ActionDenied is kept.
					if (data.ReturnCode < ActionReturnCode.Deny_ActionDenied)
						data.ReturnCode = ActionReturnCode.Deny_ActionDenied;
				}
			}
        }

        /// <summary>
        /// Same check as CopyInit, except that objects whose subtype has the WinAC1500 flag set
        /// skip the move check.
        /// </summary>
        private void MoveInit(object sender, ActionInitEventArgs e)
		{
			if( Subtype.Get(e.ActionData.CurrentObject).WinAC1500 == true )
			{
				return;
			}

			IPasteActionData data = (IPasteActionData)e.ActionData;

			if (e.ActionManager.IsCheckOnly)
			{
				if (!CheckPasteData(data))
				{
					if (data.ReturnCode < ActionReturnCode.Deny_ActionDenied)
						data.ReturnCode = ActionReturnCode.Deny_ActionDenied;
				}
			}
        }


        /// <summary>
        /// Works only on a current object that passes both the subtype test and the CPU test. It
        /// assumes the action data is an IExchangeActionData, since the as-cast result is used
        /// without a null test.
        /// </summary>
        private void ExchangeInit(object sender, ActionInitEventArgs e)
        {
			IExchangeActionData exchangeActionData = e.ActionData as IExchangeActionData;

			// precondition determinations
			if (!Subtype.IsET200SP(exchangeActionData.CurrentObject) || !DeviceItemType.IsCpu(exchangeActionData.CurrentObject))
			{
				return;
			}

			// A bus adapter item is queued only when the action may create items, the current
			// object takes the swap partner role, and it has no interface submodules yet.
			if (exchangeActionData.CanAddCreateItems && 
				exchangeActionData.GetRoles(exchangeActionData.CurrentObject).HasFlag(ActionObjectRoles.SwapPartner) && 
				exchangeActionData.CurrentObject.GetInterfaceSubmodules().Count == 0)
			{
				//find new adapter type
				var newBusAdapterType = FindBusAdapterCOT(exchangeActionData.CurrentObject.ConfigObjectType);
				// If no bus adapter type can be reached from the CPU's type, nothing is queued and
				// nothing is logged.
				if (newBusAdapterType == null)
				{
					return;
				}

				//add item to exchange action
				exchangeActionData.AddItemToCreate(newBusAdapterType, exchangeActionData.CurrentObject.GetDevice())
					.CustomArguments["PositionNumber"] = 127;

				//log the change
				string subtypeName = "Profinet Busadapter";
				// The fixed name is kept when the type has no TypeName attribute.
				string typeName;
				if (newBusAdapterType.GetTypeAttributeAsString("TypeName", out typeName))
				{
					subtypeName = typeName;
				}

				// The first message argument is left empty and the second carries the adapter's
				// type name.
				string[] args = { "", subtypeName };
				object[] resolveArgs = args;
				var parameters = new MessageCellParameters(null, resolveArgs);
				exchangeActionData.FeedbackContext.Log("Siemens.Simatic.HwConfiguration.Application.ChangeDeviceType", "ExchangeInformationLog.CreateInfo", DisplayStrategy.Message, parameters);
			}

			// Reached independently of the block above. In the check-only phase, a CPU without
			// interface submodules gets the same info message with the fixed name, even when no
			// adapter type is searched for.
			if (e.ActionManager.IsCheckOnly && exchangeActionData.CurrentObject.GetInterfaceSubmodules().Count == 0)
			{
				string subtypeName = "Profinet Busadapter";

				string[] args = { "", subtypeName };
				object[] resolveArgs = args;
				var parameters = new MessageCellParameters(null, resolveArgs);
				exchangeActionData.FeedbackContext.Log("Siemens.Simatic.HwConfiguration.Application.ChangeDeviceType", "ExchangeInformationLog.CreateInfo", DisplayStrategy.Message, parameters);
			}
        }

		/// <summary>
		/// Depth-first search for a bus adapter type. The given type is tested first, and then its
		/// InclusiveOrComponent relations are searched recursively. The first match wins; null
		/// means none was found.
		/// </summary>
		private static IConfigObjectTypeInfo FindBusAdapterCOT(IConfigObjectTypeInfo configObjectTypeInfo)
		{
			if (IsBusAdapter(configObjectTypeInfo))
			{
				return configObjectTypeInfo;
			}

			return FindBusAdapterCOT(configObjectTypeInfo.GetComponentRelationsOfType(ComponentRelationType.InclusiveOrComponent).GetEnumerator());
		}

		private static IConfigObjectTypeInfo FindBusAdapterCOT(IEnumerator<IComponentRelationInfo> componentRelationInfos)
		{
			// Each relation can list several related types, and these are tried in order.
			while (componentRelationInfos.MoveNext())
			{
				foreach (var relation in componentRelationInfos.Current.RelatedConfigObjectTypes)
				{
					IConfigObjectTypeInfo test1 = relation.RelatedConfigObjectType;
					// Null types are skipped. A non-adapter type is replaced by the result of
					// searching its own relations, and the loop goes on when that result is null.
					// A direct adapter, or an adapter found deeper down, is returned right away.
					if (test1 == null || (!IsBusAdapter(test1) && (test1 = FindBusAdapterCOT(test1.GetComponentRelationsOfType(ComponentRelationType.InclusiveOrComponent).GetEnumerator())) == null))
					{
						continue;
					}
					return test1;
				}
			}

			return null;
		}

		private static bool IsBusAdapter(IConfigObjectTypeInfo configObjectTypeInfo)
		{
			string subtypeString;
			// The subtype marker test is case-sensitive, while the "adapter" test is not, because
			// the text is lowercased first. For example, a subtype that holds the marker plus
			// "BusAdapter" matches. A type without a Subtype attribute never matches.
			return configObjectTypeInfo.GetTypeAttributeAsString("Subtype", out subtypeString) && subtypeString.Contains("ET200SP") && subtypeString.ToLowerInvariant().Contains("adapter");
		}
        #endregion

        #region Multicast method registration

        private void MulticastMethodCheckConsistency(IMethodData methodData)
        {
            // Skipped in simulation mode. Otherwise the check runs only when this ACF sits on a
            // rack.
            if ((AcfManager.ConfigObject.OperationalMode & ConfigObjectModes.SimulationMode) != 0)
            {
                return;
            }

            if (DeviceItemType.Get(AcfManager.ConfigObject).Rack)
            {
                ConsistencyCheck1500(methodData as ICheckConsistencyMethodData);
            }

        }
          
        #endregion

        #region Consistency check

        /// <summary>
        /// Finds the rack, then the first CPU on it, and runs three independent limit checks
        /// against that CPU. If either the rack or the CPU is missing, nothing is logged.
        /// </summary>
        private void ConsistencyCheck1500(ICheckConsistencyMethodData methodData)
        {
            IConfigBase rack = null;
            IConfigObject cpu = null;
            int completeCountOfDistributedIoSystems = 0;
            int completeCountOfDecentralDevices = 0;
            int completeCountOfDistributedModules = 0;
            int countProfibusOfStations = 0;
            int countProfinetOfStations = 0;

            if (DeviceItemType.IsRack(AcfManager.ConfigObject))
            {
                rack = AcfManager.ConfigObject;
            }
            else
            {
                // Used when this object is not a rack itself: its Container link is followed to
                // reach the rack.
                rack = AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            }

            if (rack != null)
            {
                cpu = (IConfigObject)GetCpuFromRack(rack);
            }

            if (cpu != null)
            {
                // First check: Number of Decentral I/O Systems
                CheckCountOfDecentralIOsystems(methodData, cpu, ref completeCountOfDistributedIoSystems);
                // Second check: Number of Modules: Submodules plugged
                CheckCountOfModulesSubmodulesInRack(methodData, cpu, ref completeCountOfDistributedModules);
                // Third check: Number of devices
                CheckCountOfDecentralDevices(methodData, cpu, ref countProfibusOfStations, ref countProfinetOfStations, ref completeCountOfDecentralDevices);
            }
        }

        /// <summary>
        /// The attribute read returns the -99 sentinel when the CPU has no
        /// MaxCountDecentralIoSystems value, and in that case the check is skipped.
        /// </summary>
        private void CheckCountOfDecentralIOsystems(ICheckConsistencyMethodData methodData, IConfigObject cpu, ref int completeCountOfDistributedIoSystems)
        {
            int errValue = -99;
            int maxCountDecentralIoSystems = cpu.ConfigObject.AttributeAccess.GetAnyAttribute<int>("MaxCountDecentralIoSystems", new AttributeAccessCode(), errValue);

            if (maxCountDecentralIoSystems != errValue)
            {
			object argumentValue = methodData.Arguments["CompleteCountDistributedIoSystems"];
			// The argument maps a CPU object id to its I/O system count, so that one dictionary
			// can serve several CPUs.
			Dictionary<ObjectId, int> completeCountDistributedIoSystems = (Dictionary<ObjectId, int>)argumentValue;

			if (completeCountDistributedIoSystems != null)
            {
                // On a missing key, TryGetValue sets the count to 0, so a CPU absent from the map
                // never exceeds its limit.
                completeCountDistributedIoSystems.TryGetValue(cpu.ConfigObject.CoreObject.Id, out completeCountOfDistributedIoSystems);
            }

            // Example: a count of 12 against a limit of 10 logs a message with "12" and "10" after
            // the object's name.
            if (completeCountOfDistributedIoSystems > maxCountDecentralIoSystems)
            {
                SetCheckConsistencyMessage(methodData, "CC_NO_OF_DECENTRAL_IO_SYSTEMS_EXCEEDS_MAXCOUNTDECENTRALIOSYSTEMS",
                    completeCountOfDistributedIoSystems.ToString(CultureInfo.InvariantCulture), maxCountDecentralIoSystems.ToString(CultureInfo.InvariantCulture));
            }
            }

        }

        /// <summary>
        /// Adds the distributed module count from the arguments to the submodules counted centrally
        /// here. A null argument keeps the count the caller passed in, which is 0 from
        /// ConsistencyCheck1500.
        /// </summary>
        private void CheckCountOfModulesSubmodulesInRack(ICheckConsistencyMethodData methodData, IConfigObject cpu, ref int completeCountOfDistributedModules)
        {
			int errValue = -99;
			int maxCountModules = cpu.ConfigObject.AttributeAccess.GetAnyAttribute<int>("MaxCountModules", new AttributeAccessCode(), errValue);

			if (maxCountModules != errValue)
			{
				object argumentValue;
				argumentValue = methodData.Arguments["CompleteCountDistributedModules"];
				if (argumentValue != null)
				{
					completeCountOfDistributedModules = (int)argumentValue;
				}
				int countCentralModules = CountOfCentralModules(cpu);
				int count = completeCountOfDistributedModules + countCentralModules;
				// Example: 900 distributed plus 130 central gives 1030, and against a limit of
				// 1024 a message is logged. An equal count passes.
				if (count > maxCountModules)
				{
					SetCheckConsistencyMessage(methodData, "CC_NO_OF_MODULES_SUBMODULES_PLUGGED_EXCEEDS_MAXCOUNTMODULES",
						count.ToString(), maxCountModules.ToString());
				}
			}
		}

        /// <summary>
        /// Sums the PROFIBUS, PROFINET and AS-i station counts from the arguments. A null argument
        /// keeps the starting value, which is 0 here.
        /// </summary>
        private void CheckCountOfDecentralDevices(ICheckConsistencyMethodData methodData, IConfigObject cpu, ref int countProfibusOfStations, ref int countProfinetOfStations, ref int completeCountOfDecentralDevices)
        {
            int countAsiOfStations = 0;
			int errValue = -99;
			int maxCountDecentralStations = cpu.ConfigObject.AttributeAccess.GetAnyAttribute<int>("MaxCountDecentralStations", new AttributeAccessCode(), errValue);

			if (maxCountDecentralStations != errValue)
			{
				object profibusValue = methodData.Arguments["CountProfibusStations"];
				object profinetValue = methodData.Arguments["CountProfinetStations"];
				object asiValue = methodData.Arguments["CountAsiStations"];

				if (profibusValue != null)
				{
					countProfibusOfStations = (int)profibusValue;
				}
				if (profinetValue != null)
				{
					countProfinetOfStations = (int)profinetValue;
				}
				if (asiValue != null)
				{
					countAsiOfStations = (int)asiValue;
				}

				// Example: 60 PROFIBUS, 70 PROFINET and 2 AS-i stations give 132. Against a limit
				// of 128 this logs an excess message.
				completeCountOfDecentralDevices = countProfibusOfStations + countProfinetOfStations + countAsiOfStations;

				if (completeCountOfDecentralDevices > maxCountDecentralStations)
				{
					SetCheckConsistencyMessage(methodData, "CC_NO_OF_DECENTRAL_DEVICES_EXCEEDS_MAXCOUNTDECENTRALSTATIONS",
						completeCountOfDecentralDevices.ToString(), maxCountDecentralStations.ToString());
				}
			}
		}


        #pragma warning disable
        #region TIA 1500 change

        /// <summary>
        /// Returns the first element linked to the rack whose device item type reports Cpu, or null
        /// when there is none. The using block disposes the link collection even on an early
        /// return.
        /// </summary>
        private IConfigBase GetCpuFromRack(IConfigBase rack)
        {
            if (rack != null)
            {
                using (IConfigLinkCollection linksToInfoObjects = rack.LinkAccess.GetLinkCollection((int)ConfigDeviceData.Elements))
                {
                    foreach (IConfigBase infoObject in linksToInfoObjects)
                    {
                        DeviceItemType deviceItemType = DeviceItemType.Get(infoObject);
                        if (deviceItemType != null && deviceItemType.Cpu)
                        {
                            return infoObject;
                        }
                    }
                }
            }
            return null;
        }

        #endregion
        #pragma warning restore

        /// <summary>
        /// All four overloads end in the last one. Overloads without parameters pass null, so the
        /// message carries only the object name.
        /// </summary>
        protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, string messageId)
        {
			SetCheckConsistencyMessage(data, null, messageId, null);
		}

		protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, string messageId, params object[] parameters)
		{
			SetCheckConsistencyMessage(data, null, messageId, parameters);
		}

		protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, IConfigBase errorModule, string messageId)
		{
			SetCheckConsistencyMessage(data, errorModule, messageId, null);
		}

        protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, IConfigBase errorModule, string messageId, params object[] parameters)
        {
            // The name of the ACF's own config object always becomes the first message parameter,
            // and caller parameters follow it. For example, ("40", "32") becomes [name, "40",
            // "32"].
            string cpuName = ((IConfigObject) AcfManager.ConfigObject).GetName();
            object[] allParameters = new object[] { cpuName };
			if (parameters != null)
			{
				int count = allParameters.Length;
				Array.Resize(ref allParameters, count + (parameters.Length));
				parameters.CopyTo(allParameters, count);
			}

            if (data != null)
            {
                // The message is logged against errorModule when one is given, and otherwise
                // against the ACF's own object. When data is null, nothing is logged.
                data.Log(errorModule ?? AcfManager.ConfigObject,
                    "AcfConsistencyCheckS71500Feedback",
                    messageId,
                    new MessageCellParameters(null, allParameters),
                    null);
            }
        }

        /// <summary>
        /// Counts, for every rack in the CPU's device, the direct children of each non-CPU module
        /// plus their children. The modules themselves are not counted. Example: two modules with 3
        /// submodules each, one of which has 2 children, give 6 + 2 = 8.
        /// </summary>
        private int CountOfCentralModules(IConfigObject cpu)
        {
            // Despite the variable name, this is the device that holds the CPU; its child elements
            // are walked as racks below.
            ICoreObject rack = cpu.ConfigObject.CoreObject.GetDevice();
            if (rack == null)
            {
                return 0;
            }
            else
            {
                int countOfCentralModules = 0;
                using (ICoreObjectCollection modulesInRack = rack.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.Child))
                {
                    foreach (ICoreObject device in modulesInRack)
                    {
                        using (ICoreObjectCollection centralModules = device.GetModulesOfRack())
                        {
                            foreach (ICoreObject module in centralModules)
                            {
                                // CPUs are skipped, so their own submodules never add to the
                                // count.
                                if (!DeviceItemType.IsCpu(module))
                                {
                                    using (ICoreObjectCollection submodules = module.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.Child))
                                    {
                                        if (submodules != null)
                                        {
                                            countOfCentralModules += submodules.Count;

                                            foreach (ICoreObject subSubmodule in submodules)
                                            {
                                                using (ICoreObjectCollection subSubmodules = subSubmodule.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.Child))
                                                {
                                                    // A submodule without a child collection adds
                                                    // nothing, and the loop moves to the next one.
                                                    if (subSubmodules == null)
                                                    {
                                                        continue;
                                                    }

                                                    countOfCentralModules += subSubmodules.Count;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return countOfCentralModules;
            }
        }
		#endregion

		#region Paste and slot handling

		/// <summary>
		/// Check if item data can be inserted into destination device.
		/// </summary>
		/// <param name="pasteData">Paste data.</param>
		/// <returns>A bool value that indicates whether item data can be inserted into destination device or not.</returns>
		private bool CheckPasteData(IPasteActionData pasteData)
		{
			// Only CPUs and head modules are restricted. Any other item, and any paste outside the
			// copy or move roles, is allowed.
			IConfigBase sourceObject = pasteData.CurrentObject;
			var sourceObjectRole = pasteData.GetRoles(pasteData.CurrentObject);
			IConfigBase destinationObject = pasteData.NewParent;
			IConfigBase destinationRack = null;

			IConfigBase itemToPlug = sourceObject;
			var actionDataItem = pasteData.GetFirstItem(sourceObject, sourceObjectRole);
			if (actionDataItem != null)
			{
				// The destination rack is read from the first action item's Container custom
				// argument, and it may be null.
				destinationRack = actionDataItem.CustomArguments["Container"] as IConfigBase;
			}

			DeviceItemType deviceItemType = DeviceItemType.Get(itemToPlug);

			if (deviceItemType.Cpu || deviceItemType.Headmodule)
			{
				// If a CPU or a headmodule is copied or moved and S7-1500 is supported.
				if (IsCopyOrMoveAction(sourceObjectRole) && !Subtype.Get(sourceObject).WinAC1500 &&
					destinationObject.IsTypeOf(ConfigDeviceData.FullName, true))
				{
					// With no destination rack given, the item is allowed without counting the
					// CPUs already in the device.
					if (destinationRack == null)
					{
						return true;
					}
					if (destinationRack.IsTypeOf(DeviceItemData.FullName, true))
					{
						// When the container is not a device item, it is ignored and the check
						// falls back to counting the device.
						if (!IsNewCpuOrHeadModuleAllowed(destinationObject, destinationRack, itemToPlug))
						{
							return false;
						}
					}
					else
					{
						if (!IsNewCpuOrHeadModuleAllowed(destinationObject, null, itemToPlug))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		private bool IsCopyOrMoveAction( ActionObjectRoles objectRoles)
			{
			// True when any one of the three source role flags is set, whatever other flags are
			// also present.
			return ((objectRoles & ActionObjectRoles.Source)== ActionObjectRoles.Source) ||
				((objectRoles & ActionObjectRoles.CopySource) == ActionObjectRoles.CopySource) ||
				((objectRoles & ActionObjectRoles.MoveSource) == ActionObjectRoles.MoveSource);
		}

		/// <summary>
		/// Is it allowed to place a CPU in the device or plug a CPU in a new rack?
		/// We only allow one CPU per station.
		/// </summary>
		/// <param name="device">The destination device.</param>
		/// <param name="rack">The destination rack if new object is plugged in a new rack, otherwise null.</param>
		/// <param name="itemToPlug">The item to plug.</param>
		/// <returns>True if it is allowed to place the cpu or headmodule.</returns>
		private bool IsNewCpuOrHeadModuleAllowed(IConfigBase device, IConfigBase rack, IConfigBase itemToPlug)
		{
			// Three cases. If the rack has a position above 0, the CPU is allowed only at position
			// 1 as a secondary redundant CPU. If the position is 0 or less, it is allowed when the
			// device has no CPU or head module yet, or as a secondary redundant CPU. With no rack,
			// it is allowed only in a device that has none yet.
			bool isAllowed = true;
			//We only allow one CPU per station, except for new CPU containing objects in the rack. Or a CPU as partner CPU.
			if (rack != null)
			{
				int positionNumber = AttributeUtilities.GetPositionNumber(rack);
	if (positionNumber > 0)
			{
					// Example: at position 1 with the partner conditions met, the CPU is allowed.
					// At position 2, it is denied even when those conditions hold.
					if (!(positionNumber == 1 && IsPluggingSecondaryRedundantCpu(itemToPlug, device)))
				{
					isAllowed = false;
				}
			}
				else if (GetNumberOfCpusOrHeadModulesInDevice(device) >= 1 && !IsPluggingSecondaryRedundantCpu(itemToPlug, device))
				{
					isAllowed = false;
		}
			}
			else if (GetNumberOfCpusOrHeadModulesInDevice(device) >= 1)
			{
				isAllowed = false;
			}

			return isAllowed;
		}

		private bool IsPluggingSecondaryRedundantCpu(IConfigBase itemToPlug, IConfigBase device)
		{
			// All three must hold: the device is not redundant yet, the item has a potential
			// partner CPU for this device, and the device has a rack for that partner.
			return !HSystemBasics.IsDeviceRedundant(device) &&
				   HSystemBasics.ContainsPotentialRedundantPartnerCpu(itemToPlug, device, true) &&
				   HSystemBasics.ContainsRackForPartnerCpu(device);
		}
		/// <summary>
		/// Determines the number of CPUs or headmodules in the device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>The number of CPUs or headmodules in the device.</returns>
		private int GetNumberOfCpusOrHeadModulesInDevice(IConfigBase device)
		{
			// A null device counts as 0. CPUs and head modules at the parking place are not
			// counted, so a parked CPU does not block a new one.
			int cpuOrHeadmoduleCounter = 0;
			if (device != null)
			{
				using (IConfigLinkCollection linksToInfoObjects = device.LinkAccess.GetLinkCollection((int) ConfigDeviceData.Children))
				{
					foreach (IConfigBase infoObject in linksToInfoObjects)
					{
						if(infoObject.IsTypeOf(Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData.FullName, true))
						{
                            DeviceItemType deviceItemType = DeviceItemType.Get(infoObject);
							if (deviceItemType != null)
							{
								if (deviceItemType.Cpu || deviceItemType.Headmodule)
								{
										if (!infoObject.IsAtParkingPlace())
										{
										cpuOrHeadmoduleCounter++;
									}
								}
							}
						}
                    }
                }
            }
            return cpuOrHeadmoduleCounter;
		}

		/// <summary>
		/// Move modules from slot position
		/// </summary>
		/// <param name="methodData">Method data.</param>
		private void GenericMethodMoveModulesFromSlotToRight(IMethodData methodData)
		{
			// Does nothing in simulation mode. Otherwise it frees slot toBeFreedSlot on this rack
			// by moving the modules from there up to the next empty slot one position to the
			// right.
			if ((AcfManager.ConfigObject.OperationalMode & ConfigObjectModes.SimulationMode) != 0)
			{
				return;
			}

			IConfigObject rack = methodData.ConfigObject;

			// The array index of GetModulesSorted is used as the slot position number both when
			// reading slots and when writing PositionNumber.
			uint toBeFreedSlot = Convert.ToUInt32(methodData.Arguments["toBeFreedSlot"]);

			IConfigBase[] moduleSlots = rack.GetModulesSorted();

			//check if old slot is empty
			if (moduleSlots[toBeFreedSlot] == null)
			{
				return;
			}

			// The search runs up to and including the last index. If it
			// finds an empty slot, lastSlot becomes that slot and the shift ends there. Example: 8
			// entries, toBeFreedSlot 2, modules at 2, 3 and 4, slot 5 empty: lastSlot becomes 5,
			// and the modules move to 3, 4 and 5, which leaves slot 2 free.
			int lastSlot = moduleSlots.Length;

			for (int position = (int) toBeFreedSlot + 1; position < lastSlot; position++)
			{
				if (moduleSlots[position] == null)
				{
					lastSlot = position;
					break;
				}
			}

			// No empty slot was found to the right of the freed slot, so the module at index
			// Length-1 is moved to the parking lot to make room for the shift.
			if (lastSlot == moduleSlots.Length)
			{
				// Example: with 8 full slots and toBeFreedSlot 2, lastSlot becomes 7 and that
				// module is parked. The modules at 6 down to 2 then move to 7 down to 3.
				lastSlot--;
				moduleSlots[lastSlot].MoveToParkingLot(moduleSlots[lastSlot].GetDevice(), false);
			}

			// Walks right to left so that each module moves into a slot that has already been
			// emptied. It stops at the first module below the freed slot.
			for (int slot = lastSlot - 1; slot >= 0; slot--)
			{
				IConfigBase module = moduleSlots[slot];
				if (module != null)
				{
					if (slot < toBeFreedSlot)
					{
						break;
					}

					// Only PositionNumber is written here; any repositioning that follows from it
					// is left to whatever handles that attribute.
					module.AttributeAccess.SetAnyAttribute("PositionNumber", slot + 1);
				}
			}
		}


		private void GenericMethod_GetCountProDiagSupervisions(IMethodData methodData)
		{
			int count = 0;
			var configObjekt = methodData.ConfigObject;
			// The supervision service is loaded by name and may be missing or of another type. The
			// count stays 0 in that case.
			var servicesSetManager = methodData.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionManager", false) as ISupervisionInfo;
			if (servicesSetManager != null)
			{
                ICoreObject cpu = configObjekt.CoreObject;

                //if current object is R/H-CPU we have to determine the first R/H-CPU now because the services set is assigned to it
                ICoreObject firstHCPU;
                // For a high availability CPU the count is read from the leading partner, and if
                // that link is missing the current CPU is used.
                if (AttributeUtilities.IsHighAvilabilityCpu(cpu) && TryGetFirstHCpu(cpu, out firstHCPU))
                {
                    cpu = firstHCPU;
                }
                count = servicesSetManager.GetSupervisionCount(cpu);
			}
			// The result goes back to the caller through ReturnValue, not as a return value.
			methodData.ReturnValue = count;
		}

        /// <summary>
        /// The attribute getter ignores its arguments, including defaultValue, and returns 0 when
        /// the energy service cannot be loaded. Its service is initialised with the resolved CPU's
        /// id before Count is read.
        /// </summary>
        private int GetHandler_GetCountEnergyObjects(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, int defaultValue)
        {
            int count = 0;
            var servicesSetManager = ((IConfigObject)AcfManager).ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.EnergyMgmt.Exposed.EnergyService", false) as IEnergyObjectsInfo;
            if (servicesSetManager != null)
            {
                ICoreObject cpu = ((IConfigObject)AcfManager).ConfigObject.CoreObject;
                ICoreObject firstHCpu;

                //if current object is R/H-CPU we have to determine the first R/H-CPU now because the services set is assigned to it
                if (AttributeUtilities.IsHighAvilabilityCpu(cpu) && TryGetFirstHCpu(cpu, out firstHCpu))
                {
                    cpu = firstHCpu;
                }
                servicesSetManager.Init(cpu.Id);
                count = servicesSetManager.Count;
            }
            return count;

        }

		private bool TryGetFirstHCpu(ICoreObject currentCpu, out ICoreObject firstHCpu)
		{
			// Follows the LeadingRedundantPartner link. It returns false when there is no linked
			// partner, and callers then keep the current CPU.
			firstHCpu = currentCpu.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
			if (firstHCpu != null)
			{
				return true;
			}
			else
				return false;
		}

		#endregion

	}
}
