/*
 * Clears a stale leading-port flag on ports after a copy into a project. When an object is copied,
 * the handler finds a device container for the target: the target itself if it is a device, else
 * its logical container, else its parent. It runs only when that container's environment is
 * project data. A filtered query then gathers the container's matching device items. Any item with
 * no port-to-port partners that is still marked as leading gets its flag set to false.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using System;
using System.Collections;

#nullable disable
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
  /// <summary>
  /// The copy hook and the query builder below share no instance state, so each cloned instance
  /// works only through the objects passed in.
  /// </summary>
  public class PortCopyHookExtension : 
    DlcBase,
    IHookExtensionProvider,
    ICopyHook,
    ICoreHook
  {
    protected PortCopyHookExtension()
    {
    }

    /// <summary>
    /// Each working context gets its own fresh instance attached to it, rather than sharing one
    /// hook object across contexts.
    /// </summary>
    public override IDlc Clone(IWorkingContext workingContext)
    {
      PortCopyHookExtension hookExtension = new PortCopyHookExtension();
      hookExtension.Attach(workingContext);
      return (IDlc) hookExtension;
    }

    /// <summary>
    /// Returns this object for any requested hook interface it implements, such as ICopyHook or
    /// ICoreHook, and null for any other type.
    /// </summary>
    object IHookExtensionProvider.GetHookExtension(Type hookType)
    {
      return hookType.IsInstanceOfType((object) this) ? (object) this : (object) null;
    }

    void ICopyHook.OnCopy(
      Automation.ObjectFrame.Meta.Action action,
      ICoreObject sourceObject,
      ICoreObject targetObject,
      ICopyContext copyContext)
    {
      // Fallback order: a copied device is its own container; any other object uses its
      // LogicalContainer link, and falls back to its parent when that link is null.
      ICoreObject deviceContainerForHwObjectFallBack = targetObject.IsTypeOf(DeviceData.FullName) ? targetObject : targetObject.GetLinkedObject(BaseDeviceItemData.LogicalContainer) ?? targetObject.GetParent();
      ICoreAttributes coreAttributes = (ICoreAttributes) deviceContainerForHwObjectFallBack.GetAttributeSet(typeof (ICoreAttributes));
      ICoreObject coreObject = coreAttributes != null ? coreAttributes.Environment : (ICoreObject) null;
      // Copies whose environment is missing or is not project data are left unchanged.
      if (coreObject == null || !coreObject.IsTypeOf("Siemens.Automation.DomainModel.ProjectData"))
        return;
      IQueryExpression condition = PortCopyHookExtension.CreateQueryForPorts(deviceContainerForHwObjectFallBack.Persistence);
      // The container is passed as the root object, so the query is evaluated starting from this
      // one device container.
      using (ICoreObjectCollection coreObjectCollection = deviceContainerForHwObjectFallBack.Context.GetCoreObjectCollection(condition, new ICoreObject[1]
      {
        deviceContainerForHwObjectFallBack
      }, (CollectionFlag) 0, true))
      {
        foreach (ICoreObject coreObject1 in (IEnumerable) coreObjectCollection)
        {
          string expandoDataSetName = "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData";
          using (ICoreObjectCollection linkedObjects = coreObject1.GetLinkedObjects(DeviceItemData.PortToPorts))
          {
            if (linkedObjects != null)
            {
              // An item qualifies only if it has no partner ports, has a PnIsLeadingPort value at
              // all, and that value converts to true; an item with one or more partners keeps its
              // flag.
              if ((linkedObjects.Count == 0 ? (AttributeUtilities.GetAttribute((object) coreObject1, expandoDataSetName, "PnIsLeadingPort") != null ? 1 : 0) : 0) != 0 && Convert.ToBoolean(AttributeUtilities.GetAttribute((object) coreObject1, expandoDataSetName, "PnIsLeadingPort")))
              {
                // The attribute set is looked up on the item's own object type so that the new
                // value is written through the matching set definition.
                IAttributeSetInfo attributeSetInfo = coreObject1.GetObjectType().AttributeSets[expandoDataSetName];
                coreObject1.SetAttributes(new AttributeValueInfo(attributeSetInfo, "PnIsLeadingPort", (object) false));
              }
            }
          }
        }
      }
    }

    private static IQueryExpression CreateQueryForPorts(ICorePersistence persistence)
    {
      IAttributeInfo attribute = persistence.Meta.GetAttributeSet(typeof (IDeviceItemData).FullName).Attributes["DeviceItemType"];
      IAttributeSetInfo attributeSet = persistence.Meta.GetAttributeSet(typeof (IPersistentExpandoData).FullName);
      IRelationInfo relation = persistence.Meta.GetRelation(HWObjectData.LogicalElements);
      // The relation iterator walks LogicalElements from the device-type iterator; both iterators
      // are passed to the query, and the selection reads the expando set of the related elements.
      TypeIterator typeIterator = new TypeIterator(persistence.Meta.GetObjectType(DeviceData.TypeId), true, true);
      RelationIterator iterator = new RelationIterator((Iterator) typeIterator, relation);
      ObjectReferenceExpression selection = new ObjectReferenceExpression((Iterator) iterator, attributeSet);
      Iterator[] iterators = new Iterator[2]
      {
        (Iterator) typeIterator,
        (Iterator) iterator
      };
      ConstantExpression left = new ConstantExpression((object) 16384L);
      BitwiseAndExpression bitwiseAndExpression = new BitwiseAndExpression((FilterExpression) new AttributeReferenceExpression(attribute, (Iterator) iterator), (FilterExpression) left);
      // An element matches when every bit of 16384 is set in its DeviceItemType; for example,
      // 16385 & 16384 = 16384 matches, but 1 & 16384 = 0 does not.
      FilterCondition condition = new FilterCondition(persistence, (FilterExpression) new EqualExpression((FilterExpression) left, (FilterExpression) bitwiseAndExpression));
      return persistence.CreateObjectQuery(selection, iterators, condition, (SortCondition) null);
    }
  }
}
