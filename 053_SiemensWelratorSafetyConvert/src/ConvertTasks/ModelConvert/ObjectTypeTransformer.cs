/*
 * Applies object type transform descriptions to the old model of one CPU. For each description it
 * collects the objects to upgrade of the source type and reads their source attribute set when
 * present. For each attribute relocation it resolves the new target object and writes the
 * converted value there. Relation transforms then re-create links on a resolved new target,
 * pointing at the upgrade counterparts of the objects the source was linked to. The four
 * collaborators are required and fixed at construction.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.FPlus.FEngine.Interface.Model;
    using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
    using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class ObjectTypeTransformer : IObjectTypeTransformer
    {
        private readonly IObjectCollector m_ObjectCollector;
        private readonly IObjectFrameAccessor m_ObjectFrameAccessor;
        private readonly ISplClientModelUpgrade m_SplClientModelUpgrade;
        private readonly IDataTypeConverter m_DataTypeConverter;

        public ObjectTypeTransformer(IObjectCollector objectCollector, IObjectFrameAccessor objectFrameAccessor,
                                     ISplClientModelUpgrade splClientModelUpgrade, IDataTypeConverter dataTypeConverter)
        {
            if (objectCollector == null)
            {
                throw new ArgumentNullException(nameof(objectCollector));
            }

            if (objectFrameAccessor == null)
            {
                throw new ArgumentNullException(nameof(objectFrameAccessor));
            }

            if (splClientModelUpgrade == null)
            {
                throw new ArgumentNullException(nameof(splClientModelUpgrade));
            }

            if (dataTypeConverter == null)
            {
                throw new ArgumentNullException(nameof(dataTypeConverter));
            }

            m_ObjectCollector = objectCollector;
            m_ObjectFrameAccessor = objectFrameAccessor;
            m_SplClientModelUpgrade = splClientModelUpgrade;
            m_DataTypeConverter = dataTypeConverter;
        }

        public void Transform(IUnspecificCpu cpu, IEnumerable<IObjectTypeTransformDesc> objectTypeTransformDescs)
        {
            foreach (var typeMapping in objectTypeTransformDescs)
            {
                foreach (var sourceObject in m_ObjectCollector.GetObjectsToUpgrade(cpu, typeMapping.SourceObjectType))
                {
                    // A missing attribute set skips only the attribute relocations; the relations
                    // below are still transformed for the object.
                    if (m_ObjectFrameAccessor.TryGetAttributeSet(sourceObject, typeMapping.SourceAttributeSetType, out var sourceAttributeSet))
                    {
                        TransformDatas(sourceObject, sourceAttributeSet, typeMapping.AttributeTransformDescs);
                    }

                    TransformRelations(sourceObject, typeMapping.RelationTransformDescs);
                }
            }
        }

        private void TransformDatas(ICoreObject sourceObject, IGenericAttributeSet sourceAttributeSet, IEnumerable<IAttributeRelocateTransformDesc> attributeTransformDescs)
        {
            foreach (var attributeTransformDesc in attributeTransformDescs)
            {
                // Relocations whose target cannot be resolved are skipped without error. Each
                // successful one is written separately.
                if (m_ObjectCollector.TryGetNewTargetObject(m_SplClientModelUpgrade, sourceObject, attributeTransformDesc.OldTargetCoreType, attributeTransformDesc.SourceToTargetResolver, out var newTargetObject))
                {
                    TransformData(sourceAttributeSet, attributeTransformDesc, newTargetObject);
                }
            }
        }

        private void TransformData(IGenericAttributeSet sourceAttributeSet, IAttributeRelocateTransformDesc attributeTransformDesc, ICoreObject targetCoreObject)
        {
            // ObjectFrameAccessor adds exactly one entry, so each SetAttributes call writes a
            // single attribute.
            IList<AttributeValueInfo> attributeValueInfos = new List<AttributeValueInfo>();

            m_ObjectFrameAccessor.AddAttributeToWrite(attributeValueInfos,
                                                      targetCoreObject,
                                                      attributeTransformDesc,
                                                      sourceAttributeSet.GetAttribute(attributeTransformDesc.SourceAttributeName),
                                                      m_DataTypeConverter);

            // An empty list or an empty SafetySystemVersion returns early. SetAttributes is then
            // never called, so the target keeps whatever value it had.
            if (IsEmptySafetySystemVersion(attributeTransformDesc, attributeValueInfos))
            {
                return;
            }

            targetCoreObject.SetAttributes(attributeValueInfos.ToArray());
        }

        private bool IsEmptySafetySystemVersion(IAttributeRelocateTransformDesc attributeTransformDesc, IList<AttributeValueInfo> attributeValueInfos)
        {
            if (attributeValueInfos.Count < 1)
            {
                return true;
            }

            // Only the SafetySystemVersion attribute of FailsafeProgramSettings gets this check,
            // matched by full type name and attribute name. For example, "" or null there returns
            // true, while an empty value for any other attribute is still written.
            if (attributeTransformDesc.OldTargetCoreType.FullName == Siemens.Welrator.Safety.Model.FailsafeProgramSettings.FullName
                && attributeTransformDesc.TargetAttributeName == "SafetySystemVersion")
            {
                // The value is cast to string, so this check expects the converted value to be a
                // string.
                if (string.IsNullOrEmpty((string)attributeValueInfos[0].Value))
                {
                    return true;
                }
            }

            return false;
        }

        private void TransformRelations(ICoreObject sourceObject, IEnumerable<IRelationTransformDesc> relationTransformDescs)
        {
            foreach (var relationTransformDesc in relationTransformDescs)
            {
                TransformRelation(sourceObject, relationTransformDesc);
            }
        }

        private void TransformRelation(ICoreObject sourceObject, IRelationTransformDesc relationTransformDesc)
        {
            if (m_ObjectCollector.TryGetNewTargetObject(m_SplClientModelUpgrade, sourceObject,
                                                        relationTransformDesc.OldTargetObjectType,
                                                        relationTransformDesc.SourceToTargetResolver,
                                                        out var newTargetObject))
            {
                TransformRelationsForObject(sourceObject, newTargetObject, relationTransformDesc);
            }
        }

        private void TransformRelationsForObject(ICoreObject sourceObject, ICoreObject targetObject,
                                                 IRelationTransformDesc relationTransformDesc)
        {
            var connectedObjects = new List<ICoreObject>();
            // Uses flag None, unlike the detached-only lookups in ObjectFrameAccessor. A null
            // result means nothing to link, and the method returns without touching the target.
            using (var relatedObjects =
                sourceObject.TryGetLinkedObjects(relationTransformDesc.SourceRelationId, GetLinkedObjectsFlags.None))
            {
                if (relatedObjects == null)
                {
                    return;
                }

                foreach (ICoreObject relation in relatedObjects)
                {
                    // Each linked old object is swapped for its upgrade counterpart, and deleted
                    // counterparts are dropped. For example, three links with one deleted
                    // counterpart add two links.
                    var newUpgradeObjectFor = m_SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(relation);

                    if (!newUpgradeObjectFor.IsDeleted)
                    {
                        connectedObjects.Add(newUpgradeObjectFor);
                    }
                }
            }

            // All collected links are added in one call, after the source link result has been
            // disposed. The array is empty when every counterpart was deleted.
            targetObject.AddLinks(relationTransformDesc.TargetRelationId, connectedObjects.ToArray());
        }
    }
}
