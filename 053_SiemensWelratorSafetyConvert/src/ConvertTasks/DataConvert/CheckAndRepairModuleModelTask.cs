using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
  /// <summary>
  /// Finds F-peripheries known to the hardware configuration but absent from the CPU's F-module
  /// model, and relinks each to a model module that shares its identifying attribute.
  /// </summary>
  internal class CheckAndRepairModuleModelTask : BaseConvertTask<MainConvertContext>
  {
    private readonly IHwcnInfo m_FhHwcnInfo;
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    private ICoreObject m_CpuCore;

    private ICoreObject CpuCore
    {
      // Resolved lazily and cached, so Context.FCpu must be set before first use; non-F CPUs are
      // not checked here.
      get { return m_CpuCore ?? (m_CpuCore = Context.FCpu.ExtractEncapsulatedCoreObject()); }
    }

    public CheckAndRepairModuleModelTask(IHwcnInfo fhHwcnInfo, IFailsafeObjectFactory failsafeObjectFactory)
    {
      if (fhHwcnInfo == null)
      {
        throw new ArgumentNullException(nameof(fhHwcnInfo));
      }
      if (failsafeObjectFactory == null)
      {
        throw new ArgumentNullException(nameof(failsafeObjectFactory));
      }

      m_FhHwcnInfo = fhHwcnInfo;
      m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    public override void Run()
    {
      // Hash sets make the membership tests in GetUnknownModules cheap and drop duplicate cores.
      var referenceListModuleCores = new HashSet<ICoreObject>(GetReferenceListModuleCoresByModuleModel());

      var modulesToAdaptFromHwcn =
        new HashSet<ICoreObject>(GetUnknownModules(referenceListModuleCores, m_FhHwcnInfo.GetAllFPeripheries(CpuCore)));

      // F-Module to device item relation violated. Correct if possible
      RelinkUnknownModules(modulesToAdaptFromHwcn, referenceListModuleCores);
    }

    /// <summary>
    /// Relinks the hwcn modules to the module model if possible.
    /// </summary>
    /// <exception cref="InvalidDataException">The module does not contain failsafe attributes, or no related module
    /// could be found in the module model.
    /// </exception>
    private void RelinkUnknownModules(IEnumerable<ICoreObject> modulesToAdaptFromHwcn, 
      IEnumerable<ICoreObject> referenceListModuleCores)
    {
      // Any unknown module without the identifying attribute, or with no matching model module,
      // aborts the whole task with an exception.
      foreach (ICoreObject deviceItemCore in modulesToAdaptFromHwcn)
      {
        if (!TryGetRepresentativeFailsafeIdentificationAttribute(deviceItemCore, out int _))
        {
          throw new InvalidDataException("The module registered by hwcn at F-Engine facade does not contain failsafe attributes.");
        }

        var relatedFModuleModelCore =
          FindRelatedfModuleModelCore(deviceItemCore, referenceListModuleCores);
        ReLinkModuleInfoToTarget(relatedFModuleModelCore, deviceItemCore);
      }
    }

    private ICoreObject FindRelatedfModuleModelCore(
      ICoreObject deviceItemCore, IEnumerable<ICoreObject> referenceListModuleCores)
    {
      ICoreObject relatedFModuleModelCore;
      // The parent chain is searched first; children are tried only when no ancestor matches.
      if (!TryFindParent(deviceItemCore, referenceListModuleCores, out relatedFModuleModelCore) && 
          !TryFindChild(deviceItemCore, referenceListModuleCores, out relatedFModuleModelCore))
      {
        throw new InvalidDataException(
          "The device item " + deviceItemCore.GetName() + " is not registered at F-Engine side.");
      }

      return relatedFModuleModelCore;
    }

    /// <summary>
    /// Tries to find a child core of an ICoreObject within a ICoreObjectCollection and at the end returns the device item which was found. 
    /// If called with CommonDeviceData.Elements (containing DeviceItemData.Container and DeviceItemData.Elements as relations) as parameter the parent remains empty.
    /// </summary>
    /// <param name="deviceItemCore">Contains the ICoreObject which children should be found.</param>
    /// <param name="referenceListModuleCores">Contains the ICoreObjectCollection in which should be looked.</param>
    /// <param name="relatedFModuleModelCore">Contains the found module model core.</param>
    private bool TryFindChild(ICoreObject deviceItemCore, IEnumerable<ICoreObject> referenceListModuleCores,
      out ICoreObject relatedFModuleModelCore)
    {
      return TryFindByRelation(
        deviceItemCore,
        referenceListModuleCores,
        DeviceItemData.Elements,
        out relatedFModuleModelCore);
    }

    /// <summary>
    /// Tries to find a parent core of an ICoreObject within a ICoreObjectCollection and at the end returns the device item which was found. 
    /// If called with CommonDeviceData.Elements (containing DeviceItemData.Container and DeviceItemData.Elements as relations) as parameter the children remains empty.
    /// </summary>
    /// <param name="deviceItemCore">Contains the ICoreObject which parent should be found.</param>
    /// <param name="referenceListModuleCores">Contains the ICoreObjectCollection in which should be looked.</param>
    /// <param name="relatedFModuleModelCore">Contains the found module model core.</param>
    private bool TryFindParent(ICoreObject deviceItemCore, IEnumerable<ICoreObject> referenceListModuleCores,
      out ICoreObject relatedFModuleModelCore)
    {
      return TryFindByRelation(
        deviceItemCore,
        referenceListModuleCores,
        DeviceItemData.Container,
        out relatedFModuleModelCore);
    }

    /// <summary>
    /// Tries to find a relation core of an ICoreObject using a relation id within a ICoreObjectCollection and 
    /// at the end returns the device item which was found. If called with 
    /// CommonDeviceData.Elements (containing DeviceItemData.Container and DeviceItemData.Elements as relations) as parameter the relation type can be defined.
    /// </summary>
    /// <param name="deviceItemCore">Contains the ICoreObject which relation should be found.</param>
    /// <param name="referenceListModuleCores">Contains the ICoreObjectCollection in which should be looked.</param>
    /// <param name="relationId">Contains the id of the relation which is looked for.</param>
    /// <param name="relatedFModuleModelCore">Contains the found module model core.</param>
    private bool TryFindByRelation(ICoreObject deviceItemCore, IEnumerable<ICoreObject> referenceListModuleCores,
      RelationId relationId, 
      out ICoreObject relatedFModuleModelCore)
    {
      // A null collection counts as no related objects.
      ICoreObjectCollection relatedObjectsOfDeviceItem = m_FhHwcnInfo.GetRelatedObjectOfDeviceItemsByRelationId(deviceItemCore, relationId);
      if (relatedObjectsOfDeviceItem != null)
      {
        foreach (ICoreObject relatedObjectOfDeviceItem in relatedObjectsOfDeviceItem)
        {
          if (relatedObjectOfDeviceItem != null)
          {
            // The first module whose attribute value equals that of the related object wins, so
            // two modules with equal values cannot be told apart.
            var nextToSearchChildrenFrom =
              referenceListModuleCores.FirstOrDefault(
                t => ModuleDataEqual(t, relatedObjectOfDeviceItem));
            if (nextToSearchChildrenFrom != null)
            {
              relatedFModuleModelCore = nextToSearchChildrenFrom;
              return true;
            }

            // Search more in the relations of the related objects within the recent related object.
            if (TryFindByRelation(relatedObjectOfDeviceItem, referenceListModuleCores, relationId,  out relatedFModuleModelCore))
            {
              return true;
            }
          }
        }
      }

      relatedFModuleModelCore = null;
      return false;
    }

    /// <summary>
    /// Checks if the failsafe identification attributes of the device items are equal to each other.
    /// </summary>
    private bool ModuleDataEqual(ICoreObject module1, ICoreObject module2)
    {
      // Both reads must succeed; a module without the attribute never equals any other, even
      // another without it.
      int attrValue1;
      int attrValue2;
      return TryGetRepresentativeFailsafeIdentificationAttribute(module1, out attrValue1) &&
             TryGetRepresentativeFailsafeIdentificationAttribute(module2, out attrValue2) &&
             attrValue1.Equals(attrValue2);
    }

    private void ReLinkModuleInfoToTarget(ICoreObject sourceDeviceOfModuleModel, ICoreObject targetDeviceOfHwcn)
    {
      IFModule fModule;
      // If no IFModule can be created from the model core, the link is silently left unchanged.
      if (m_FailsafeObjectFactory.TryCreate(sourceDeviceOfModuleModel, out fModule))
      {
        fModule.ChangeModuleInfoLink(targetDeviceOfHwcn);
      }
    }

    private bool TryGetRepresentativeFailsafeIdentificationAttribute(ICoreObject deviceItemCore, out int attributeValue)
    {
      // The InputBaseAddress of a periphery is used as its identity; the value 0 passed in is only
      // the fallback when the read fails, and the success code decides validity.
      SuccessCode successCode = default(SuccessCode);
      attributeValue = m_FhHwcnInfo.GetPeripheryInt32Attribute("InputBaseAddress", CpuCore,
                                                               deviceItemCore,
                                                               ref successCode, 0);
      return (successCode == SuccessCode.Success);
    }

    private IEnumerable<ICoreObject> GetReferenceListModuleCoresByModuleModel()
    {
      return Context.FCpu.FModules.Select(t => t.ExtractEncapsulatedCoreObject()).ToArray();
    }

    private IEnumerable<ICoreObject> GetUnknownModules(
      IEnumerable<ICoreObject> referecneSetOfModules, ICollection<ICoreObject> allFPeripheries)
    {
      return allFPeripheries.Where(t => !referecneSetOfModules.Contains(t)).ToArray();
    }
  }
}
