/*
 * Moves values out of old expando attribute sets during the model upgrade. For every description
 * group, the collector supplies the host objects of OldExpandoHostType for a cpu. Each attribute
 * description then reads its source value and either adds a link, for object values, or queues a
 * plain value, which is converted first when its type differs from the target type. The local path
 * writes back into the same object and clears the source attribute there. The foreign path
 * resolves a separate new target per description and clears the source on the host's upgraded
 * counterpart.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class ExpandoTransformer : IExpandoTransformer
  {
    private readonly IObjectCollector m_ObjectCollector;
    private readonly IObjectFrameAccessor m_ObjectFrameAccessor;
    private readonly ISplClientModelUpgrade m_SplClientModelUpgrade;
    private readonly IDataTypeConverter m_CustomDataTypeConverter;

    public ExpandoTransformer(
      IObjectCollector objectCollector,
      IObjectFrameAccessor objectFrameAccessor,
      ISplClientModelUpgrade splClientModelUpgrade,
      IDataTypeConverter customDataTypeConverter)
    {
      if (objectCollector == null)
        throw new ArgumentNullException(nameof (objectCollector));
      if (objectFrameAccessor == null)
        throw new ArgumentNullException(nameof (objectFrameAccessor));
      if (splClientModelUpgrade == null)
        throw new ArgumentNullException(nameof (splClientModelUpgrade));
      if (customDataTypeConverter == null)
        throw new ArgumentNullException(nameof (customDataTypeConverter));
      m_ObjectCollector = objectCollector;
      m_ObjectFrameAccessor = objectFrameAccessor;
      m_SplClientModelUpgrade = splClientModelUpgrade;
      m_CustomDataTypeConverter = customDataTypeConverter;
    }

    public void TransformForeignExpando(
      IUnspecificCpu cpu,
      IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> expandoTransformDescs)
    {
      foreach (IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc> transformDesc in expandoTransformDescs)
      {
        Type attributeSetType = transformDesc.OldExpandoHostType;
        foreach (ICoreObject instance in m_ObjectCollector.GetObjectsToUpgrade(cpu, attributeSetType))
        {
          foreach (IExpandoAttributeRelocateTransformDesc attributeTransformDesc in transformDesc.AttributeTransformDescs)
          {
            // Objects for which no new target is found are skipped for that description. Each
            // description is processed on its own, with its own write list.
            if (m_ObjectCollector.TryGetNewTargetObject(m_SplClientModelUpgrade, instance, attributeTransformDesc.OldTargetCoreType, attributeTransformDesc.SourceToTargetResolver, out ICoreObject newTargetObject))
              TransformData(transformDesc.OldExpandoType, attributeTransformDesc, instance, newTargetObject);
          }
        }
      }
    }

    public void TransformLocalExpando(
      IUnspecificCpu cpu,
      IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> expandoTransformDescs)
    {
      foreach (IExpandoTransformDesc<IExpandoAttributeTransformDesc> transformDesc in expandoTransformDescs)
      {
        Type attributeSetType = transformDesc.OldExpandoHostType;
        foreach (ICoreObject instance in m_ObjectCollector.GetObjectsToUpgrade(cpu, attributeSetType))
        {
          // A fresh list per host, written to that host at the end of TransformDatas.
          IList<AttributeValueInfo> attributeValueInfos = (IList<AttributeValueInfo>) new List<AttributeValueInfo>();
          ICoreObject targetCoreObject = instance;
          // Source and target are the same object, and passing true for removeExpandoDirect clears
          // each moved attribute in the set it was read from.
          TransformDatas(transformDesc.OldExpandoType, transformDesc.AttributeTransformDescs, attributeValueInfos, instance, targetCoreObject, true);
        }
      }
    }

    private void TransformDatas(
      Type expandoType,
      IEnumerable<IExpandoAttributeTransformDesc> mappings,
      IList<AttributeValueInfo> attributeValueInfos,
      ICoreObject sourceCoreObject,
      ICoreObject targetCoreObject,
      bool removeExpandoDirect)
    {
      // Without the expando set nothing is queued, and the later SetAttributes call receives the
      // list as it was passed in; both callers pass a new empty list.
      if (m_ObjectFrameAccessor.TryGetExpando(sourceCoreObject, expandoType, out IGenericAttributeSet expandoSet))
      {
        foreach (IExpandoAttributeTransformDesc mapping in mappings)
          TransformSingleData(expandoType, attributeValueInfos, sourceCoreObject, targetCoreObject, mapping, expandoSet, removeExpandoDirect);
      }
      // All plain values queued by the descriptions are written in one call after the loop,
      // whereas links were already added directly by TransformExpandoLink.
      targetCoreObject.SetAttributes(attributeValueInfos.ToArray<AttributeValueInfo>());
    }

    private void TransformData(
      Type expandoType,
      IExpandoAttributeTransformDesc mapping,
      ICoreObject sourceCoreObject,
      ICoreObject targetCoreObject)
    {
      // Wraps one description in a single-item list so that the foreign path reuses
      // TransformDatas, with removal routed to the upgraded source object.
      TransformDatas(expandoType, (IEnumerable<IExpandoAttributeTransformDesc>) new List<IExpandoAttributeTransformDesc>()
      {
        mapping
      }, (IList<AttributeValueInfo>) new List<AttributeValueInfo>(), sourceCoreObject, targetCoreObject, false);
    }

    private void TransformSingleData(
      Type oldExpandoType,
      IList<AttributeValueInfo> attributeValueInfos,
      ICoreObject sourceCoreObject,
      ICoreObject targetCoreObject,
      IExpandoAttributeTransformDesc mapping,
      IGenericAttributeSet expandoSet,
      bool removeExpandoDirect)
    {
      // Pattern-based convert descriptions read several attributes and never clear them. Other
      // descriptions read one attribute, and a null value ends the work for that description
      // without removing anything.
      if (IsSourcePatternBasedCovertExpando(mapping))
      {
        TransformPatternBasedData(expandoSet, (IConvertExpandoAttributeTransformDesc) mapping, targetCoreObject, attributeValueInfos);
      }
      else
      {
        object attribute = expandoSet.GetAttribute(mapping.SourceAttributeName);
        if (attribute == null)
          return;
        TransformSingleValue(attributeValueInfos, targetCoreObject, mapping, attribute);
        RemoveExpandoAttribute(oldExpandoType, sourceCoreObject, mapping, expandoSet, removeExpandoDirect);
      }
    }

    private void RemoveExpandoAttribute(
      Type oldExpandoType,
      ICoreObject sourceCoreObject,
      IExpandoAttributeTransformDesc mapping,
      IGenericAttributeSet expandoSet,
      bool removeExpandoDirect)
    {
      // This is true on the local path and false on the foreign path.
      if (removeExpandoDirect)
        expandoSet.SetAttribute(mapping.SourceAttributeName, (object) null);
      else
        RemoveExpandoAttributeInCorrespondingTargetObject(oldExpandoType, mapping, sourceCoreObject);
    }

    private void TransformPatternBasedData(
      IGenericAttributeSet expandoSet,
      IConvertExpandoAttributeTransformDesc mapping,
      ICoreObject targetCoreObject,
      IList<AttributeValueInfo> attributeValueInfos)
    {
      // Only string values are collected. For the attributes "Ref0" = "a" and "Ref1" = "b" with
      // the source name "Ref", the convert function receives the array {"a","b"}, in the order
      // that Names yields them.
      IList<string> aList = (IList<string>) new List<string>();
      foreach (string attributesStartsWith in GetAttributesStartsWith(expandoSet, mapping.SourceAttributeName))
      {
        if (expandoSet.GetAttribute(attributesStartsWith) is string ubString)
          aList.Add(ubString);
      }
      // The converted result goes through TransformSingleValue. It therefore becomes a link if it
      // is a core object, and it is converted again if its type still differs from
      // TargetAttributeType.
      TransformSingleValue(attributeValueInfos, targetCoreObject, mapping, mapping.ConvertFunction((object) aList.ToArray<string>()));
    }

    private IEnumerable<string> GetAttributesStartsWith(
      IGenericAttributeSet expandoAttributeSet,
      string relation)
    {
      return expandoAttributeSet.Names.Cast<string>().Where<string>((Func<string, bool>) (t => t.StartsWith(relation)));
    }

    private bool IsSourcePatternBasedCovertExpando(
      IExpandoAttributeTransformDesc mapping)
    {
      // Plain descriptions, and convert descriptions with SourceIsPatternBased false, take the
      // single-attribute path.
      return mapping is IConvertExpandoAttributeTransformDesc && ((IConvertExpandoAttributeTransformDesc) mapping).SourceIsPatternBased;
    }

    private void RemoveExpandoAttributeInCorrespondingTargetObject(
      Type expandoType,
      IExpandoAttributeTransformDesc mapping,
      ICoreObject sourceCoreObject)
    {
      ICoreObject newUpgradeObjectFor = m_SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(sourceCoreObject);
      // When the source maps to itself, there is no separate upgraded object to clean up.
      if (newUpgradeObjectFor.Equals(sourceCoreObject))
        return;
      // The set is matched by its type name among the upgraded object's declared attribute sets.
      // SingleOrDefault throws if two sets share that name, and no match means nothing is cleared.
      IAttributeSetInfo attributeSetInfo = Enumerable.OfType<IAttributeSetInfo>((IEnumerable) newUpgradeObjectFor.GetObjectType().AttributeSets).SingleOrDefault<IAttributeSetInfo>((Func<IAttributeSetInfo, bool>) (t => t.Name.Equals(expandoType.Name)));
      if (attributeSetInfo == null)
        return;
      ((IGenericAttributeSet) newUpgradeObjectFor.GetAttributeSet(attributeSetInfo, (GenericInterfaceMode) 1, (GenericAccessMode) 1, true)).SetAttribute(mapping.SourceAttributeName, (object) null);
    }

    private void TransformSingleValue(
      IList<AttributeValueInfo> attributeValueInfos,
      ICoreObject targetCoreObject,
      IExpandoAttributeTransformDesc mapping,
      object attributeValue)
    {
      if (attributeValue is ICoreObject coreObject)
      {
        TransformExpandoLink(targetCoreObject, mapping, coreObject);
      }
      else
      {
        // Conversion runs only for convert descriptions and only on a type mismatch. An int 5 with
        // TargetAttributeType int is written as is, while with TargetAttributeType string,
        // ConvertFunction(5) is called first.
        if (attributeValue != null && mapping is IConvertExpandoAttributeTransformDesc && attributeValue.GetType() != ((IConvertExpandoAttributeTransformDesc) mapping).TargetAttributeType)
          attributeValue = ((IConvertExpandoAttributeTransformDesc) mapping).ConvertFunction(attributeValue);
        // AddAttributeToWrite receives the shared list, which TransformDatas later writes to the
        // target.
        m_ObjectFrameAccessor.AddAttributeToWrite(attributeValueInfos, targetCoreObject, mapping, attributeValue, m_CustomDataTypeConverter);
      }
    }

    private void TransformExpandoLink(
      ICoreObject targetCoreObject,
      IExpandoAttributeTransformDesc mapping,
      ICoreObject coreObject)
    {
      // A link whose target cannot be resolved on the old model is skipped.
      if (!mapping.SourceToTargetResolver.TryResolveTargetObjectOnOldModel(coreObject, out ICoreObject targetObject))
        return;
      // The resolved old-model object is mapped to its upgraded counterpart, and a deleted
      // counterpart gets no link.
      ICoreObject newUpgradeObjectFor = m_SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(targetObject);
      if (newUpgradeObjectFor.IsDeleted)
        return;
      // Links are added immediately rather than queued in the write list.
      targetCoreObject.AddLink(mapping.TargetRelationId, newUpgradeObjectFor);
    }
  }
}
