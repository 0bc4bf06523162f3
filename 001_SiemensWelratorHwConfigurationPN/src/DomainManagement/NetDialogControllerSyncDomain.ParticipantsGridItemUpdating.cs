/*
 * Works out which real-time classes, RT class, redundancy text and DFP group a controller or
 * device interface shows in the sync domain participants grid, and handles changes of its sync
 * role. PrepareRtClasses fills m_SupportedRtClasses from the interface's frame class attribute and
 * sync protocols, and for devices from the frame classes shared with the controller, then calls
 * UpdateDeviceSpecificVariables. That method recomputes m_RtClass first, because
 * UpdateRedundancyLevel and UpdateDfpGroup both branch on it. SetHandlerSyncRole writes the new
 * role, raises SyncMasterChanged when the master may have changed, and reruns the device updates
 * before refreshing the property adapter. GetHandlerRtClass and GetHandlerSyncRole hand the cached
 * values back to the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.DataAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Editor.Helpers;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
	internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
	{
		#region Handling of several subclasses
		/// <summary>
		/// Subclass for a grid item of sync domain participant
		/// </summary>
		internal partial class SyncDomainParticipantsGridItem
		{
			#region Initialization

			/// <summary>
			/// Handling at start of grid item initialization
			/// </summary>
			private void PrepareRtClasses()
			{
				// A fresh map is built on every call; each key is an RT class and each value is
				// the heading text shown for it, so for a controller RT and IRT may share one
				// combined text.
				m_SupportedRtClasses = new Dictionary<PnRtClass, string>();

			    if (m_ItemType == PnInterfaceType.Controller)
				{
					// This is the filtered list: a controller keeps IRTFLEX only when
					// Utility.IsIRTflexEnabled allows it, so a controller with IRTFLEX but neither
					// IRT nor that enablement never reaches the IRT text branch.
					List<PnIoFrameClass> deviceFrameClasses = GetSupportedFrameClasses();
					// Set only inside the text loop below; it decides both the RT-only fallback
					// and whether an IRT entry is added.
					bool foundRtClasses = false;
					if (GetSupportedSyncProtocols().Contains(PnIrtSupportedSyncProtocols.SupportsRT_Class_3))
					{
						if (deviceFrameClasses.Contains(PnIoFrameClass.IRT) || deviceFrameClasses.Contains(PnIoFrameClass.IRTFLEX))
						{
                            // With PDev activated the loop is skipped, so foundRtClasses stays
                            // false and the controller falls back to RT only.
                            if (!m_IsPDevActivated)
                            {
                                AttributeAccessCode handlerResult = new AttributeAccessCode();
                                // The raw attribute is read again here instead of the filtered
                                // list, so the heading text reflects every child the interface
                                // reports.
                                ICompositeAttribute supportedFrameClasses = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", handlerResult, null);
                                if (handlerResult.IsOkay)
                                {
                                    // The text is rebuilt from empty; each heading is followed by
                                    // a comma that is trimmed after the loop.
                                    m_RtClassesText = String.Empty;
                                    foreach (ICompositeAttribute iConfigAttribute in supportedFrameClasses.Children)
                                    {
                                        // Values are converted as numbers here, unlike Enum.Parse
                                        // in GetSupportedFrameClasses, which also accepts names;
                                        // Convert.ToByte throws if a value is not a number in byte
                                        // range.
                                        PnIoFrameClass frameClass = (PnIoFrameClass)Convert.ToByte(iConfigAttribute.Value);
                                        switch (frameClass)
                                        {
                                            case PnIoFrameClass.RT:
                                                m_RtClassesText += PNFunctions.Heading_Rt + ",";
                                                break;
                                            case PnIoFrameClass.IRT:
                                            case PnIoFrameClass.IRTFLEX:
                                                {
                                                    // IRT and IRTFLEX share one heading and the flag
                                                    // keeps it from being appended twice. Example:
                                                    // children RT, IRT, IRTFLEX build the Rt heading, a
                                                    // comma, the Irt heading and a trailing comma, which
                                                    // is then trimmed.
                                                    if (!foundRtClasses)
                                                    {
                                                        m_RtClassesText += PNFunctions.Heading_Irt + ",";
                                                        foundRtClasses = true;
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(m_RtClassesText))
                                    {   
                                        // remove last comma of concatenated class string
                                        m_RtClassesText = m_RtClassesText.Substring(0, m_RtClassesText.Length - 1);
                                    }
                                }
                            }
					    }
					}

					// Reached by any controller whose IRT checks failed; the text is reset to the
					// RT heading alone, replacing anything the loop built.
					if (foundRtClasses == false)
					{
						PrepareNonIrtDeviceRtClasses();
                        m_RtClassesText = PNFunctions.Heading_Rt;
					}
                    // RT is added only when the key is absent, since Dictionary.Add throws on a
                    // duplicate key and the call above may have filled the map.
                    if (m_SupportedRtClasses.ContainsKey(PnRtClass.RT) == false)
                        m_SupportedRtClasses.Add(PnRtClass.RT, m_RtClassesText);

					// The IRT entry reuses the combined text, so both keys show the same heading
					// list.
					if (foundRtClasses)
						m_SupportedRtClasses.Add(PnRtClass.IRT, m_RtClassesText);
				}
				else if (m_ItemType == PnInterfaceType.Device)
				{
					// get common frameclasses
					List<PnIoFrameClass> commonFrameClasses = GetCommonFrameClasses();

					// A device without RT class 3 in its common sync protocols gets no entries
					// here, which leaves the map empty.
					if (GetCommonSyncProtocols().Contains(PnIrtSupportedSyncProtocols.SupportsRT_Class_3))
					{
                        // A master interface outside a PDev project is limited to RT even when IRT
                        // is possible.
                        if (Utility.IsIRTSupported(m_IoConnector as IConfigBase, commonFrameClasses))
                        {
                            // for a non-master interface or a device in pdev project
                            if (!DeviceItemType.IsMaster(m_InterfaceSubmodule) || m_IsPDevActivated)
                            {
                                foreach (PnIoFrameClass frameClass in commonFrameClasses)
                                {
                                    switch (frameClass)
                                    {
                                        case PnIoFrameClass.RT:
                                            // Dictionary.Add throws if RT was already added, so
                                            // the common list is expected to hold RT at most once.
                                            m_SupportedRtClasses.Add(PnRtClass.RT, PNFunctions.Heading_Rt);
                                            break;
                                        case PnIoFrameClass.IRT:
                                        case PnIoFrameClass.IRTFLEX:
                                            {
                                                // The IRT entry is added only once, and only when
                                                // the project compatibility major version is at
                                                // least 12; otherwise the device gets no IRT entry.
                                                if (
                                                    (!m_SupportedRtClasses.ContainsValue(PNFunctions.Heading_Irt)) &&
                                                    m_InterfaceSubmodule.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major >= 12)
                                                {
                                                    m_SupportedRtClasses.Add(PnRtClass.IRT, PNFunctions.Heading_Irt);
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                m_SupportedRtClasses.Add(PnRtClass.RT, PNFunctions.Heading_Rt);
                            }
                        }
                        else
						{
							// When IRT is not possible the device gets RT plus whatever
							// PrepareNonIrtDeviceRtClasses adds.
							m_SupportedRtClasses.Add(PnRtClass.RT, PNFunctions.Heading_Rt);
							PrepareNonIrtDeviceRtClasses();
						}
					}

					// Runs for every device whether or not entries were added, so m_RtClass, the
					// redundancy text and the DFP group follow the current connector.
					UpdateDeviceSpecificVariables();
				}
			}

			/// <summary>
			/// Check if PdevActivated for PN Device
			/// </summary>
			private bool IsPdevParametrizationDecentral(IConfigBase interfaceSubmodule)
			{
				AttributeAccessCode handlerResult = new AttributeAccessCode();
				// The attribute defaults to 0 when missing, which reads as not decentral; any
				// nonzero value returns true.
				uint pdevParameterMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", handlerResult, 0U);
				return pdevParameterMode != 0;
			}

			/// <summary>
			/// Get the supported sync protocols of this item.
			/// </summary>
			/// <returns></returns>
			private List<PnIrtSupportedSyncProtocols> GetSupportedSyncProtocols()
			{
				// Cached after the first read, so later changes to the attribute are not seen
				// through this method.
				if (m_SupportedSyncProtocols == null)
				{
					m_SupportedSyncProtocols = Utility.GetCompositeValue<PnIrtSupportedSyncProtocols>(m_InterfaceSubmodule, "PnIrtSupportedSyncProtocols"); 
				}
				return m_SupportedSyncProtocols;
			}
			
			/// <summary>
			/// Get the common sync protocols of this device.
			/// </summary>
			/// <returns></returns>
			private List<PnIrtSupportedSyncProtocols> GetCommonSyncProtocols()
			{
				// Controllers have no common protocols; callers must allow for null, as
				// UpdateDeviceRtClassVariables does with the null-conditional call.
				if (m_ItemType == PnInterfaceType.Controller)
				{
					return null;
				}

				// Not cached, so each call asks Utility again.
				return Utility.GetCommonSyncProtocols(m_InterfaceSubmodule);
			}

			/// <summary>
			/// Get the supported frame classes of this item.
			/// </summary>
			/// <returns></returns>
			private List<PnIoFrameClass> GetSupportedFrameClasses()
			{
				//the supported frame classes are possibly not yet set, so we evaluate it by our selves.
				if (m_SupportedFrameClasses == null)
				{
					// The list is created before reading, so a failed read leaves an empty list
					// cached and the attribute is not read again.
					m_SupportedFrameClasses = new List<PnIoFrameClass>();

					AttributeAccessCode handlerResult = new AttributeAccessCode();
					ICompositeAttribute supportedFrameClasses = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", handlerResult, null);
					if (handlerResult.IsOkay)
					{
						foreach (ICompositeAttribute iConfigAttribute in supportedFrameClasses.Children)
						{
							// Enum.Parse ignores case and throws if a value matches no
							// PnIoFrameClass member.
							PnIoFrameClass frameClass = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), iConfigAttribute.Value, true);
							// Devices keep every frame class; a controller keeps IRTFLEX only when
							// IRTflex is enabled on the interface, and keeps all other classes.
							if (m_ItemType == PnInterfaceType.Device || frameClass != PnIoFrameClass.IRTFLEX || Utility.IsIRTflexEnabled(m_InterfaceSubmodule))
							{
								m_SupportedFrameClasses.Add(frameClass);
							}
						}
					}
				}
				return m_SupportedFrameClasses;
			}

			/// <summary>
			/// Get the frame classes this device has in common with its controller.
			/// </summary>
			/// <returns></returns>
			private List<PnIoFrameClass> GetCommonFrameClasses()
			{
				List<PnIoFrameClass> commonFrameClasses = new List<PnIoFrameClass>();

				// Controllers return null before any lookup, so only device items get a list.
				if (m_ItemType == PnInterfaceType.Controller)
				{
					return null;
				}

				//get the controller of the device this interface belongs to
				IConfigBase device = NavigationUtilities.GetControllerOfDevice(m_InterfaceSubmodule);
				// Without a controller, or when its attribute cannot be read, the result is an
				// empty list, so later checks find neither IRT nor IRTFLEX.
				if (device != null)
				{
					AttributeAccessCode handlerResult = new AttributeAccessCode();
					ICompositeAttribute supportedFrameClasses = device.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", handlerResult, null);
					if (handlerResult.IsOkay)
					{
						foreach (ICompositeAttribute iConfigAttribute in supportedFrameClasses.Children)
						{
							PnIoFrameClass deviceFrameClass = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), iConfigAttribute.Value, true);
							// The result follows the controller's order and keeps only classes
							// this interface also supports; for example controller RT, IRT,
							// IRTFLEX against interface RT, IRT gives RT, IRT.
							if (GetSupportedFrameClasses().Contains(deviceFrameClass))
							{
								commonFrameClasses.Add(deviceFrameClass);
							}
						}
					}
				}
				return commonFrameClasses;
			}
			#endregion

			#region Updating functions
			/// <summary>
			///  Updates the device specific member variables
			/// </summary>
			private void UpdateDeviceSpecificVariables()
			{
				// Order matters: the redundancy and DFP updates read m_RtClass, so the RT class is
				// computed first.
				UpdateDeviceRtClassVariables();
				UpdateRedundancyLevel();
				UpdateDfpGroup();
			}

			private void UpdateDeviceRtClassVariables()
			{            
                // For a controller GetCommonSyncProtocols returns null, the comparison is false
                // and the diagnostic repeater branch below runs.
                if (GetCommonSyncProtocols()?.Contains(PnIrtSupportedSyncProtocols.SupportsRT_Class_3) == true)
                {
                    bool supportsIrt;
                    bool supportsIrtFlex;
                    List<PnIoFrameClass> commonFrameClasses = GetCommonFrameClasses();

                    //Step1: Check supported frame classes 
                    supportsIrt = commonFrameClasses.Contains(PnIoFrameClass.IRT);
                    supportsIrtFlex = commonFrameClasses.Contains(PnIoFrameClass.IRTFLEX);

                    // Without a connector m_RtClass keeps its previous value.
                    if (m_IoConnector == null)
                    {
                        return;
                    }

                    // The connector's configured frame class is used, with 1 as the fallback when
                    // the attribute is missing.
                    PnIoFrameClass frameClass = (PnIoFrameClass)(int)m_IoConnector.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", new AttributeAccessCode(), 1L);
                    // The role comes from the connector through PnAttributeUtility rather than
                    // from m_SyncRole.
                    PnIrtSyncRole syncRole = PnAttributeUtility.GetAdjustedSyncRole(m_IoConnector);
                    //Step2: Match supported frame classes to R1/R2/R3
                    //Only IRT supported
                    if (supportsIrt && !supportsIrtFlex)
                    {
                        // Example: an IRT-only device with role Off gives R1 even if the connector
                        // is set to IRT; any other role with a non-RT frame class gives R3.
                        if (frameClass == PnIoFrameClass.RT || syncRole == PnIrtSyncRole.Off)
                        {
                            m_RtClass = PnRtClass.R1;
                            return;
                        }
                        m_RtClass = PnRtClass.R3;
                        return;
                    }
                    //Only IRTflex supported
                    if (!supportsIrt && supportsIrtFlex)
                    {
                        if (frameClass == PnIoFrameClass.RT)
                        {
                            m_RtClass = PnRtClass.R1;
                            return;
                        }
                        // With IRTflex only, any role other than Off gives R2 and role Off falls
                        // back to R1.
                        m_RtClass = syncRole != PnIrtSyncRole.Off ? PnRtClass.R2 : PnRtClass.R1;
                        return;
                    }
                    //IRT and IRTflex supported
                    if (supportsIrt && supportsIrtFlex)
                    {
                        // With both supported the connector's frame class decides: IRT gives R3
                        // whatever the role, and an unmatched class returns without changing
                        // m_RtClass.
                        switch (frameClass)
                        {
                            case PnIoFrameClass.RT:
                                m_RtClass = PnRtClass.R1;
                                return;
                            case PnIoFrameClass.IRTFLEX:
                                m_RtClass = syncRole != PnIrtSyncRole.Off ? PnRtClass.R2 : PnRtClass.R1;
                                return;
                            case PnIoFrameClass.IRT:
                                m_RtClass = PnRtClass.R3;
                                return;
                            default:
                                return;
                        }
                    }

                    //default
                    m_RtClass = PnRtClass.R1;
                }
                else
                {
                    //Handle Diag Repeater behaviour
                    if (m_IoConnector == null)
                    {
                        return;
                    }
                    PnIoFrameClass frameClass = (PnIoFrameClass)(int)m_IoConnector.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", new AttributeAccessCode(), 1L);
                    // Only the two diagnostic repeater frame classes give R4; every other class,
                    // including the fallback, gives R1.
                    if (frameClass == PnIoFrameClass.DIAGNOSTICREPEATER_I || frameClass == PnIoFrameClass.DIAGNOSTICREPEATER_T)
                    {
                        m_RtClass = PnRtClass.R4;
                    }
                    else
                    {
                        m_RtClass = PnRtClass.R1;
                    }
                }
            }

			/// <summary>
			/// Set the syncmaster of the sync domain if supported.
			/// </summary>
			/// <param name="syncDomain">Sync domain</param>
			/// <param name="controllerInterface">Controller interface</param>
			private void SetIrtSyncMaster(IAcfSyncDomain syncDomain, IConfigBase controllerInterface)
			{
				// An existing master is never replaced, and with no controller interface nothing
				// happens.
				if (syncDomain.SyncMaster == null && controllerInterface != null)
				{
					syncDomain.AssignAsSyncMaster(controllerInterface, PnInterfaceType.Controller); 
				}
			}


			/// <summary>
			/// update redundancy level.
			/// </summary>
			private void UpdateRedundancyLevel()
			{
				// Cleared first, so every early return leaves empty text.
				m_RedundancyLevel = string.Empty;

				// Controllers and non-R3 devices go on only when the interface is a DX interface;
				// R3 devices always go on.
				if (m_ItemType == PnInterfaceType.Controller || m_RtClass != PnRtClass.R3)
				{
					if (PnDxUtility.IsDxInterface(m_InterfaceSubmodule.CoreObject) == false)
					{
						return;
					}
				}

				List<uint> values = PnAttributeUtility.GetDeviceRedundancyLevelsOfInterface(m_InterfaceSubmodule);
				// Checked here because Max throws on an empty sequence.
				if (values.Count == 0)
				{
					return;
				}

				//get highest value (partial or full)
				PnIrtMrpdRedundancyLevel currRedundancyLevel = (PnIrtMrpdRedundancyLevel)values.Select(l => l).Max();
				
				// NotSupported gives empty text rather than a label.
				if (currRedundancyLevel == PnIrtMrpdRedundancyLevel.NotSupported)
				{
					return;
				}

				m_RedundancyLevel = GetRedundandancyLevel(currRedundancyLevel);
			}

			/// <summary>
			/// Get redundancy level text
			/// </summary>
			/// <param name="redundancyLevel">Redundancy level input</param>
			/// <returns>Redundancy level</returns>
			private string GetRedundandancyLevel(PnIrtMrpdRedundancyLevel redundancyLevel)
			{
				string redundandancyLevel;
				// Each known level maps to a localized text from the PNFunctions resources; any
				// other value, including NotSupported, gives an empty string.
				switch (redundancyLevel)
				{
					case PnIrtMrpdRedundancyLevel.Full:
						redundandancyLevel = new MultiLanguageString("Text_Redundancy_Full", typeof(PNFunctions)).ToString();
						break;
					case PnIrtMrpdRedundancyLevel.None:
						redundandancyLevel = new MultiLanguageString("Text_Redundancy_No", typeof(PNFunctions)).ToString();
						break;
					case PnIrtMrpdRedundancyLevel.Partial:
						redundandancyLevel = new MultiLanguageString("Text_Redundancy_Partial", typeof(PNFunctions)).ToString();
						break;
					default:
						redundandancyLevel = string.Empty;
						break;
				}
				return redundandancyLevel;
			}

			/// <summary>
			/// Update Dfp group.
			/// </summary>
			private void UpdateDfpGroup()
			{
				// The DFP group is shown only for R3 devices; controllers and other classes get
				// empty text.
				if (m_ItemType == PnInterfaceType.Controller || m_RtClass != PnRtClass.R3)
				{
					m_DfpGroup = String.Empty;
					return;
				}

				AttributeAccessCode handlerDfpGroup = new AttributeAccessCode();
				uint dfpGroup = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIrtPackgroupNumber", handlerDfpGroup, 0U);
				// A group number of 0, which is also the default when the attribute is missing,
				// shows as empty; for example 3 shows as "3".
				m_DfpGroup = dfpGroup == 0 ? String.Empty : dfpGroup.ToString();
			}

			/// <summary>
			/// This function handles setting of Sync Role.
			/// </summary>
			/// <remarks>
			/// This function contains logic for both device and interface submodules.
			/// </remarks>
			private void SetHandlerSyncRole(PropertyAdapterBase adapter, object value)             
			{
				IAcfSyncDomain syncDomainAcf = null;
				// Enum.Parse ignores case and throws if the value's text is not a PnIrtSyncRole
				// name or number.
				PnIrtSyncRole workRole = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), value.ToString(), true);

				if (m_SyncDomain != null)
				{
					// With no sync domain syncDomainAcf stays null, and master roles then cannot
					// be set.
					syncDomainAcf = m_SyncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
				}

				// Master roles go through the domain ACF only: the attribute is not written here,
				// and m_SyncRole and the event change only when AssignAsSyncMaster returns true.
				if (workRole == PnIrtSyncRole.Master || workRole == PnIrtSyncRole.Master_Alone)
				{
					//set master
					if (syncDomainAcf != null && syncDomainAcf.AssignAsSyncMaster(m_InterfaceSubmodule, m_ItemType))
					{
						m_SyncRole = workRole;
						SyncMasterChanged?.Invoke(this, null);
					}
				}
				else
				{
					// set the attribute, not the member variable directly, this forces invalidation of the domain realization
					m_IoConnector.AttributeAccess.SetAnyAttribute("PnIrtSyncRole", Convert.ToByte(workRole));

                    // Called before m_SyncRole is overwritten, so it receives the old role that
                    // GetPreviousSyncRole reads below.
                    SetPreviousSyncRole(m_SyncRole);
                    m_SyncRole = workRole;

					// PnIrtSyncRole.Master no longer supported but still needed for project compatibility
					bool isMasterType = m_IoConnector.AttributeAccess.GetAnyAttribute("IsMasterType", new AttributeAccessCode(), false);
					// A null syncDomainAcf makes SyncMaster compare as null, so Slave_Alone or Off
					// without any domain also counts here.
					bool masterWithoutChange = (m_SyncRole == PnIrtSyncRole.Slave_Alone && syncDomainAcf?.SyncMaster == null) || (m_SyncRole == PnIrtSyncRole.Off && syncDomainAcf?.SyncMaster == null);
					// The event fires when the interface leaves a master role, when it becomes
					// Slave_Alone or Off with no master, or when a master-type connector is in a
					// domain that has a master.
					if (((GetPreviousSyncRole() == PnIrtSyncRole.Master || GetPreviousSyncRole() == PnIrtSyncRole.Master_Alone) || masterWithoutChange || (isMasterType && (syncDomainAcf?.SyncMaster != null))))
					{
						SyncMasterChanged?.Invoke(this, null);
					}

                    if (m_SyncRole == PnIrtSyncRole.Slave_Alone && syncDomainAcf != null) // set sendclock factor only when Role is ALONE
                    {
                        SetSendClockFactorOfSlave(syncDomainAcf.SendClockFactor);
                    }
                }

				// Device RT class, redundancy text and DFP group depend on the sync role, so they
				// are recomputed after every change.
				if (m_ItemType == PnInterfaceType.Device)
				{
					UpdateDeviceSpecificVariables();
				}

                // Increase SLC-counters according to sendClock per SyncRole change.
                IncreaseSlcCounters();

                // Refresh Values Of Property Declaration
                adapter.Refresh(PropertyChangedReason.All, false);
			}

            /// <summary>
            /// Set Send Clock Factor Of Slave according to that of Sync Domain when Sync Domain exists.
            /// </summary>
            private void SetSendClockFactorOfSlave(int sendClockFactorDomain)
            {
                // A factor of zero or less leaves the IO system's send clock untouched.
                if (sendClockFactorDomain > 0)
                {
                    Utility.SetSendClockIosystem(InterfaceSubmodule.ConfigObject, sendClockFactorDomain);
                }
            }

            #endregion

            #region Handling functions
            private object GetHandlerRtClass(PropertyAdapterBase info)
			{	
				// R1 and R4 are returned as they are; every other value, such as R2 or R3, is
				// shown as the combined R23.
				if (m_RtClass == PnRtClass.R1)
				{
                    return PnRtClass.R1;
				}
				if (m_RtClass == PnRtClass.R4)
				{
					return PnRtClass.R4;
				}
                return PnRtClass.R23;
			}

			/// <summary>
			/// Get Sync Role
			/// </summary>
			/// <param name="info">Property adapter base</param>
			/// <returns>Sync role</returns>
			private object GetHandlerSyncRole(PropertyAdapterBase info)
			{
				// Returns the role cached by SetHandlerSyncRole without re-reading the connector
				// attribute.
				return m_SyncRole;
			}
			#endregion
		}
        #endregion
    }
}
