/*
 * Models one row of a sync-domain participants grid for a single PROFINET interface submodule. The
 * constructor stores the sync domain and interface, takes the IO connector that is passed in or
 * searches for one, and builds two property adapters on the interface's core object: one for the
 * sync role and one for the RT class. It then calls ReloadSettings, which fills the RT class data,
 * the current sync role, the selectable sync roles, the redundancy level and the DFP group. The
 * string properties CurrentRtClass and CurrentSyncType parse the text the grid sends back and
 * write it through the matching adapter only when the value has changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Internal.Framework;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA;
using Siemens.Welrator.HwConfiguration.PNFunctions.ReplicationManagement.Replication.DataElements;
using Siemens.Welrator.HwConfiguration.PNFunctions.ReplicationManagement.Replication.ParticipantReplication;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
	internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
	{
		internal partial class SyncDomainParticipantsGridItem
		{
			/// <summary>
			/// Used only by sync-role validation, which looks up the domain's "AcfSyncDomain" from
			/// it.
			/// </summary>
			private readonly IConfigBase m_SyncDomain;

			private readonly IConfigBase m_InterfaceSubmodule;

			/// <summary>
			/// Config object of the IO connector, or null when none was passed and FindConnector
			/// found none; Visible, the RT-class validation and ReloadSettings all branch on this
			/// null.
			/// </summary>
			private readonly IConfigObject m_IoConnector;

			private readonly string m_Name;

			/// <summary>
			/// Read by CurrentRtClass and by PrepareSyncRoles, which offers NOSYNC or the
			/// synchronized roles depending on whether it is NRT.
			/// </summary>
			private PnRtClass m_RtClass;

			/// <summary>
			/// Returned as-is by CurrentRtClass for DevIf rows instead of a single enum name.
			/// </summary>
			private string m_RtClassesText;

			private PnIrtSyncRole m_SyncRole;

			/// <summary>
			/// Only stored and returned here, through SetPreviousSyncRole and GetPreviousSyncRole.
			/// </summary>
			private PnIrtSyncRole m_PrevSyncRole;

			private readonly PnInterfaceType m_ItemType;

			private string m_RedundancyLevel;

			private string m_DfpGroup;

			/// <summary>
			/// Computed once in the constructor; PrepareSyncRoles uses it to decide whether a
			/// master interface may take IRT roles.
			/// </summary>
			private readonly bool m_IsPDevActivated;

			/// <summary>
			/// Rebuilt on every PrepareSyncRoles call, and replaced again when
			/// PrepareNonIrtDeviceSyncRoles gets a result.
			/// </summary>
			private Dictionary<PnIrtSyncRole, string> m_SupportedSyncRoles;

			/// <summary>
			/// Filled by PrepareNonIrtDeviceRtClasses only when its method call returns a value.
			/// </summary>
			private Dictionary<PnRtClass, string> m_SupportedRtClasses;

			private List<PnIrtSupportedSyncProtocols> m_SupportedSyncProtocols;

			private List<PnIoFrameClass> m_SupportedFrameClasses;

			private readonly ThinPropertyAdapter m_PropertyAdapterSyncRole;

			private readonly ThinPropertyAdapter m_PropertyAdapterRtClass;

			private readonly SyncDomainParticipantsViewData m_OwnerView;

			/// <summary>
			/// Same text as the PropertyName the constructor gives the RT-class adapter, which sets
			/// it with a literal.
			/// </summary>
			private const string m_RtClassChangedCommand = "RtClassChanged";

			private const string m_SyncRoleChangedCommand = "SyncRoleChanged";

			public IConfigBase InterfaceSubmodule => m_InterfaceSubmodule;

			public string Name => m_Name;

			internal PropertyAdapterBase RtClassAdapter => m_PropertyAdapterRtClass;

			internal PropertyAdapterBase SyncRoleAdapter => m_PropertyAdapterSyncRole;

			/// <summary>
			/// Every case returns true except one: a connector exists, the row is not DevIf, and
			/// the shared-access info says the device is assigned inside the project, belongs to an
			/// integrated shareable device and has a known assignment. Only then does the answer
			/// depend on whether the interface is assigned to this connector's core object.
			/// </summary>
			internal bool Visible
			{
				get
				{
					if (m_IoConnector == null)
					{
						return true;
					}
					if (m_ItemType == PnInterfaceType.DevIf)
					{
						return true;
					}
					ISharedAccessInfo sharedAccessInfo = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(InterfaceSubmodule);
					if (sharedAccessInfo.IsAssignedOutsideProject())
					{
						return true;
					}
					if (!sharedAccessInfo.BelongsToIntegratedShareableDevice)
					{
						return true;
					}
					if (sharedAccessInfo.IsUnknownAssignment(true))
					{
						return true;
					}
					return sharedAccessInfo.IsAssignedTo(m_IoConnector.ConfigObject.CoreObject, false);
				}
			}

			public string CurrentRtClass
			{
				// DevIf rows show their own text; for other rows, every class other than NRT and
				// RT_CLASS_1_DFP is shown as "IRT".
				get
				{
					if (m_ItemType == PnInterfaceType.DevIf)
					{
						return m_RtClassesText;
					}
					if (m_RtClass == PnRtClass.NRT)
					{
						return PnRtClass.NRT.ToString();
					}
					if (m_RtClass == PnRtClass.RT_CLASS_1_DFP)
					{
						return PnRtClass.RT_CLASS_1_DFP.ToString();
					}
					return PnRtClass.IRT.ToString();
				}
				set
				{
					// Only DevItf rows accept edits; for other item types the value is ignored.
					// Enum.Parse throws on text that is not a PnRtClass name.
					if (m_ItemType == PnInterfaceType.DevItf)
					{
						PnRtClass pnRtClass = (PnRtClass)Enum.Parse(typeof(PnRtClass), value, ignoreCase: true);
						if (m_RtClass != pnRtClass)
						{
							// Goes through the adapter, not the field, so the adapter's set
							// handler and validation run. The change check keeps an unchanged
							// selection from triggering them.
							m_PropertyAdapterRtClass.PropertyValue = pnRtClass;
						}
					}
				}
			}

			public string CurrentSyncType
			{
				get
				{
					return m_SyncRole.ToString();
				}
				set
				{
					// Unlike the RT class, any item type may change its sync role; unknown text
					// makes Enum.Parse throw.
					PnIrtSyncRole pnIrtSyncRole = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), value, ignoreCase: true);
					if (m_SyncRole != pnIrtSyncRole)
					{
						m_PropertyAdapterSyncRole.PropertyValue = pnIrtSyncRole;
					}
				}
			}

			public PnInterfaceType ItemType => m_ItemType;

			public bool IsPDevActivated => m_IsPDevActivated;

			public Dictionary<PnIrtSyncRole, string> SupportedSyncRoles => m_SupportedSyncRoles;

			public Dictionary<PnRtClass, string> SupportedRtClasses => m_SupportedRtClasses;

			public string RedundancyLevel => m_RedundancyLevel;

			public string DfpGroup => m_DfpGroup;

			public event ConfigObjectEventHandler RtClassChanged;

			public event ConfigObjectEventHandler SyncMasterChanged;

			/// <summary>
			/// Passes a null connector, so the main constructor falls back to FindConnector.
			/// </summary>
			public SyncDomainParticipantsGridItem(IConfigBase syncDomain, IConfigBase interfaceSubmodule, string name, PnInterfaceType itemType, SyncDomainParticipantsViewData view)
				: this(syncDomain, interfaceSubmodule, name, null, itemType, view)
			{
			}

			public SyncDomainParticipantsGridItem(IConfigBase syncDomain, IConfigBase interfaceSubmodule, string name, IConfigBase ioConnector, PnInterfaceType itemType, SyncDomainParticipantsViewData view)
			{
				m_SyncDomain = syncDomain;
				m_InterfaceSubmodule = interfaceSubmodule;
				m_IsPDevActivated = IsPdevParametrizationDecentral(interfaceSubmodule);
				// The PDEV flag is already set at this point; if neither the given connector nor a
				// search yields one, the field stays null.
				m_IoConnector = (ioConnector ?? FindConnector(interfaceSubmodule, itemType))?.ConfigObject;
				m_Name = name;
				m_ItemType = itemType;
				m_OwnerView = view;
				// Both adapters wrap the interface submodule's core object and use this row's get,
				// set, description and validation handlers.
				m_PropertyAdapterSyncRole = new ThinPropertyAdapter(this, m_InterfaceSubmodule.CoreObject);
				m_PropertyAdapterSyncRole.PropertyName = "SyncRoleChanged";
				m_PropertyAdapterSyncRole.GetHandler = GetHandlerSyncRole;
				m_PropertyAdapterSyncRole.SetHandler = SetHandlerSyncRole;
				m_PropertyAdapterSyncRole.PropertyType = typeof(PnIrtSyncRole);
				m_PropertyAdapterSyncRole.DescriptionProvider = ParticipantsGridDescriptionProvider;
				m_PropertyAdapterSyncRole.PropertyValidationValidateValue = SecondLevelValidationSyncRole;
				m_PropertyAdapterRtClass = new ThinPropertyAdapter(this, m_InterfaceSubmodule.CoreObject);
				m_PropertyAdapterRtClass.PropertyName = "RtClassChanged";
				m_PropertyAdapterRtClass.GetHandler = GetHandlerRtClass;
				m_PropertyAdapterRtClass.SetHandler = SetHandlerRtClass;
				m_PropertyAdapterRtClass.PropertyType = typeof(PnRtClass);
				m_PropertyAdapterRtClass.DescriptionProvider = ParticipantsGridDescriptionProvider;
				m_PropertyAdapterRtClass.PropertyValidationValidateValue = SecondLevelValidationRTClass;
				// Runs last, after the item type, connector and PDEV flag that PrepareSyncRoles
				// reads have all been assigned.
				ReloadSettings();
			}

			/// <summary>
			/// Always returns true. An NRT choice is marked as an error through errorInfo only when
			/// all of these hold: the interface is a decentral PDEV, its connector is a slave type,
			/// and one of its send-clock alignment followers is a SendClockAlignmentInterface.
			/// </summary>
			private bool SecondLevelValidationRTClass(object inputValue, ITypeDescriptorContext typeContext, global::System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
			{
				if ((PnRtClass)inputValue == PnRtClass.NRT && m_InterfaceSubmodule.IsDecentralPDEV() && m_IoConnector != null && m_IoConnector.AttributeAccess.GetAnyAttribute("IsSlaveType", new AttributeAccessCode(), defaultValue: false))
				{
					ISendClockAlignmentPeriphery sendClockAlignmentPeriphery = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(m_InterfaceSubmodule);
					if (sendClockAlignmentPeriphery == null)
					{
						return true;
					}
					if (sendClockAlignmentPeriphery.AlignmentFollowers.Any((ISendClockAlignmentPeriphery x) => x is SendClockAlignmentInterface))
					{
						errorInfo.ErrorDescription = string.Format(PNFunctions.Msg_ErrorAlignmentLeadingNotSynchronized, m_InterfaceSubmodule.GetName());
						errorInfo.ErrorState = ErrorState.Error;
						return true;
					}
				}
				return true;
			}

			/// <summary>
			/// A DevIf row looks for a connector flagged "IsMasterType", any other row for
			/// "IsSlaveType". The first match wins, the access code is reset before each read, and
			/// null is returned when there are no connectors or none match.
			/// </summary>
			private static IConfigObject FindConnector(IConfigBase interfaceSubmodule, PnInterfaceType itemType)
			{
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
				List<IConfigObject> ioConnectors = NavigationUtilities.GetIOConnectors(interfaceSubmodule);
				if (ioConnectors != null)
				{
					foreach (IConfigObject item in ioConnectors)
					{
						attributeAccessCode.Reset();
						string name = ((itemType == PnInterfaceType.DevIf) ? "IsMasterType" : "IsSlaveType");
						if (item.AttributeAccess.GetAnyAttribute(name, attributeAccessCode, defaultValue: false))
						{
							return item;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// RT-class data is prepared before the sync roles, which filter on m_RtClass. Without
			/// a connector, m_SyncRole keeps whatever value it already had before PrepareSyncRoles
			/// runs.
			/// </summary>
			public void ReloadSettings()
			{
				PrepareRtClasses();
				if (m_IoConnector != null)
				{
					m_SyncRole = PnAttributeUtility.GetAdjustedSyncRole(m_IoConnector);
				}
				PrepareSyncRoles();
				UpdateRedundancyLevel();
				UpdateDfpGroup();
			}

			/// <summary>
			/// Asks the interface to run "PrepareSyncronizationRoles"; a null return value leaves
			/// every field as it is.
			/// </summary>
			private void PrepareNonIrtDeviceSyncRoles()
			{
				IMethodData methodData = m_InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
				methodData.Name = "PrepareSyncronizationRoles";
				m_InterfaceSubmodule.BaseActions.CallMethod(methodData);
				if (methodData.ReturnValue == null)
				{
					return;
				}
				string syncRole = (string)methodData.Arguments["syncRole"];
				m_SyncRole = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), syncRole, ignoreCase: true);
				// This replaces the dictionary built by the caller, so the NOSYNC entry is
				// dropped. A returned "SYNCSLAVE" leaves only SYNCSLAVE; any role other than
				// master or slave leaves the dictionary empty.
				m_SupportedSyncRoles = new Dictionary<PnIrtSyncRole, string>();
				switch (m_SyncRole)
				{
				case PnIrtSyncRole.SYNCMASTER:
					m_SupportedSyncRoles.Add(m_SyncRole, PNFunctions.Heading_SyncMaster);
					break;
				case PnIrtSyncRole.SYNCSLAVE:
					m_SupportedSyncRoles.Add(m_SyncRole, PNFunctions.Heading_SyncSlave);
					break;
				}
			}

			/// <summary>
			/// Runs "PrepareTsnRtClasses" on the interface and copies its "supportedRtClasses"
			/// argument into a new dictionary; a null return value leaves m_SupportedRtClasses
			/// untouched.
			/// </summary>
			private void PrepareNonIrtDeviceRtClasses()
			{
				IMethodData methodData = m_InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
				methodData.Name = "PrepareTsnRtClasses";
				m_InterfaceSubmodule.BaseActions.CallMethod(methodData);
				if (methodData.ReturnValue != null)
				{
					IDictionary<PnRtClass, string> dictionary = (IDictionary<PnRtClass, string>)methodData.Arguments["supportedRtClasses"];
					m_SupportedRtClasses = new Dictionary<PnRtClass, string>();
					foreach (PnRtClass key in dictionary.Keys)
					{
						m_SupportedRtClasses.Add(key, dictionary[key]);
					}
				}
			}

			public PnIrtSyncRole GetSyncRole()
			{
				return m_SyncRole;
			}

			public PnIrtSyncRole GetPreviousSyncRole()
			{
				return m_PrevSyncRole;
			}

			public void SetPreviousSyncRole(PnIrtSyncRole prevSyncRole)
			{
				m_PrevSyncRole = prevSyncRole;
			}

			public PnRtClass GetRtClass()
			{
				return m_RtClass;
			}

			/// <summary>
			/// Returns false when the sync domain has no AcfSyncDomain; otherwise the result comes
			/// from SecondLevelValidationForSyncRole, checked against this row's connector.
			/// </summary>
			private bool SecondLevelValidationSyncRole(object inputValue, ITypeDescriptorContext typeContext, global::System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
			{
				bool result = false;
				AcfSyncDomain acfSyncDomain = ((IConfigObject)m_SyncDomain).AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;
				if (acfSyncDomain != null)
				{
					SecondLevelValidationForSyncRole secondLevelValidationForSyncRole = new SecondLevelValidationForSyncRole(acfSyncDomain);
					result = secondLevelValidationForSyncRole.SecondLevelValidationSyncRole(errorInfo, m_IoConnector);
				}
				return result;
			}

			private void PrepareSyncRoles()
			{
				// IRT roles are offered only when every condition below holds. The interface must
				// support PNIO_IRT. The frame classes must allow IRT: REDCLASSS2 or REDCLASSS3 for
				// DevIf, or IsIRTSupported for DevItf. And the interface must not be a master,
				// unless it is a DevIf without PDEV or a DevItf with PDEV.
				m_SupportedSyncRoles = new Dictionary<PnIrtSyncRole, string>();
				ICollection<PnIoFrameClass> frameClasses = ((m_ItemType == PnInterfaceType.DevIf) ? GetSupportedFrameClasses() : GetCommonFrameClasses());
				if (((m_ItemType == PnInterfaceType.DevIf) ? GetSupportedSyncProtocols() : GetCommonSyncProtocols()).Contains(PnIrtSupportedSyncProtocols.PNIO_IRT) && ((m_ItemType == PnInterfaceType.DevIf && (frameClasses.Contains(PnIoFrameClass.REDCLASSS2) || frameClasses.Contains(PnIoFrameClass.REDCLASSS3))) || (m_ItemType == PnInterfaceType.DevItf && Common.Utility.IsIRTSupported(m_IoConnector as IConfigBase, frameClasses))) && (!DeviceItemType.IsMaster(m_InterfaceSubmodule) || (m_ItemType == PnInterfaceType.DevIf && !m_IsPDevActivated) || (m_ItemType == PnInterfaceType.DevItf && m_IsPDevActivated)))
				{
					AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
					ICompositeAttribute anyAttribute = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtSyncRoleSupp/Enumerated", attributeAccessCode, null);
					// If the supported-roles attribute cannot be read, the method returns with an
					// empty dictionary. A child that is not a PnIrtSyncRole name makes Enum.Parse
					// throw, and a repeated child makes Add throw.
					if (attributeAccessCode.IsOkay)
					{
						foreach (ICompositeAttribute child in anyAttribute.Children)
						{
							PnIrtSyncRole pnIrtSyncRole = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), child.Value, ignoreCase: true);
							switch (pnIrtSyncRole)
							{
							case PnIrtSyncRole.NOSYNC:
								// For a DevItf row, NOSYNC is offered only at NRT and the other
								// roles only at a non-NRT class. For example, at NRT with children
								// NOSYNC and SYNCSLAVE, only NOSYNC is added.
								if (m_ItemType == PnInterfaceType.DevIf || m_RtClass == PnRtClass.NRT)
								{
									m_SupportedSyncRoles.Add(pnIrtSyncRole, PNFunctions.Heading_NotSynchronized);
								}
								break;
							// SYNCMASTER and REPEATER share the sync-master heading.
							case PnIrtSyncRole.SYNCMASTER:
							case PnIrtSyncRole.REPEATER:
								if (m_ItemType == PnInterfaceType.DevIf || m_RtClass != PnRtClass.NRT)
								{
									m_SupportedSyncRoles.Add(pnIrtSyncRole, PNFunctions.Heading_SyncMaster);
								}
								break;
							case PnIrtSyncRole.SYNCSLAVE:
								if (m_ItemType == PnInterfaceType.DevIf || m_RtClass != PnRtClass.NRT)
								{
									m_SupportedSyncRoles.Add(pnIrtSyncRole, PNFunctions.Heading_SyncSlave);
								}
								break;
							case PnIrtSyncRole.CLOCKFOLLOWER:
								if (m_ItemType == PnInterfaceType.DevIf || m_RtClass != PnRtClass.NRT)
								{
									m_SupportedSyncRoles.Add(pnIrtSyncRole, PNFunctions.Heading_SecondarySyncMaster);
								}
								break;
							}
						}
					}
					return;
				}
				// A row without IRT support starts with NOSYNC only, and
				// PrepareNonIrtDeviceSyncRoles may then replace that entry with a single role.
				m_SupportedSyncRoles.Add(PnIrtSyncRole.NOSYNC, PNFunctions.Heading_NotSynchronized);
				PrepareNonIrtDeviceSyncRoles();
			}
		}
	}
}
