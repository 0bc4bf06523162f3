/*
 * Filters the hardware catalog tree for a device editor view from the rack of the single device in
 * scope. Init picks that device, then reads its head module's firmware version and the flag named
 * IsCfuPais, and also the rack's RackHasGSDContainer attribute. It also resets the list of allowed
 * GSD names. IsVisibleTreeNode first applies fixed exclusions, then admits PA slaves and
 * remembered GSD names when the rack has a GSD container. Anything else must be a non-GSD child of
 * the rack, checked in IsPluggableUndercurrentDevice. Because the allowed-name list fills up as
 * nodes are queried, results depend on the order the tree is walked after Init.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization
{
  [Identification("CFU.DeviceEditor.View", "Dev.CFUCatalogFilter")]
    internal class CFUCatalogFilter : ICatalogFilterStrategy, IDisposable, IForceLevelVisibilityStrategy
    {
      public void Dispose()
      {
        // Drops all ReapplyFilter subscribers so the filter no longer holds references to them.
        ReapplyFilter = null;
      }

      #region Filter Implementation
      public void Init(IWorkingContext workingContext, string viewType, IConfigBase scope)
      {
         // Subscribers are notified at the start of Init, before this call reads any new state.
         this.ReapplyFilter?.Invoke(this, EventArgs.Empty);

         IConfigObjectCollection ioDevices = ((IConfigObject)scope).LinkAccess.GetObjectCollection((int)HWObjectData.Elements);
         IConfigBase selectedIOD = null;
         // Only a scope with exactly one element is used. Otherwise Init returns early: m_Rack
         // stays null and the GSD-container flag stays false, so IsVisibleTreeNode hides every
         // entry.
         if (ioDevices != null && ((System.Collections.ICollection)ioDevices).Count == 1)
         {
            selectedIOD = ((IBaseConfigObjectCollection)ioDevices)[0];
         }
         if (selectedIOD == null)
         {
            return;
         }

         IConfigObject ioDeviceHead = Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetHeadmodule((IConfigObject)((IConfigObject)selectedIOD).ConfigObject);

         if (ioDeviceHead != null)
         {
            // Without a head module, cfuHeadFwVersion stays null and isCfuPais stays false.
            cfuHeadFwVersion = ioDeviceHead.AttributeAccess.GetTypeAttributeString("FwVersion");
            isCfuPais = ioDeviceHead.AttributeAccess.GetAnyAttribute<bool>("IsCfuPais", new AttributeAccessCode());
         }

         m_Rack = selectedIOD.ConfigObjectType;
         // Decides whether the PA-slave and allowed-GSD-name branches in IsVisibleTreeNode can
         // apply at all.
         m_Rack.GetTypeAttributeAsBool("RackHasGSDContainer", out m_RackHasGSDContainer);
         // A fresh list for each Init, so GSD names collected for an earlier scope are forgotten.
         m_allowedModules = new List<string>();
      }

      public bool IsLevelVisible(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
         return true;
      }

      /// <summary>
      /// Checks run in a fixed order: hard exclusions, then the GSD-container paths, then rack
      /// pluggability. The first match decides the result.
      /// </summary>
      public bool IsVisibleTreeNode(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
         if (catalogTreeEntryInfo == null)
            throw new ArgumentNullException("catalogTreeEntryInfo");

         bool isPASlave;
         string gsdName = null;
         string submoduleSubType = string.Empty; ;
         catalogTreeEntryInfo.ConfigObjectType.GetTypeAttributeAsBool("IsPASlave", out isPASlave);
         catalogTreeEntryInfo.ConfigObjectType.GetTypeAttributeAsString("GsdName", out gsdName);
         catalogTreeEntryInfo.ConfigObjectType.GetTypeAttributeAsString("Subtype", out submoduleSubType);

         // Always hidden: one specific GSD file, the CFU.IM.PN subtype, and, when the head is
         // flagged IsCfuPais, the ET200SP.IM.Adapter subtype.
         if ((gsdName == "SI038131.GSD") || submoduleSubType == "CFU.IM.PN" || (isCfuPais && submoduleSubType == "ET200SP.IM.Adapter" ) )
         {
            return false;
         }

         // A PA slave in a rack with a GSD container is shown, and its GSD name is recorded. Later
         // entries with the same GSD name then pass the next branch even if they are not PA
         // slaves.
         if (isPASlave && m_RackHasGSDContainer)
         {
            if (gsdName != null && !m_allowedModules.Contains(gsdName))
            {
               m_allowedModules.Add(gsdName);
            }
            return true;
         }
         else if (gsdName != null && m_RackHasGSDContainer && m_allowedModules.Contains(gsdName))
         {
            return true;
         }

         // All other entries are visible only when they are a non-GSD child of the rack.
         if (!IsPluggableUndercurrentDevice(info: catalogTreeEntryInfo))
         {
            return false;
         }

         return true;
      }

      public event EventHandler ReapplyFilter;
      #endregion Filter Implementation

      public bool IsLevelVisibilityForced(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
        return (catalogTreeEntryInfo.Visibility & FilterFlag) != 0;
      }

      /// <summary>
      /// Walks every child component relation of the rack from Init. It returns true at the first
      /// related type that is not a GSD container, passes the firmware check, and equals the
      /// entry's type or has it as a recursive child. It returns false on null input, with no rack,
      /// or when nothing matches.
      /// </summary>
      private bool IsPluggableUndercurrentDevice(ICatalogTreeEntryInfo info)
      {
         bool isGsdContainer = false;
         string subModuleSubType = "";
         string subModuleFWVersion = "";

         if (info == null || m_Rack == null)
         {
            return false;
         }

         foreach (var componentRelation in m_Rack.GetComponentRelationsOfType(ComponentRelationType.ChildComponent))
         {
            foreach (var relaredConfigObjectTypeInfo in componentRelation.RelatedConfigObjectTypes)
            {
               relaredConfigObjectTypeInfo.RelatedConfigObjectType.GetTypeAttributeAsBool("IsGSDContainer", out isGsdContainer);
               relaredConfigObjectTypeInfo.RelatedConfigObjectType.GetTypeAttributeAsString("Subtype", out subModuleSubType);
               relaredConfigObjectTypeInfo.RelatedConfigObjectType.GetTypeAttributeAsString("FwVersion", out subModuleFWVersion);

               if (!isGsdContainer) // Filter solely non gsdDevices
               {
                  // Filtering by subtype CFU.IO.DI.DQ + different fwVersion, for other modules no condition applies. 
                  if ((subModuleSubType == "CFU.IO.DI.DQ" && subModuleFWVersion != cfuHeadFwVersion) == false)
                  {
                     if (relaredConfigObjectTypeInfo.RelatedConfigObjectType.Equals(info.ConfigObjectType) ||
                        relaredConfigObjectTypeInfo.RelatedConfigObjectType.IsChildComponentRecursive(info.ConfigObjectType))
                     {
                        return true;
                     }
                  }
               }
            }
         }
         return false;
      }

      List<string> m_allowedModules;
      bool m_RackHasGSDContainer = false;
      IConfigObjectTypeInfo m_Rack;
      private bool isCfuPais;
      private string cfuHeadFwVersion;
      /// <summary>
      /// IsLevelVisibilityForced returns true when bit 0x100 is set in an entry's Visibility flags.
      /// </summary>
      private const uint FilterFlag = 0x100;
   }
}
