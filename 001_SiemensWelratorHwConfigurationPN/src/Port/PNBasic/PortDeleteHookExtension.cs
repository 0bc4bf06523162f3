/*
 * Unlinks a port from its partner and clears the partner's leading flag before the port is
 * deleted. The handler acts only for port submodules that have exactly one port-to-port partner.
 * If that partner is marked as leading and has a single link of its own, its flag is set to false.
 * The link from the deleted port to the partner is then removed if the deleted port is among the
 * partner's links.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using System;
using System.Collections;

#nullable disable
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
  public class PortDeleteHookExtension : 
    DlcBase,
    IHookExtensionProvider,
    IDeletingHook,
    ICoreHook
  {
    protected PortDeleteHookExtension()
    {
    }

    public override IDlc Clone(IWorkingContext workingContext)
    {
      PortDeleteHookExtension deleteHookExtension = new PortDeleteHookExtension();
      deleteHookExtension.Attach(workingContext);
      return (IDlc) deleteHookExtension;
    }

    object IHookExtensionProvider.GetHookExtension(Type hookType)
    {
      return hookType.IsInstanceOfType((object) this) ? (object) this : (object) null;
    }

    void IDeletingHook.OnDeleting(ICoreObject deletedObject, IDeleteContext deleteContext)
    {
      DeviceItemType deviceItemType = DeviceItemType.Get(deletedObject);
      // Objects without a device item type, and items that are not port submodules, are ignored.
      if (deviceItemType == (DeviceItemType) null || !deviceItemType.PortSubmodule)
        return;
      using (ICoreObjectCollection linkedObjects = deletedObject.GetLinkedObjects(DeviceItemData.PortToPorts))
      {
        // Ports with zero partners, or with more than one, are left untouched, and so is a null
        // link collection.
        if (linkedObjects == null || linkedObjects.Count != 1)
          return;
        PortDeleteHookExtension.DeletePartnerPorts(deletedObject, linkedObjects);
      }
    }

    private static void DeletePartnerPorts(
      ICoreObject deletedObject,
      ICoreObjectCollection partnerPorts)
    {
      string expandoDataSetName = "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData";
      // Convert.ToBoolean turns a missing (null) attribute into false, so a partner with no flag
      // skips all further work.
      if (Convert.ToBoolean(AttributeUtilities.GetAttribute(partnerPorts[0], expandoDataSetName, "PnIsLeadingPort")))
      {
        using (ICoreObjectCollection linkedObjects = partnerPorts[0].GetLinkedObjects(DeviceItemData.PortToPorts))
        {
          if (linkedObjects == null)
            return;
          // The flag is cleared only when the partner has a single link of its own; a partner with
          // further links stays leading.
          if (linkedObjects.Count == 1)
          {
            IAttributeSetInfo attributeSetInfo = partnerPorts[0].GetObjectType().AttributeSets[expandoDataSetName];
            partnerPorts[0].SetAttributes(new AttributeValueInfo(attributeSetInfo, "PnIsLeadingPort", (object) false));
          }
          // Only the link to the deleted port is removed, and the loop stops at the first match.
          foreach (ICoreObject coreObject in (IEnumerable) linkedObjects)
          {
            if (coreObject == deletedObject)
            {
              deletedObject.RemoveLink(DeviceItemData.PortToPorts, partnerPorts[0]);
              break;
            }
          }
        }
      }
    }
  }
}
