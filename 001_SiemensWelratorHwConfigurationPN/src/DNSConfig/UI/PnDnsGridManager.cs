using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid;
using UiControls = Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI
{
	/// <summary>
	/// Manages the DNS address grid of one config object. It builds one property container per
	/// stored address and passes adds, edits and removals on to the address container.
	/// </summary>
	internal class PnDnsGridManager : IDisposable
	{
		// datamembers
		private PnDnsConfigGridBrowsableCollection m_BrowsableCollection;
		private PnDnsAddressContainer m_AddressContainer;

		// readonly info outside of context
		internal readonly bool m_ReadOnly;

		// returns true if configobject is readonly or given UI is readonly
		internal bool IsReadOnly => ConfigObject.IsReadOnly() || m_ReadOnly;

		protected IConfigBase ConfigObject { get; set; }

		/// <summary>
		/// Grid for dns addresses
		/// </summary>
		/// <param name="configObject"></param>
		/// <param name="addressContainer"></param>
		/// <param name="workingContext"></param>
		/// <param name="readOnly"></param>
		internal PnDnsGridManager(IConfigBase configObject, PnDnsAddressContainer addressContainer, IWorkingContext workingContext, bool readOnly)
		{
			ConfigObject = configObject;
			m_AddressContainer = addressContainer;
			m_ReadOnly = readOnly;

			// The service is loaded by name, and the "as" cast gives null if the loaded object is
			// not an IFeedbackService. The delete confirmation and the add-failed message both go
			// through it.
			FeedbackService = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
		}

		// dap-feedbackservice
		private IFeedbackService FeedbackService { get; }

		/// <summary>
		/// Dummy to allow to be called from language manager of environment
		/// </summary>
		public IConfigObject GetConfigObject => ConfigObject?.ConfigObject;

		/// <summary>
		///    BrowsableCollection on Read of the GridManager
		///    returns the BrowsableCollection to be displayed in the Grid
		/// </summary>
		public PnDnsConfigGridBrowsableCollection DnsBrowsables
		{
			get
			{
				// A disposed collection is replaced on the next read, so the rows are rebuilt from
				// the current address container.
				if (m_BrowsableCollection == null || m_BrowsableCollection.IsDisposed)
				{
					m_BrowsableCollection = new PnDnsConfigGridBrowsableCollection(ConfigObject, this);
				}

				return m_BrowsableCollection;
			}
		}

		/// <summary>
		/// Called by Read of the GridManager
		/// </summary>
		internal IList<IPropertyContainer> GetStoredSettings()
		{
			// Gives one container per stored address, in container order. An empty container gives
			// an empty list.
			return m_AddressContainer
				.Select(CreatePropertyContainerForItem)
				.Cast<IPropertyContainer>()
				.ToList();
		}

		/// <summary>
		///     Called from domain action
		/// </summary>
		internal void AddSettings()
		{
			// Writes the whole address container back to the config object, not just the newest
			// entry.
			m_AddressContainer.WriteToConfigObject();
		}

		/// <summary>
		///     Called from action that deletes DNS addresses from grid
		/// </summary>
		/// <param name="propertyContainers"></param>
		internal void RemoveSettings(IList<IPropertyContainer> propertyContainers)
		{
			// A null list is ignored. Null entries and entries without the DNS adapter are
			// skipped.
			if (propertyContainers == null)
			{
				return;
			}

			var count = propertyContainers.Count;
			var addressesToRemove = new List<PnDnsAddress>();
			for (var i = 0; i < count; i++)
			{
				if (propertyContainers[i] != null)
				{
					var adapter = propertyContainers[i]["DnsAddressPropertyAdapter"];
					if (adapter != null)
					{
						addressesToRemove.Add(adapter.PropertyOwner as PnDnsAddress);
					}
				}
			}

			//Remove
			m_AddressContainer.Remove(addressesToRemove);
		}

		/// <summary>
		/// Returns null when the container rejects the address.
		/// </summary>
		internal IPropertyContainer AddNewDnsAddress(PnDnsAddress address)
		{
			if (!m_AddressContainer.Add(address))
			{
				return null;
			}

			return CreatePropertyContainerForItem(address);
		}

		/// <summary>
		///    method to get a newly created DnsAddress for the Grid.
		/// </summary>
		/// <param name="createDefault">If true an default URI and controller is set.</param>
		internal PnDnsAddress GetNewDnsAddress(bool createDefault)
		{
			return m_AddressContainer.CreateNew(createDefault);
		}

		/// <summary>
		/// Get access to PnDnsAddresscContainer
		/// </summary>
		internal IEnumerable GetContainer => m_AddressContainer;

		/// <summary>
		///     Remove the Entry from the browsable and the store
		/// </summary>
		/// <param name="browsables">collection of browsables to remove</param>
		internal void RemoveDnsAddresses(IEnumerable browsables)
		{
			if (browsables == null)
			{
				return;
			}

			//Add Statement and, if TRUE, delete it
			var MultiLanguageString = new MultiLanguageString(
				"Heading_DnsConfig",
				typeof(PNFunctions));

			// The title is set before Log so that the confirmation box carries the DNS heading.
			FeedbackService.DefaultContext.TitleMultiLanguageString = MultiLanguageString;

			var result = FeedbackService.DefaultContext.Log(
				"Hwcn-PnFunctions-DnsFeedback",
				"Dns.DeleteConfirmation",
				DisplayStrategy.MessageBox,
				new MessageCellParameters(null, null));

			// Any answer other than Yes, including a null result, leaves both the store and the
			// grid unchanged.
			if (result?.ConfirmationResult == ConfirmationResult.Yes)
			{
				// The store is updated first and the grid rows second. Items that are not
				// IBrowsable are passed to the store but are not removed from the grid.
				var toRemove = browsables.Cast<IPropertyContainer>().ToList();

				// remove from adapter store
				RemoveSettings(toRemove);

				// remove from browsable collection
				foreach (var currBrowsable in browsables)
				{
					var owBrowsable = currBrowsable as IBrowsable;
					if (owBrowsable != null)
					{
						DnsBrowsables.Remove(owBrowsable);
					}
				}
			}
		}

		/// <summary>
		/// Adds an dns address via the grid view
		/// </summary>
		/// <param name="createDefault"></param>
		public void AddDnsAddress(bool createDefault)
		{
			// The address is created before the limit check because its value is needed for the
			// failure message.
			var address = GetNewDnsAddress(createDefault);
			var analyzeName = PnDnsConfigUtility.GetDnsConfigNameResolve(ConfigObject);
			var supportsNameBasedAddress =
				PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(ConfigObject);
			// Adding is refused when a default entry is requested and a row already exists, or
			// when the row count has reached the device maximum. It is also refused when
			// name-based DNS is supported and the name-resolve setting is anything but 1. Example:
			// with a maximum of 2 and two rows, a third add only logs the hover message.
			if ((createDefault && DnsBrowsables.Count >= 1
				 || DnsBrowsables.Count >= PnDnsConfigUtility.GetMaxDnsAddressCount(ConfigObject))
				|| (supportsNameBasedAddress && analyzeName != 1))
			{
				//Not possible to add more DNS addresses.
				var oParameters = new object[] {new IPAddress(address.Value).AsString};
				FeedbackService.DefaultContext.Log(
					"PnFunctionsInterfaceSubmodulesFeedback",
					"DNS_CONFIGURATION_ADDING_FAILED", DisplayStrategy.Hover,
					new MessageCellParameters(null, oParameters));

				return;
			}

			var browsable = new PnDnsConfigGridRowBrowsable();
			var propertySettings = AddNewDnsAddress(address);
			if (propertySettings == null)
			{
				return;
			}

			foreach (var propertyName in propertySettings.Properties)
			{
				browsable.PropertyAdapters.Add(propertySettings[propertyName]);
			}

			// The row goes into the grid before the store is written.
			DnsBrowsables.Add(browsable);
			AddSettings();
		}

		/// <summary>
		/// Free resource
		/// </summary>
		public void Dispose()
		{
			// Only references are dropped. IsReadOnly and new rows need ConfigObject, so they
			// cannot be used after this.
			m_AddressContainer = null;
			ConfigObject = null;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Creates the property container with the adapter for one dns address
		/// </summary>
		/// <param name="dnsAddress"></param>
		/// <returns></returns>
		private ConfigPropertyContainer CreatePropertyContainerForItem(PnDnsAddress dnsAddress)
		{
			// Each container holds exactly one adapter under this name. RemoveSettings,
			// EditSettings, the validator and the grid column all find it by that name.
			var container = new ConfigPropertyContainer();
			var adapter = new SimplePropertyAdapter("DnsAddressPropertyAdapter", typeof(string))
			{
				PropertyValue = new IPAddress(dnsAddress.Value).AsString,
				CoreObject = ConfigObject.CoreObject,
				ReadOnly = IsReadOnly,
				PropertyOwner = dnsAddress,
				Enable = true,
				DescriptionProvider = DescriptionProviderCallBack,
				PropertyValidateValueService = new PnDnsInputValidation()
			};
			container.Add(adapter);
			// Edits made in the grid reach EditSettings through this handler.
			container.ObjectChanged += PropertyContainerAdapterObjectChanged;
			return container;
		}

		// description of the undo/redo entry when an address is edited
		private static void DescriptionProviderCallBack(
			IPropertyAdapter adapterBase,
			ICommand command,
			out MultiLanguageString simpleDescription,
			out MultiLanguageString detailedDescription,
			out MultiLanguageString tooltipText)
		{
			// Throws when the edit command carries no "value" argument. Only the short undo/redo
			// text is supplied.
			if (command.Arguments["value"] == null)
			{
				throw new ArgumentException("value is null");
			}

			simpleDescription = PNFunctions.RedoUndo_DnsConfig_EditAddress;
			detailedDescription = null;
			tooltipText = null;
		}

		private void PropertyContainerAdapterObjectChanged(object sender, EventArgs e)
		{
			var container = sender as ConfigPropertyContainer;
			if (container != null)
			{
				EditSettings(container);
			}
		}

		/// <summary>
		///     Writes an edited address to the store if it is valid and not yet in the list
		/// </summary>
		/// <param name="propertyContainer"></param>
		private void EditSettings(IPropertyContainer propertyContainer)
		{
			if (propertyContainer == null)
			{
				return;
			}

			var adapter = propertyContainer["DnsAddressPropertyAdapter"];
			var dnsAddress = adapter.PropertyOwner as PnDnsAddress;
			var newIpAddress = new IPAddress(adapter.PropertyValue.ToString()).AsInt64;
			// Invalid or unchanged values return early, so the config object is written only on a
			// real change.
			if (!PnDnsConfigUtility.IsValidIPAddress(newIpAddress) || dnsAddress.Value == newIpAddress)
			{
				return;
			}

			// Duplicates are checked against the address's own container.
			if (!dnsAddress.Container.Contains(newIpAddress))
			{
				dnsAddress.Value = newIpAddress;
				m_AddressContainer.WriteToConfigObject();
				return;
			}

			// address already in list, restore the old value
			UiControls.MessageBox.Show(
				PNFunctions.Heading_DnsConfig,
				PNFunctions.Msg_DnsConfig_AddressInList,
				PNFunctions.Heading_DnsConfig,
				UiControls.MessageBoxButtons.OK,
				UiControls.MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button2);
			// Restores the old text without creating a command, so reverting a duplicate adds no
			// undo step.
			adapter.SetValueWithoutCommand(new IPAddress(dnsAddress.Value).AsString);
		}

		/// <summary>
		/// Maps validation keys to rollout texts.
		/// </summary>
		private static readonly Dictionary<string, string> ErrorRollouts = new Dictionary<string, string>
		{
			{"DNS_CONFIGURATION_INVALID_ADDRESS", PNFunctions.RollOut_DnsConfiguration_InvalidAddress},
			{
				"DNS_CONFIGURATION_INVALID_ADDRESS_NOTINSUBNET",
				PNFunctions.RollOut_DnsConfiguration_NotInSubnet
			},
			{
				"DNS_CONFIGURATION_INVALID_ADDRESS_NETADDRESS",
				PNFunctions.RollOut_DnsConfiguration_InvalidNetAddress
			},
			{
				"DNS_CONFIGURATION_SAME_IPADDRESS",
				PNFunctions.RollOut_DnsConfiguration_SameIpAddress
			},
			{
				"DNS_CONFIGURATION_INVALID_ADDRESS_BROADCAST",
				PNFunctions.RollOut_DnsConfiguration_InvalidBroadcast
			}
		};

		// service classes to check against user input in order to not allow to insert invalid ip
		// address
		private class PnDnsInputValidation : IPropertyValidateValue
		{
			/// <summary>
			/// Returns false only when errorInfo or the input is null. Otherwise it returns true
			/// and reports the result in errorInfo. Properties other than the DNS adapter are
			/// always reported Ok.
			/// </summary>
			public bool ValidateValue(
				object inputValue,
				ITypeDescriptorContext typeContext,
				CultureInfo cultureInfo,
				IErrorInfo errorInfo)
			{
				// nothing
				if (errorInfo == null)
				{
					return false;
				}

				if (inputValue == null)
				{
					return false;
				}

				var peContext = typeContext as PETypeDescriptorContext;
				if (peContext != null && peContext.PropertyAdapter.PropertyName.Equals("DnsAddressPropertyAdapter"))
				{
					var nRError = new List<string>();

					var newIpAddress = new IPAddress(inputValue.ToString()).AsInt64;

					var dnsAddress = peContext.PropertyAdapter.PropertyOwner as PnDnsAddress;

					// dont allow 0
					if (newIpAddress == 0)
					{
						// Zero is rejected at once with its own message, before any other check
						// runs.
						ErrorRollouts.TryGetValue(
							"DNS_CONFIGURATION_INVALID_ADDRESS",
							out var strError);
						errorInfo.ErrorState = ErrorState.Error;
						errorInfo.ErrorDescription = strError;
						return true;
					}

					// is one connected interface ipaddress equals?
					if (!OwnIpAddressDifferFromNewIpAddress(dnsAddress?.Container.ConfigObject, newIpAddress))
					{
						nRError.Add("DNS_CONFIGURATION_SAME_IPADDRESS");
					}

					// general validation
					if (!PnDnsConfigUtility.IsValidIPAddress(newIpAddress))
					{
						nRError.Add("DNS_CONFIGURATION_INVALID_ADDRESS");
					}

					// virtual dns address may not be real interface address
					var ipAddress = new IPAddress(inputValue.ToString());

					nRError.AddRange(
						CheckValidationAgainstInterfaces(
							dnsAddress,
							ipAddress.AsInt64));

					var rollOutText = "";
					// Several failures can be collected. Only the first is shown, in the order
					// same address, general validity, then interface checks.
					if (nRError.Count > 0)
					{
						if (!ErrorRollouts.TryGetValue(nRError[0], out rollOutText))
						{
							rollOutText = "DNS_CONFIGURATION_INVALID_ADDRESS";
						}

						errorInfo.ErrorState = ErrorState.Error;
						errorInfo.ErrorDescription = rollOutText;
						return true;
					}
				}

				errorInfo.ErrorState = ErrorState.Ok;
				errorInfo.ErrorDescription = "";

				return true;
			}

			/// <summary>
			///     checks if entered ip address is unused in configuration
			///     nors legal ip address for this configuration
			/// </summary>
			/// <param name="configObject"></param>
			/// <param name="ipAddress">entered ip address</param>
			/// <returns></returns>
			private static bool OwnIpAddressDifferFromNewIpAddress(IConfigBase configObject, long ipAddress)
			{
				if (configObject == null)
				{
					return false;
				}

				// get iterface
				foreach (IConfigBase coInterface in
					configObject.LinkAccess.GetObjectCollection((int) NonProgrammableTargetData.Elements))
				{
					// Interfaces without a resolvable node are skipped.
					var interfaceNode = NavigationUtilities.GetNode(coInterface, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Interface);
					if (interfaceNode != null)
					{
						var interfaceIpAddress = new IPAddress(interfaceNode).AsInt64;

						// ip addresses must differ
						// interface ip address is same as new one
						if (interfaceIpAddress.Equals(ipAddress))
						{
							// inform user
							return false;
						}
					}
				}

				// True means no interface of the device uses the address.
				return true;
			}

			/// <summary>
			///     Checks entered address against additional validation such as broadcast, network
			/// </summary>
			/// <param name="dnsAddress"></param>
			/// <param name="newDnsAddress"></param>
			/// <returns></returns>
			private static List<string> CheckValidationAgainstInterfaces(PnDnsAddress dnsAddress, long newDnsAddress)
			{
				// A temporary address carries the new value, so the stored address stays unchanged
				// while it is checked.
				var address = new PnDnsAddress(dnsAddress.Container) {Value = newDnsAddress};

				var configObject = dnsAddress.Container.ConfigObject;
				var interfaces = configObject.ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(
					configObject.ConfigObject.CoreObject,
					"LinkNavigator",
					"GetInterfacesLocalExt"
					);

				var retVal = new List<string>();
				retVal.AddRange(address.CheckAgainstInterfaces(interfaces, configObject.ConfigObject.HwcnBasicsFacade));
				return retVal;
			}
		}
	}
}
