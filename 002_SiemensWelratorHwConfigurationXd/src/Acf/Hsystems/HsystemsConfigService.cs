/*
 * Cancels copying or moving a module into a central device's rack when that rack holds a
 * high-availability CPU whose allowed-modules attribute does not cover the module's type.
 * OnCopyInit and OnMoveInit each read the target rack from the Container argument of the object's
 * first item and cancel by setting the paste's return code. Copy checks the SourceRoot role, move
 * the OldRoot role. Both do nothing while the Hsystems-Modules-Plug-Functionality feature is
 * enabled.
 */
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Hsystems
{
   /// <summary>
   /// HsystemsConfigService
   /// </summary>
   public class HsystemsConfigService : ConfigServiceBase<HsystemsConfigService>
   {
      /// <summary>
      /// Feature set taken at construction; both checks are skipped while the flag is enabled.
      /// </summary>
      private readonly IFeatureSet m_FeatureSet;

      /// <summary>
      /// Constructor.
      /// </summary>
      public HsystemsConfigService()
         : base()
      {
         m_FeatureSet = FeatureSet.Current;
      }

      /// <summary>
      /// OnCopyInit
      /// </summary>
      /// <param name="configObject"></param>
      /// <param name="tag"></param>
      /// <param name="copyManager"></param>
      /// <param name="copyData"></param>
      public override void OnCopyInit(IConfigObject configObject, string tag, IActionManager copyManager, IPasteActionData copyData)
      {
         if (configObject == null || copyData == null || m_FeatureSet.IsEnabled("Hsystems-Modules-Plug-Functionality"))
         {
            return;
         }

         // Only the source root is checked, and only when the new parent is a central device;
         // items without a Container argument pass.
         ActionObjectRoles roles = copyData.GetRoles(configObject.ConfigObject);

         if (roles.HasFlag(ActionObjectRoles.SourceRoot) && AttributeUtilities.IsCentralDevice(copyData.NewParent))
         {
            IConfigBase compareContainer = (copyData.GetFirstItem(configObject.ConfigObject, roles)?.CustomArguments["Container"]) as IConfigBase;

            if (compareContainer != null)
            {
               if (!IsAllowedToPlugInRack(configObject.ConfigObject.CoreObject, compareContainer.CoreObject))
               {
                  copyData.ReturnCode = ActionReturnCode.Canceled;
               }
            }
         }
      }

      /// <summary>
      /// OnMoveInit
      /// </summary>
      /// <param name="configObject"></param>
      /// <param name="tag"></param>
      /// <param name="moveManager"></param>
      /// <param name="moveData"></param>
      public override void OnMoveInit(IConfigObject configObject, string tag, IActionManager moveManager, IPasteActionData moveData)
      {
         if (configObject == null || moveData == null || m_FeatureSet.IsEnabled("Hsystems-Modules-Plug-Functionality"))
         {
            return;
         }

         ActionObjectRoles roles = moveData.GetRoles(configObject.ConfigObject);

         // Same logic as OnCopyInit, but keyed on the OldRoot role of the moved object.
         if (roles.HasFlag(ActionObjectRoles.OldRoot) && AttributeUtilities.IsCentralDevice(moveData.NewParent))
         {
            IConfigBase compareContainer = (moveData.GetFirstItem(configObject.ConfigObject, roles)?.CustomArguments["Container"]) as IConfigBase;

            if (compareContainer != null)
            {
               if (!IsAllowedToPlugInRack(configObject.ConfigObject.CoreObject, compareContainer.CoreObject))
               {
                  moveData.ReturnCode = ActionReturnCode.Canceled;
               }
            }
         }
      }

      /// <summary>
      /// True when the rack holds no such CPU or that CPU has no allowed-modules attribute; false
      /// only when the attribute exists and the module's type is not allowed.
      /// </summary>
      private bool IsAllowedToPlugInRack(ICoreObject module, ICoreObject container)
      {
         ICoreObject hSystemPlc = GetHSystemPlc(container);
         if (hSystemPlc == null)
         {
            return true;
         }

         string allowedTypeName;
         if (HSystemsAttributeUtilities.GetAllowedPluggableCentralModulesAttribute(hSystemPlc, out allowedTypeName) &&
             !HSystemsUtilities.HasAllowedInvariantTypeName(module, allowedTypeName))
         {
            return false;
         }

         return true;
      }

      private ICoreObject GetHSystemPlc(ICoreObject container)
      {
         // Returns the first element that is both a CPU and high-availability; null when none
         // matches or the collection is null.
         using (ICoreObjectCollection devItems = container.GetLinkedObjects(DeviceItemData.Elements, GetLinkedObjectsFlags.InFwd))
         {
            if (devItems != null)
            {
               foreach (ICoreObject coreObject in devItems)
               {
                  if (DeviceItemType.Get(coreObject).Cpu && AttributeUtilities.IsHighAvilabilityCpu(coreObject))
                  {
                     return coreObject;
                  }
               }
            }
         }

         return null;
      }
   }
}
