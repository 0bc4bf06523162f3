/*
 * Hooks into the copy, move and exchange actions and the consistency check for a CPU of an H
 * system. Pastes are cancelled when they would leave the current parent or have no target
 * container, except that a copy in PEAUpdateEngine mode may change parent and a paste with no
 * container passes for CP, PS or slot-cover modules. After a copy creates a new root in a
 * non-extension rack, step 9000 creates a twin module named PLC_2 in the partner rack, creating
 * that rack if needed. After an exchange, step 9100 rebuilds or deletes the HSync ports and
 * carries DNS data over from the source module. InitAcf and PrepareRemove must attach and detach
 * the same handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Hsystems
{
   [AcfAttribute("AcfHsystemsPlcManager", 15, 0, 0, 0)]
   internal class AcfHsystemsPlcManager : AcfObjectTypeBase
   {
      /// <summary>
      /// Feature set taken at construction; the consistency check asks it on each run whether to
      /// skip all of its work.
      /// </summary>
      private readonly IFeatureSet m_FeatureSet;

      /// <summary>Constructor</summary>
      /// <param name="acfInfo">Info record (id, version).</param>
      public AcfHsystemsPlcManager(IAcfInfo acfInfo)
         : base(acfInfo)
      {
         m_FeatureSet = FeatureSet.Current;
      }

      /// <summary>Initializes the acf. Method is called by the core.</summary>
      /// <param name="mgr">Acf manager for extending functionality.</param>
      public override void InitAcf(IAcfManager mgr)
      {
         // A null manager leaves the object without handlers, and base.InitAcf is skipped as well.
         if (mgr == null)
         {
            return;
         }

         base.InitAcf(mgr);

         // Handlers attach only when base actions exist; otherwise nothing is attached and no
         // error is raised.
         IBaseActions baseAction = AcfManager.BaseActions;
         if (baseAction != null)
         {
            baseAction.CopyInit += OnCopyInit;
            baseAction.MoveInit += OnMoveInit;
            baseAction.ExchangeInit += OnExchangeInit;
            // PrepareRemove must unregister with the same name, number and delegate for the
            // removal to match.
            baseAction.RegisterMulticastMethod("CheckConsistency", 5000, OnCheckConsistencyMain);
         }
      }

      /// <summary>Allows for cleanup operations when the document is removed. Method is called by the core.</summary>
      public override void PrepareRemove()
      {
         base.PrepareRemove();

         // Detaches exactly what InitAcf attached, so these handlers stop running once the
         // document is removed.
         IBaseActions baseAction = AcfManager.BaseActions;
         if (baseAction != null)
         {
            baseAction.CopyInit -= OnCopyInit;
            baseAction.MoveInit -= OnMoveInit;
            baseAction.ExchangeInit -= OnExchangeInit;
            baseAction.UnregisterMulticastMethod("CheckConsistency", 5000, OnCheckConsistencyMain);
         }
      }

      /// <summary>
      /// Only a check-only pass blocks a move here. Both blockers run even after the first has set
      /// Canceled.
      /// </summary>
      private void OnMoveInit(object sender, ActionInitEventArgs e)
      {
         IPasteActionData data = e.ActionData as IPasteActionData;

         if (e.ActionManager.IsCheckOnly)
         {
            BlockPlugToParkinlot(data);
            BlockPlugToOtherDevice(data);
         }
      }

      /// <summary>
      /// Step 9000 is registered before the blockers run, so it is registered even when a blocker
      /// cancels.
      /// </summary>
      private void OnCopyInit(object sender, ActionInitEventArgs e)
      {
         IPasteActionData copyData = e.ActionData as IPasteActionData;

         // register on the configuration steps
         e.ActionManager.RegisterForStep(9000, OnCopyFinalize);

         // In PEAUpdateEngine mode a copy may land under another parent; the container check below
         // runs in every mode.
         if (!copyData.CurrentObject.OperationalMode.HasFlag(OperationalModes.PEAUpdateEngine))
         {
            BlockPlugToOtherDevice(copyData);
         }

         BlockPlugToParkinlot(copyData);
      }

      private void OnExchangeInit(object sender, ActionInitEventArgs e)
      {
         // register on the configuration steps
         e.ActionManager.RegisterForStep(9100, OnExchangePostCreate);
      }

      /// <summary>
      /// Nothing happens for a non-root item, without a Container argument, for an extension rack,
      /// or while the engineering state has any of the Configuration, LocalConfiguration, Load or
      /// Undefined flags.
      /// </summary>
      private void OnCopyFinalize(int stepNo, IActionData data)
      {
         IPasteActionData pasteData = data as IPasteActionData;

         IConfigBase newModule = pasteData.CurrentObject;
         ActionObjectRoles roles = pasteData.GetRoles(newModule);
         if ((roles & ActionObjectRoles.NewRoot) != 0)
         {
            // ?. gives null when there is no first item, which skips the twin creation just like a
            // missing Container argument.
            IConfigBase compareContainer = (pasteData.GetFirstItem(newModule, roles)?.CustomArguments["Container"]) as IConfigBase;
            EngineeringSystemStates engineeringSystemState = newModule.HwcnBasicsFacade.EngineeringSystemState;

            IConfigBase device = NavigationUtilities.GetDevice(newModule);

            if (compareContainer != null &&
                !GetIsExtensionRackAttribute(compareContainer.ConfigObject) &&
                !engineeringSystemState.HasFlag(EngineeringSystemStates.Configuration) &&
                !engineeringSystemState.HasFlag(EngineeringSystemStates.LocalConfiguration) &&
                !engineeringSystemState.HasFlag(EngineeringSystemStates.Load) &&
                !engineeringSystemState.HasFlag(EngineeringSystemStates.Undefined))
            {
               // The partner is the first device element other than the target rack; if none
               // exists, a rack of the same type is created at position 1. The twin then goes into
               // that rack at the new module's own position, e.g. a CPU pasted at position 3 of
               // one rack gets a PLC_2 of the same type at position 3 of the other.
               IConfigObject pairContainer = (IConfigObject)GetPartnerRack(device, compareContainer.ConfigObject) ??
                  CreateConfigObject(device, device, 1, compareContainer.ConfigObjectType.Name);

               CreateConfigObject(device, pairContainer, AttributeUtilities.GetPositionNumber(newModule),
                  newModule.ConfigObjectType.Name, "PLC_2");
            }
         }
      }

      /// <summary>
      /// If the new PLC has HSync interfaces, a port is created in each; otherwise every
      /// HSync-capable item of the whole device is deleted. DNS data is copied in both cases.
      /// </summary>
      private void OnExchangePostCreate(int stepNo, IActionData data)
      {
         IConfigBase currentModule = data.CurrentObject;
         IConfigBase device = NavigationUtilities.GetDevice(currentModule);
         ICoreObject currentPlc = currentModule.CoreObject;

         if (AttributeUtilities.HasHSyncInterfaces(currentPlc))
         {
            CreateHSyncPorts(currentPlc, device);
         }
         else
         {
            DeleteHSyncPorts(device.CoreObject);
         }

         AssignDnsAddresses(data);
      }

      /// <summary>
      /// Copies only for an exchange, and only when the new module's DnsAddressContainer is empty,
      /// so an existing list is never overwritten.
      /// </summary>
      private static void AssignDnsAddresses(IActionData actionData)
      {
         IConfigBase currentModule = actionData.CurrentObject;
         if (!(actionData is IExchangeActionData data))
         {
            return;
         }

         AttributeAccessCode attributeCode = new AttributeAccessCode();
         if (currentModule.AttributeAccess.GetAnyAttribute<CoreBlob>("DnsAddressContainer", attributeCode).Length == 0)
         {
            // The source module is taken from the first exchange item only.
            IConfigBase sourceModule = ((IActionDataExchangeItem)data.FirstItem).Source;
            CoreBlob dnsAdersses = sourceModule.AttributeAccess.GetAnyAttribute<CoreBlob>("DnsAddressContainer", attributeCode);
            bool nbaFromSource = sourceModule.AttributeAccess.GetAnyAttribute<bool>("NameBasedAddressForDnsSupported", new AttributeAccessCode());
            bool nbaFromCurrent = currentModule.AttributeAccess.GetAnyAttribute<bool>("NameBasedAddressForDnsSupported", new AttributeAccessCode());
            int dnsEnabledFromSource = sourceModule.AttributeAccess.GetAnyAttribute<int>("PnDnsConfigNameResolve", new AttributeAccessCode());

            if (dnsAdersses.Length > 0)
            {
               // Cases by name-based support (source, new): both or neither copy the container;
               // source only copies it when PnDnsConfigNameResolve of the source is non-zero; new
               // only sets resolution to 1 and copies. So the only case that copies nothing is
               // source-only support with resolution 0.
               if (nbaFromSource && nbaFromCurrent || (!nbaFromSource && !nbaFromCurrent) || (nbaFromSource && dnsEnabledFromSource != 0 && !nbaFromCurrent))
               {
                  currentModule.AttributeAccess.SetAnyAttribute<CoreBlob>("DnsAddressContainer", dnsAdersses);
               }

               if (!nbaFromSource && nbaFromCurrent)
               {
                  currentModule.AttributeAccess.SetAnyAttribute<int>("PnDnsConfigNameResolve", Convert.ToInt32(1));
                  currentModule.AttributeAccess.SetAnyAttribute<CoreBlob>("DnsAddressContainer", dnsAdersses);
               }
            }
         }
      }

      /// <summary>
      /// While the feature flag is enabled the whole check returns early, including the sync
      /// attribute check.
      /// </summary>
      private void OnCheckConsistencyMain(IMethodData methodData)
      {
         if (m_FeatureSet.IsEnabled("Hsystems-Modules-Plug-Functionality"))
         {
            return;
         }

         // consistencyData is null when methodData is another kind; messages are then dropped by
         // SetCheckConsistencyMessage, but the loop still runs.
         ICheckConsistencyMethodData consistencyData = methodData as ICheckConsistencyMethodData;
         var currentPlc = methodData.ConfigObject.CoreObject;
         string allowedTypeName;
         using (ICoreObjectCollection devItems = NavigationUtilities.GetContainer(currentPlc).GetLinkedObjects(DeviceItemData.Elements, GetLinkedObjectsFlags.InFwd))
         {
            // Without an allowed-modules attribute on the PLC no neighbour is checked.
            if (HSystemsAttributeUtilities.GetAllowedPluggableCentralModulesAttribute(currentPlc, out allowedTypeName))
            {
               foreach (ICoreObject otherDevItem in devItems)
               {
                  // Skips the PLC itself, which can appear among its container's elements.
                  if (currentPlc == otherDevItem)
                  {
                     continue;
                  }

                  // TRef items are never flagged; each mismatching neighbour gets its own message
                  // carrying its name.
                  if (!HSystemsUtilities.HasAllowedInvariantTypeName(otherDevItem, allowedTypeName) && !otherDevItem.IsTRef)
                  {
                     SetCheckConsistencyMessage(consistencyData, otherDevItem.GetConfigObject(), "CC_NOT_ALLOWED_WHEN_MODULE_WITH_PLUGGED_WITH_H_CPU", otherDevItem.GetName());
                  }
               }
            }
         }

         // The sync attribute check runs whether or not any neighbour was flagged.
         SyncAttributeHandler handler = new SyncAttributeHandler(methodData.ConfigObject);
         handler.CheckConsistency(consistencyData);
      }

      /// <summary>
      /// A paste whose first item carries no Container argument is cancelled unless the source is a
      /// CP, PS or slot cover; pastes with a container pass.
      /// </summary>
      private void BlockPlugToParkinlot(IPasteActionData pasteActionData)
      {
         IConfigBase copyModule = pasteActionData.CurrentObject;
         ActionObjectRoles roles = pasteActionData.GetRoles(copyModule);
         IConfigBase compareContainer = (pasteActionData.GetFirstItem(copyModule, roles)?.CustomArguments["Container"]) as IConfigBase;

         if (compareContainer == null)
         {
            if (!FindModulesAllowPasteAction(pasteActionData))
            {
               pasteActionData.ReturnCode = ActionReturnCode.Canceled;
            }
         }
      }

      /// <summary>
      /// Cancels whenever the module's current parent differs from the paste's new parent.
      /// </summary>
      private void BlockPlugToOtherDevice(IPasteActionData pasteActionData)
      {
         ICoreObject currentModule = pasteActionData.CurrentObject.CoreObject;
         ICoreObject parent = currentModule.GetParent();

         if (!parent.Equals(pasteActionData.NewParent.CoreObject))
         {
            pasteActionData.ReturnCode = ActionReturnCode.Canceled;
         }
      }

      /// <summary>
      /// Check filter for allowed modules.
      /// </summary>
      /// <param name="pasteActionData">action's information.</param>
      /// <returns>true if the module may be pasted.</returns>
      private bool FindModulesAllowPasteAction(IPasteActionData pasteActionData)
      {
         string typeClass;
         // Only the first paste item's source is tested, even when several objects are pasted.
         IConfigObject sourceModule = (((IActionDataPasteItem)pasteActionData.FirstItem).Source).ConfigObject;

         typeClass = Subtype.Get(sourceModule.ConfigObject.CoreObject).SubType.ToString();

         if (DeviceItemType.IsCp(sourceModule) || DeviceItemType.IsPs(sourceModule) || typeClass == "S71500.Backplane.SlotCover")
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Returns null when no compatible type exists for cotName or CanCreateObject refuses. Name
      /// is passed only when given; Container and PositionNumber always are.
      /// </summary>
      private IConfigObject CreateConfigObject(IConfigBase device, IConfigBase container, int positionNumber, string cotName, string name = null)
      {
         IHwcnBasicsFacade hwcnBasics = device.ConfigObject.HwcnBasicsFacade;
         IConfigObjectTypeInfo cotInfo = hwcnBasics.GetCompatibleConfigObjectType(cotName);

         if (cotInfo == null)
         {
            return null;
         }

         NameObjectCollection args = new NameObjectCollection();
         if (!string.IsNullOrEmpty(name))
         {
            args["Name"] = name;
         }

         args["Container"] = container;
         args["PositionNumber"] = positionNumber;

         if (hwcnBasics.CanCreateObject(cotInfo, device, "Project", args, hwcnBasics.FeedbackService.DefaultContext))
         {
            return hwcnBasics.CreateObject(cotInfo, device, "Project", args, hwcnBasics.FeedbackService.DefaultContext);
         }

         return null;
      }

      /// <summary>
      /// Takes an already resolved type and always passes a name; the created object is discarded,
      /// and a null type creates nothing.
      /// </summary>
      private void CreateConfigObject(string name, IConfigBase device, IConfigObject container, int positionNumber, IConfigObjectTypeInfo moduleTypeInfo)
      {
         IHwcnBasicsFacade hwcnBasics = device.ConfigObject.HwcnBasicsFacade;
         if (moduleTypeInfo == null)
         {
            return;
         }

         NameObjectCollection args = new NameObjectCollection();
         args["Name"] = name;
         args["Container"] = container;
         args["PositionNumber"] = positionNumber;

         if (hwcnBasics.CanCreateObject(moduleTypeInfo, device, "Project", args, hwcnBasics.FeedbackService.DefaultContext))
         {
            hwcnBasics.CreateObject(moduleTypeInfo, device, "Project", args, hwcnBasics.FeedbackService.DefaultContext);
         }
      }

      /// <summary>
      /// Returns the first device element other than currentRack, or null when currentRack is the
      /// only one; with more than two elements the enumeration order decides.
      /// </summary>
      private IConfigBase GetPartnerRack(IConfigBase device, IConfigBase currentRack)
      {
         foreach (IConfigBase element in NavigationUtilities.GetElements(device))
         {
            if (!element.Equals(currentRack))
            {
               return element;
            }
         }

         return null;
      }

      private bool GetIsExtensionRackAttribute(IConfigBase configObject)
      {
         AttributeAccessCode attributeCode = new AttributeAccessCode();
         return configObject.AttributeAccess.GetAnyAttribute<bool>("IsExtensionRack", attributeCode);
      }

      /// <summary>
      /// Walks the device's DeviceItems links, so HSync items anywhere in the device are removed,
      /// each after IsUndeletable is cleared.
      /// </summary>
      private void DeleteHSyncPorts(ICoreObject device)
      {
         using (ICoreObjectCollection allInterfaces = device.GetLinkedObjects(HWObjectData.DeviceItems, GetLinkedObjectsFlags.InFwd))
         {
            foreach (ICoreObject otherDevItem in allInterfaces)
            {
               if (AttributeUtilities.IsHSyncSupported(otherDevItem))
               {
                  CoreAttributeAccess.SetAttribute(otherDevItem, "IsUndeletable", typeof(ICoreAttributes).FullName, false);
                  otherDevItem.Delete();
               }
            }
         }
      }

      /// <summary>
      /// Interfaces whose type has no auto-created port relation are skipped; each other one gets a
      /// port inside it, at the relation's position and named from its type.
      /// </summary>
      private void CreateHSyncPorts(ICoreObject plc, IConfigBase device)
      {
         IList<ICoreObject> hsyncInterfaces = GetHSyncInterfacesFromPlc(plc);
         foreach (ICoreObject coreObject in hsyncInterfaces)
         {
            IConfigObject portObject = coreObject.GetConfigObject();
            PortConfigObjectTypeInfo? relationConfigObjectTypeInfo = GetComponentRelationInfomration(portObject.ConfigObjectType);
            if (relationConfigObjectTypeInfo != null)
            {
               IConfigObjectTypeInfo portTypeInfo = relationConfigObjectTypeInfo.Value.ConfigObjectTypeInfo;
               string name = GetDefaultPortName(portTypeInfo);
               CreateConfigObject(name, device, portObject, relationConfigObjectTypeInfo.Value.PositionNumber, portTypeInfo);
            }
         }
      }

      /// <summary>
      /// Copied into a list, which outlives the collection disposed at the end of the using block.
      /// </summary>
      private IList<ICoreObject> GetHSyncInterfacesFromPlc(ICoreObject plc)
      {
         IList<ICoreObject> hsyncInterfaces = new List<ICoreObject>();
         using (ICoreObjectCollection deviceItems = plc.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.InFwd))
         {
            foreach (ICoreObject deviceItem in deviceItems)
            {
               if (AttributeUtilities.IsHSyncSupported(deviceItem))
               {
                  hsyncInterfaces.Add(deviceItem);
               }
            }
         }

         return hsyncInterfaces;
      }

      private PortConfigObjectTypeInfo? GetComponentRelationInfomration(IConfigObjectTypeInfo configObjectTypeInfo)
      {
         // Uses the first relation with this exact name, compared ordinally, and the first related
         // type of it; null when either is missing.
         IComponentRelationInfo relation = configObjectTypeInfo.ComponentRelations.FirstOrDefault(relationInfo => relationInfo.Name.Equals("CpuHSyncPort_Relation_AutoCreated", StringComparison.Ordinal));
         if (relation == null)
         {
            return null;
         }

         IRelatedConfigObjectTypeInfo relatedConfigObjectTypeInfo = relation.RelatedConfigObjectTypes.FirstOrDefault();
         if (relatedConfigObjectTypeInfo == null)
         {
            return null;
         }

         PortConfigObjectTypeInfo portConfigObjectTypeInfo = new PortConfigObjectTypeInfo();
         portConfigObjectTypeInfo.ConfigObjectTypeInfo = relatedConfigObjectTypeInfo.RelatedConfigObjectType;

         // The position is the MaxValue of the first range of PositionNumber, e.g. a first range
         // whose MaxValue is "2" gives position 2.
         string positionNumbers = relatedConfigObjectTypeInfo.GetRequiredValue("PositionNumber").Ranges.FirstOrDefault().MaxValue;
         portConfigObjectTypeInfo.PositionNumber = Convert.ToInt32(positionNumbers);

         return portConfigObjectTypeInfo;
      }

      /// <summary>
      /// Adds a message
      /// </summary>
      /// <param name="data">The check consistency data created in <see cref="OnCheckConsistencyMain"/> </param>
      /// <param name="errorModule">The module with the error</param>
      /// <param name="messageId">Id of the message</param>
      /// <param name="parameters">Parameter for the message</param>
      private void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, IConfigBase errorModule, string messageId, params object[] parameters)
      {
         // With null data nothing is logged; otherwise the message goes out under
         // AcfConsistencyCheckS71500Feedback with the parameters as message cells.
         if (data != null)
         {
            data.Log(errorModule, "AcfConsistencyCheckS71500Feedback", messageId, new Siemens.Automation.CommonServices.MessageCellParameters(parameters));
         }
      }

      /// <summary>
      /// Appends _1 to the TypeName attribute, e.g. TypeName X gives X_1; if the read leaves
      /// typeName null, C# concatenation yields just _1.
      /// </summary>
      private string GetDefaultPortName(IConfigObjectTypeInfo hSyncPortTypeInfo)
      {
         string typeName;
         hSyncPortTypeInfo.GetTypeAttributeAsString("TypeName", out typeName);
         return typeName + "_1";
      }
   }
}
