/*
 * Acts as the ACF of an MRP interconnection domain. On initialization it makes sure the domain has
 * an interconnection ID and a partly-outside-project flag, choosing the lowest ID not held by
 * other interconnection domains on the same subnet. Editing runs in two steps: EditInit records
 * read-only mode and registers EditMain, and EditMain then builds the property-page nodes and
 * initializes the dialog controller. CheckConsistency runs an ordered chain of checks over the
 * domain's participants and reports failures on the linked subnet. It then checks each
 * interconnected MRP ring for devices that lack interconnection-forwarder support. InitAcf and
 * both edit steps do nothing while the MRP interconnection feature flag is off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Definitions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Properties;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.SubModules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Location;
using Siemens.Welrator.HwConfiguration.PNFunctions.Compatibility;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Extensions;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
   /// <summary>
   /// Registered under the name AcfMediaRedInterconnectionDomain, which
   /// GetNextAvailableMrpInterconnectionId uses to find this same ACF on sibling domains.
   /// </summary>
   [Acf("AcfMediaRedInterconnectionDomain", 19, 0, 0, 0)]
   internal class AcfMediaRedInterconnectionDomain: AcfDomain, IAcfMediaRedInterconnectionDomain, IAcf
   {
      #region Constructor
      public AcfMediaRedInterconnectionDomain(IAcfInfo acfInfo) : base(acfInfo) { }

      #endregion

      #region Internal variables

      /// <summary>
      /// Set by EditInit from the ReadOnly custom argument and read by EditMain when it creates the
      /// dialog controller, so EditInit must run first for the value to match the current edit; it
      /// keeps its last value between edits.
      /// </summary>
      private bool m_IsReadOnly = false;
      #endregion

      #region IAcf implementation
      /// <summary>
      /// The feature check comes before the null check, so with the feature disabled a null manager
      /// is accepted silently and neither the base initialization nor InitAttributes runs.
      /// </summary>
      public override void InitAcf(IAcfManager mgr)
      {
         if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
         {
            return;
         }
         if (mgr == null)
         {
            throw new ArgumentNullException("mgr");
         }
         base.InitAcf(mgr);
         InitAttributes();
      }
      #endregion

      /// <summary>
      /// Read from the PnMrpInterconnId attribute that InitAttributes creates; used by the ID range
      /// check and its message, and by sibling domains when they choose a free ID.
      /// </summary>
      public UInt16 MrpInterconnectionId
      {
         get
         {
            return ConfigObject.AttributeAccess.GetAnyAttribute<UInt16>("PnMrpInterconnId");
         }
      }

      public string MrpInterconnectionName
      {
         get
         {
            return ConfigObject.AttributeAccess.GetAnyAttribute<String>("Name");
         }
      }

      #region Action: Edit

      /// <summary>
      /// Only property-page edits (PropertyPage or EmbeddedPropertyPage) go on; any other edit
      /// mode, a non-edit action or a disabled feature leaves EditMain unregistered.
      /// </summary>
      internal void EditInit(object sender, ActionInitEventArgs eventArgs)
      {
         if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
         {
            return;
         }
         IEditActionData data = eventArgs.ActionData as IEditActionData;

         if (data == null)
         {
            return;
         }

         if (data.EditMode != "PropertyPage" && data.EditMode != "EmbeddedPropertyPage")
         {
            return;
         }

         // A missing or non-boolean ReadOnly argument yields false, so the page is editable unless
         // read-only is explicitly requested.
         m_IsReadOnly = data.CustomArguments["ReadOnly"] as bool? ?? false;

         eventArgs.ActionManager.RegisterForStep((int)EditStepId.ExplicitExecution, EditMain);
      }

      /// <summary>
      /// Runs at the explicit-execution step registered by EditInit.
      /// </summary>
      private void EditMain(int sequenceNumber, IActionData data)
      {
         if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
         {
            return;
         }
         if (!(data is IEditActionData))
         {
            return;
         }

         IEditActionData editActionData = (IEditActionData)data;

         // A domain that is deleted or being deleted is skipped before the action is marked
         // handled, so the edit stays unhandled here.
         if (ConfigObject != null)
         {
            if (ConfigObject.CoreObject.IsDeleted || ConfigObject.CoreObject.IsDeleting)
               return;
         }
         
         // Handled is set before the container check, so the action counts as handled even when no
         // ConfigPropertyContainer is available and nothing is built.
         editActionData.Handled = true;
         // The dialog controller needs the working-context service provider that the caller
         // supplies in CustomArguments.
         IServiceProvider serviceProvider = (IServiceProvider)editActionData.CustomArguments["WorkingContextProvider"];

         // The controller is disposed when the block ends, on every return path including the
         // early return for a missing container.
         using (NetDialogControllerMrpInterconnectionDomain controller = new NetDialogControllerMrpInterconnectionDomain(this, serviceProvider, m_IsReadOnly))
         {
            ConfigPropertyContainer container = editActionData.PropertyContainer as ConfigPropertyContainer;
            if(container == null)
            {
               return;
            }
            MrpInterconnectionDomainPvcXmlBuilder xmlBuilder = new MrpInterconnectionDomainPvcXmlBuilder(this);

            if (container.ParameterUI != null)
            {
               // Example: a domain numbered 3 gives the target key
               // secMrpInterconnection_3.MrpInterconnectionDomainParticipantsContainerTargetId. If
               // the parameter UI already holds that key, the nodes were built earlier, and
               // neither node creation nor controller initialization is repeated.
               int domainId = DomainManagementUtility.GetNumberOfDomain(ConfigObject, DomainName);
               string propName = @"secMrpInterconnection_" + domainId.ToString();
               if (!container.ParameterUITargets.ContainsKey(propName + ".MrpInterconnectionDomainParticipantsContainerTargetId"))
               {
                  xmlBuilder.CreateDomainNodes(container.ParameterUI);
                  // The controller is initialized only after the nodes exist, so it works on the
                  // freshly built parameter UI.
                  controller.Initialize(editActionData);
               }
            }
         }
      }

      #endregion

      /// <summary>
      /// Each attribute is first queried with an access code; a failed query means the attribute
      /// does not exist yet, so it is added. Existing values are kept, so initializing again does
      /// not change an ID that was already assigned.
      /// </summary>
      private void InitAttributes()
      {
         AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
         ConfigObject.AttributeAccess.GetAnyAttribute<UInt16>("PnMrpInterconnId", attributeAccessCode);
         if (!attributeAccessCode.IsOkay)
         {
            ConfigObject.AttributeAccess.AddAnyAttribute<UInt16>("PnMrpInterconnId", "PnMrpInterconnId");
            // A new domain gets the lowest ID unused on its subnet at the moment it is created.
            ConfigObject.AttributeAccess.SetAnyAttribute<UInt16>("PnMrpInterconnId", GetNextAvailableMrpInterconnectionId());
         }
         // GetNew supplies the access code for the second query, so its status is judged on its
         // own rather than on the first query's result.
         ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnMrpInterconnPartlyOutsideProject", attributeAccessCode.GetNew());
         if (!attributeAccessCode.IsOkay)
         {
            ConfigObject.AttributeAccess.AddAnyAttribute<bool>("PnMrpInterconnPartlyOutsideProject", "PnMrpInterconnPartlyOutsideProject");
         }
      }

      /// <summary>
      /// Collects the IDs of every domain on this domain's subnet whose PnDomainType marks it as an
      /// MRP interconnection domain and that carries this ACF, then returns the smallest value from
      /// 0 upward not among them. Example: IDs 0, 1 and 3 in use give 2, and no IDs in use give 0.
      /// If every value from 0 to 65534 is taken, FirstOrDefault falls back to 0.
      /// </summary>
      private UInt16 GetNextAvailableMrpInterconnectionId()
      {
         List<int> availableDomainIds = new List<int>();

         foreach(IConfigObject domain in ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet).LinkAccess.GetObjectCollection(SubnetData.Domains))
         {
            if (domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType") == (byte)PnDomainType.MrpInterconnectionDomain)
            {
               AcfMediaRedInterconnectionDomain mrpInterconnectionDomain = 
                  domain.AcfManager.GetAcfByName("AcfMediaRedInterconnectionDomain") 
                  as AcfMediaRedInterconnectionDomain;
               
               if (mrpInterconnectionDomain != null)
                  availableDomainIds.Add(mrpInterconnectionDomain.MrpInterconnectionId);
            }
         }

         return (UInt16)Enumerable.Range(0, UInt16.MaxValue).Except(availableDomainIds).FirstOrDefault();
      }

      /// <summary>
      /// Links the submodule under InterfaceSubmodules. Through an existing link collection it is
      /// added only when not already present; otherwise the link is added on the core object
      /// directly. The result is true on every path that does not throw.
      /// </summary>
      public bool AddMRPInterconnectionParticipant(IConfigBase submodule)
      {
         if (submodule == null)
            throw new ArgumentNullException("submodule");

         using (IConfigLinkCollection linkCollection = ConfigObject.LinkAccess.GetLinkCollection(DomainData.InterfaceSubmodules))
         {
            if (linkCollection != null)
            {
               if (!linkCollection.Contains(submodule))
               {
                  linkCollection.Add(submodule);
               }
            }
            else
            {
               // With no collection available, the link is added without a duplicate check.
               ConfigObject.CoreObject.AddLink(DomainData.InterfaceSubmodules, submodule.CoreObject);
            }
         }

         return true;
      }

      /// <summary>
      /// A domain without participants gets no message from this class. The checks run in a fixed
      /// order, and up to the domain-ID check each failure reports one message at the domain's
      /// header location, marks the linked subnet with an error and stops. Later checks can
      /// therefore assume the earlier ones passed; for example, the role and position checks rely
      /// on there being four active participants.
      /// </summary>
      protected override void CheckConsistency(ICheckConsistencyMethodData checkData)
      {
         if (checkData == null)
         {
            throw new ArgumentNullException("checkData");
         }
         base.CheckConsistency(checkData);

         if (Participants.Count == 0)
            return;
         var mrpInterconnectionDomains = Participants;

         var locationNavigator = GetLocationNavigator();

         IConfigBase mainIoSystem = ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet);
         // Example: three participants report the count-not-four error with 3 as its argument.
         if (!AreThereExactlyFourMRPIcParticipants(mrpInterconnectionDomains))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnId", checkData, "CC_ERROR_MRP_INTERCONNECTION_PARTICIPANTS_COUNT_NOT_EQUAL_TO_FOUR", locationNavigator, mrpInterconnectionDomains.Count.ToString());
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         if (!AreAllMRPIcParticipantsActive(mrpInterconnectionDomains, out var numberOfActiveMrpIcParticipants))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnId", checkData, "CC_ERROR_MRP_INTERCONNECTION_ACTIVE_PARTICIPANTS_COUNT_NOT_EQUAL_TO_FOUR", locationNavigator, numberOfActiveMrpIcParticipants.ToString());
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         if (!AreAllMRPIcRolesUnique(mrpInterconnectionDomains, out var namesOfTheNonUniqueMrpInterconnectionRoles))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnSelectedRole", checkData, "CC_ERROR_MRP_INTERCONNECTION_ROLES_NOT_UNIQUE", locationNavigator, string.Join(", ", namesOfTheNonUniqueMrpInterconnectionRoles));
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         // The participants' interfaces must sit, as active members, in exactly two distinct MRP
         // rings; the message arguments give how many rings were found and their names.
         if (!AreThereExactlyTwoInterconnectedMRPRings(mrpInterconnectionDomains, out var interconnectedMrpRings))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnSelectedRole", checkData, "CC_ERROR_MRP_INTERCONNECTION_INVALID_NUMBER_OF_INTERCONNECTED_MRP_RINGS", locationNavigator, interconnectedMrpRings.Count.ToString(), string.Join(", ", interconnectedMrpRings));
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         if (!ArePortSubmodulesMRPIcCapable(mrpInterconnectionDomains, out var portsWithoutMrpIcSupport))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnSelectedRole", checkData, "CC_ERROR_MRP_INTERCONNECTION_NOT_SUPPORTED_PORT", locationNavigator, portsWithoutMrpIcSupport.Count.ToString(), string.Join(", ", portsWithoutMrpIcSupport));
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         if (!AreInterfaceSubmodulesMRPIcCapable(mrpInterconnectionDomains, out var interfacesWithoutMrpIcSupport))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnSelectedRole", checkData, "CC_ERROR_MRP_INTERCONNECTION_NOT_SUPPORTED_INTERFACE", locationNavigator, interfacesWithoutMrpIcSupport.Count.ToString(), string.Join(", ", interfacesWithoutMrpIcSupport));
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         if (!AreStartDelayValuesOfPcAndPccTheSame(mrpInterconnectionDomains, out var startDelayValuesOfPCAndPCC))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnSelectedRole", checkData, "CC_ERROR_MRP_INTERCONNECTION_START_DELAYS_ARE_NOT_SAME", locationNavigator, string.Join(", ", startDelayValuesOfPCAndPCC.ToArray()));
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         // PM and PC must be on the same ring, and the next check requires the same of PCC and
         // SCC.
         if (!AreMRPIcParticipantsPositionedProperly(mrpInterconnectionDomains, PnMrpInterconnectionRole.PM, PnMrpInterconnectionRole.PC))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnSelectedRole", checkData, "CC_ERROR_MRP_INTERCONNECTION_INVALID_PARTICIPANT_POSITION_MNG_AND_PC", locationNavigator);
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         if (!AreMRPIcParticipantsPositionedProperly(mrpInterconnectionDomains, PnMrpInterconnectionRole.PCC, PnMrpInterconnectionRole.SCC))
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnSelectedRole", checkData, "CC_ERROR_MRP_INTERCONNECTION_INVALID_PARTICIPANT_POSITION_PCC_AND_SCC", locationNavigator);
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         if (!IsDomainIdInThePermittedRange())
         {
            SetCheckConsistencyMessageWithLocation("PnMrpInterconnId", checkData, "CC_ERROR_MRP_INTERCONNECTION_INVALID_DOMAIN_ID", locationNavigator, MrpInterconnectionId.ToString());
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            return;
         }

         // Unlike the earlier checks this one does not return, so the forwarder checks below still
         // run after a name error.
         if (!IsDomainNameValid(out var invalidMrpInterconnectionDomainName))
         {
            SetCheckConsistencyMessageWithLocation("Name", checkData, "CC_ERROR_MRP_INTERCONNECTION_INVALID_DOMAIN_NAME", locationNavigator, MrpInterconnectionName, invalidMrpInterconnectionDomainName);
            checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
         }

         // Each ring reached by the participants is checked separately and may add its own
         // message.
         foreach (var interconnectedMrpRing in InterconnectedMrpRings(mrpInterconnectionDomains))
         {
            if (!AreAllDevicesInTheMRPRingsInterconnectionForwarder(interconnectedMrpRing, out var interfacesNotMrpInterconnectionForwarderInMrpRings))
            {
               SetCheckConsistencyMessageWithLocation("PnMrpInterconnSupported", checkData, "CC_ERROR_MRP_INTERCONNECTION_FORWARDER_NOT_SUPPORTED", locationNavigator, interconnectedMrpRing.GetName(), string.Join(", ", interfacesNotMrpInterconnectionForwarderInMrpRings));
               checkData.SetReturnCode(mainIoSystem, ActionReturnCode.Error);
            }
         }
      }

      /// <summary>
      /// Example: domain number 3 gives the header secMrpInterconnection_3_MainHeader, which is
      /// looked up in the linked subnet's LogicalNet view.
      /// </summary>
      private ILocationNavigator GetLocationNavigator()
      {
         string domainName = ConfigObject.GetName();
         int domainId = DomainManagementUtility.GetNumberOfDomain(ConfigObject, domainName);
         string headerName = string.Format("{0}{1}", "secMrpInterconnection_", domainId.ToString()) + "_MainHeader";
         return ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet).GetLocationNavigator("LogicalNet", headerName);
      }

      /// <summary>
      /// The last participant holding each role wins, and a role not found leaves its delay at 0.
      /// Both values go into the output list in PC, PCC order for the message. Example: PC 100 and
      /// PCC 100 pass; PC 100 with no PCC gives [100, 0] and fails, because a zero delay never
      /// counts as matching.
      /// </summary>
      private bool AreStartDelayValuesOfPcAndPccTheSame(IEnumerable participants, out List<string> startDelayValuesOfPCAndPCC)
      {
         UInt16 startDelayOfPc = 0;
         UInt16 startDelayOfPcc = 0;
         startDelayValuesOfPCAndPCC = new List<string>();

         foreach (IConfigObject participant in participants)
         {
            switch (participant.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole"))
            {
               case (uint)PnMrpInterconnectionRole.PC:
                  startDelayOfPc = (UInt16)participant.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnStartDelay");
                  break;
               case (uint)PnMrpInterconnectionRole.PCC:
                  startDelayOfPcc = (UInt16)participant.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnStartDelay");
                  break;
            }
         }
         startDelayValuesOfPCAndPCC.Add(startDelayOfPc.ToString());
         startDelayValuesOfPCAndPCC.Add(startDelayOfPcc.ToString());

         return (startDelayOfPc != 0 && startDelayOfPcc != 0 && startDelayOfPc == startDelayOfPcc);
      }

      /// <summary>
      /// Each participant's own PnPortMrpInterconnSupported flag is read, so participants are
      /// handled as port submodules; unsupported ones are named by GetACCName.
      /// </summary>
      private bool ArePortSubmodulesMRPIcCapable(IEnumerable participants, out List<string> portsWithoutMrpIcSupport)
      {
         portsWithoutMrpIcSupport = new List<string>();

         foreach (IConfigObject participant in participants)
         {
            if (!participant.AttributeAccess.GetAnyAttribute<bool>("PnPortMrpInterconnSupported"))
            {
               portsWithoutMrpIcSupport.Add(participant.GetACCName());
            }
         }

         return portsWithoutMrpIcSupport.Count == 0;
      }

      /// <summary>
      /// Checks the interface that owns each participant port and names failures with the
      /// container-qualified interface name; two ports on one interface can list that interface
      /// twice.
      /// </summary>
      private bool AreInterfaceSubmodulesMRPIcCapable(IEnumerable participants, out List<string> interfacesWithoutMrpIcSupport)
      {
         interfacesWithoutMrpIcSupport = new List<string>();
         foreach (var participant in participants)
         {
            var participantInterface = ((IConfigObject)participant).GetInterfaceFromPort();
            if (!participantInterface.AttributeAccess.GetAnyAttribute<bool>("PnMrpInterconnSupported"))
            {
               interfacesWithoutMrpIcSupport.Add(participantInterface.ConfigObject.GetNameWithContainer());
            }
         }
         return interfacesWithoutMrpIcSupport.Count == 0;
      }

      /// <summary>
      /// A ring counts only if domain instance 1 of the port's interface exists and the interface
      /// has an MRP role selected; each ring object is kept once. Example: four ports on rings A,
      /// A, B and B give [A, B] and pass, while all four on A give [A] and fail.
      /// </summary>
      private bool AreThereExactlyTwoInterconnectedMRPRings(IEnumerable participants, out List<string> interconnectedMrpRings)
      {
         List<IConfigObject> distinctMrpRingContainingPorts = new List<IConfigObject>();
         
         interconnectedMrpRings = new List<string>();

         foreach (IConfigObject participant in participants)
         {
            IConfigObject participantInterface = participant.GetInterfaceFromPort();
            IConfigObject mrpDomain = (IConfigObject)participantInterface.GetDomainOfInstance(1);
            if ((mrpDomain != null) && IsInterfaceActiveInAnMrpRing(participantInterface) && !distinctMrpRingContainingPorts.Contains(mrpDomain))
               distinctMrpRingContainingPorts.Add(mrpDomain);
         }

         interconnectedMrpRings = distinctMrpRingContainingPorts.Select(mrpDomain => mrpDomain != null ? mrpDomain.AttributeAccess.GetAnyAttribute<string>("Name") : null).ToList();

         return distinctMrpRingContainingPorts.Distinct().ToList().Count == 2;
      }

      /// <summary>
      /// Uses the ring's own MRP ACF to list its participants, and names each one that lacks
      /// PnMrpInterconnSupported yet takes part in this ring, matched by ring name. A ring without
      /// that ACF or without participants passes.
      /// </summary>
      private bool AreAllDevicesInTheMRPRingsInterconnectionForwarder(IConfigObject interconnectedMrpRing, out List<string> interfacesNotMrpInterconnectionForwarderInMrpRings)
      {
         interfacesNotMrpInterconnectionForwarderInMrpRings = new List<string>();
         var mrpRingDomain = interconnectedMrpRing.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;

         if (mrpRingDomain == null || mrpRingDomain.Participants == null)
            return true;

         foreach (IConfigObject participant in mrpRingDomain.Participants)
         {
            if (!IsMrpInterconnectionForwarder(participant) && IsInterfaceActiveInTheMrpRing(participant, interconnectedMrpRing.GetName()))
            {
               interfacesNotMrpInterconnectionForwarderInMrpRings.Add(participant.AcfManager.GetName());
            }
         }

         return interfacesNotMrpInterconnectionForwarderInMrpRings.Count < 1;
      }

      /// <summary>
      /// Selects rings the same way as AreThereExactlyTwoInterconnectedMRPRings but returns the
      /// ring objects themselves, in first-seen order.
      /// </summary>
      private List<IConfigObject> InterconnectedMrpRings(IEnumerable participants)
      {
         List<IConfigObject> distinctMrpRingContainingPorts = new List<IConfigObject>();

         foreach (IConfigObject participant in participants)
         {
            IConfigObject participantInterface = participant.GetInterfaceFromPort();
            IConfigObject mrpDomain = (IConfigObject)participantInterface.GetDomainOfInstance(1);
            if ((mrpDomain != null) && IsInterfaceActiveInAnMrpRing(participantInterface) && !distinctMrpRingContainingPorts.Contains(mrpDomain))
               distinctMrpRingContainingPorts.Add(mrpDomain);
         }
         return distinctMrpRingContainingPorts;
      }

      /// <summary>
      /// Reads the interface's interconnection support flag, the same attribute
      /// AreInterfaceSubmodulesMRPIcCapable checks.
      /// </summary>
      private bool IsMrpInterconnectionForwarder(IConfigObject interfaceSubmodule)
      {
         return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpInterconnSupported");
      }

      /// <summary>
      /// The first occurrence of each role is recorded, and every repeat goes into a second list.
      /// Example: roles PM, PC, PC, PC put PC twice into the repeats, which are turned into enum
      /// names and reduced to the single name PC for the message.
      /// </summary>
      private bool AreAllMRPIcRolesUnique(IEnumerable participants, out List<string> namesOfTheNonUniqueMrpInterconnectionRoles)
      {
         List<uint> activeMrpInterconnectionRoles = new List<uint>();
         List<uint> activeMrpInterconnectionRolesSavedBefore = new List<uint>();
         namesOfTheNonUniqueMrpInterconnectionRoles = new List<string>();

         foreach (IConfigObject participant in participants)
         {
            uint mrpIcRole = participant.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole");
            if (activeMrpInterconnectionRoles.Contains(mrpIcRole))
            {
               activeMrpInterconnectionRolesSavedBefore.Add(mrpIcRole);
            }
            else
            {
               activeMrpInterconnectionRoles.Add(mrpIcRole);
            }
         }
         namesOfTheNonUniqueMrpInterconnectionRoles = activeMrpInterconnectionRolesSavedBefore?.Select(role => ((PnMrpInterconnectionRole)role).ToString()).ToList() ;
         namesOfTheNonUniqueMrpInterconnectionRoles = namesOfTheNonUniqueMrpInterconnectionRoles.Distinct().ToList();

         return activeMrpInterconnectionRolesSavedBefore.Count == 0;
      }

      /// <summary>
      /// Takes an ICollection because it needs Count, while the other checks only enumerate.
      /// </summary>
      private bool AreThereExactlyFourMRPIcParticipants(ICollection participants)
      {
         return participants.Count == 4;
      }

      /// <summary>
      /// Counts participants whose selected role is anything other than NotSelected, and returns
      /// that count for the error message even when it is four.
      /// </summary>
      private bool AreAllMRPIcParticipantsActive(IEnumerable participants, out int activeMrpInterconnectionParticipantsCount)
      {
         int tmpActiveParticipants = 0;

         foreach (IConfigObject participant in participants)
         {
            if (participant.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole") != (uint)PnMrpInterconnectionRole.NotSelected)
            {
               tmpActiveParticipants++;
            }
         }

         activeMrpInterconnectionParticipantsCount = tmpActiveParticipants;
         return tmpActiveParticipants == 4;
      }

      /// <summary>
      /// Takes the ring domain (instance 1 of the port's interface) of the first participant
      /// holding one of the given roles and of the last later one; the roles are on the same ring
      /// when these two match. A missing ring domain at either point ends the check as passed. No
      /// matching participant leaves both null and passes, while a single match compares a ring
      /// with null and fails.
      /// </summary>
      private bool AreMRPIcParticipantsPositionedProperly(IEnumerable participants, params PnMrpInterconnectionRole[] mrpInterconnectionRoles)
      {
         IConfigObject firstRingDomain = null;
         IConfigObject secondRingDomain = null;

         foreach (var participant in participants)
         {
            uint selectedRole = ((IConfigObject)participant).AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnSelectedRole");

            if (mrpInterconnectionRoles.Contains((PnMrpInterconnectionRole)selectedRole))
            {
               if (firstRingDomain == null)
               {
                  firstRingDomain = (IConfigObject)(((IConfigObject)participant).GetInterfaceFromPort()
                     .GetDomainOfInstance(1));

                  if (firstRingDomain == null)
                     return true;
               }
               else
               {
                  // Overwritten by each later match, so with more than two matches only the last
                  // one is compared.
                  secondRingDomain = (IConfigObject)(((IConfigObject)participant).GetInterfaceFromPort()
                     .GetDomainOfInstance(1));

                  if (secondRingDomain == null)
                     return true;
               }
            }
         }

         return firstRingDomain == secondRingDomain;
      }

      /// <summary>
      /// Only an ID of 0 fails this check, because a UInt16 cannot exceed 65535.
      /// </summary>
      private bool IsDomainIdInThePermittedRange()
      {
         if ((Convert.ToInt32(MrpInterconnectionId) < 1) ||
             (Convert.ToInt32(MrpInterconnectionId) > 65535))
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Delegates validation against the subnet and its other interconnection domains to
      /// DomainConsistencyChecker, and maps each failure status to a localized message text for the
      /// error; a failure status not listed here fails with an empty text.
      /// </summary>
      private bool IsDomainNameValid(out string invalidMrpInterconnectionDomainName)
      {
         invalidMrpInterconnectionDomainName = string.Empty;

         DomainConsistencyChecker.DomainNameValidationStatus status =
            DomainConsistencyChecker.ValidateDomainName(
               ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet),
               ConfigObject,
               PnDomainType.MrpInterconnectionDomain,
               MrpInterconnectionName
            );

         if (!status.Equals(DomainConsistencyChecker.DomainNameValidationStatus.NoError))
         {
            switch (status)
            {
               case DomainConsistencyChecker.DomainNameValidationStatus.NullOrEmpty:
                  invalidMrpInterconnectionDomainName = PNFunctions.Msg_ValidationErrorMrpInterconnectionDomainName;
                  break;
               case DomainConsistencyChecker.DomainNameValidationStatus.LengthExceeded:
                  invalidMrpInterconnectionDomainName = PNFunctions.Msg_ValidationErrorMrpInterconnectionDomainNameTooLong;
                  break;
               case DomainConsistencyChecker.DomainNameValidationStatus.DnsCpuNameLengthExceeded:
                  invalidMrpInterconnectionDomainName = PNFunctions.Msg_DnsConvert_CpuNameLengthExceeded;
                  break;
               case DomainConsistencyChecker.DomainNameValidationStatus.DnsTotalLengthExceeded:
                  invalidMrpInterconnectionDomainName = PNFunctions.Msg_DnsConvert_TotalLengthExceeded;
                  break;
               case DomainConsistencyChecker.DomainNameValidationStatus.AlreadyUsed:
                  invalidMrpInterconnectionDomainName = PNFunctions.Msg_ValidationErrorMrpInterconnectionDomainNameExists;
                  break;
            }

            return false;
         }

         return true;
      }

      /// <summary>
      /// Uses the interface's single PnMrpRole attribute, without regard to which ring it belongs
      /// to.
      /// </summary>
      private bool IsInterfaceActiveInAnMrpRing(IConfigBase interfaceSubmodule)
      {
         return interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole") != (uint)PnMrpRole.NotSelected;
      }

      /// <summary>
      /// Interfaces that support several interconnection instances store a role per domain
      /// instance. For these, the instances linked to the interface whose domain carries the given
      /// ring name are searched for a nonzero PnInstanceMrpRole. Other interfaces fall back to
      /// PnMrpRole, which does not distinguish between rings.
      /// </summary>
      private bool IsInterfaceActiveInTheMrpRing(IConfigObject interfaceSubmodule, string mrpRingName)
      {
         if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpInterconnMaxInstances") > 0)
         {
            return interfaceSubmodule.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances).ToArray()
               .Where(instanceObject => instanceObject.GetLinkedObject(DomainInstanceData.DomainInstanceToDomain).GetName() == mrpRingName).ToList()
               .Any(inst => inst.GetAttribute<uint>("Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceMrpRole") != 0);
         }
         else
         {
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole") != (uint)PnMrpRole.NotSelected;
         }
      }
   }
}
