/*
 * Wraps ObjectFrame core object access for the convert tasks: it reads attribute sets and expandos
 * by type, follows relations in detached-only mode, and queues converted attribute values for
 * writing. AddAttributeToWrite looks up the target attribute's metadata on the target object's
 * type, converts the value, and appends an AttributeValueInfo to the caller's list. Nothing is
 * written there; the caller writes the list later with SetAttributes, as ObjectTypeTransformer
 * does.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    using System;
    using System.Collections.Generic;
    using Interfaces;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Utilities;

    internal class ObjectFrameAccessor : IObjectFrameAccessor
    {
        public bool TryGetAttributeSet(ICoreObject coreObject, Type attributeSetType,
                                       out IGenericAttributeSet attributeSet)
        {
            // Any result that is not an IGenericAttributeSet, null included, makes the method
            // return false.
            attributeSet = coreObject.GetAttributeSet(attributeSetType) as IGenericAttributeSet;
            return attributeSet != null;
        }

        public void AddAttributeToWrite(IList<AttributeValueInfo> attributeValueInfos, ICoreObject targetCoreObject,
                                        IAttributeTransformDesc mapping, object fieldValue,
                                        IDataTypeConverter customDataTypeConverter)
        {
            // The set is looked up by the full name of the target set type in the target object's
            // type metadata, not on the instance.
            var attributeSet = GetAttributeSetInfo(targetCoreObject, mapping.TargetAttributeSetType.FullName);
            var attributeIndex = attributeSet.Attributes.GetIndex(mapping.TargetAttributeName);
            var attributeInfo = attributeSet.Attributes[attributeIndex];
            // Type.GetType returns null for a type string it cannot resolve. In that case a
            // non-custom value is passed on unconverted.
            var type = Type.GetType(attributeInfo.DataType.TypeString);

            // Custom data types go through the supplied converter. Other types are coerced by
            // ChangeType, for example an int 3 into a string type gives "3"; ChangeType throws
            // when the value cannot be converted.
            if (attributeInfo.DataType.IsCustom)
            {
                fieldValue = customDataTypeConverter.Convert(fieldValue);
            }
            else
            if (type != null)
            {
                fieldValue = System.Convert.ChangeType(fieldValue, type);
            }

            var targetAttributeWithValue = new AttributeValueInfo(attributeSet, mapping.TargetAttributeName, fieldValue);
            attributeValueInfos.Add(targetAttributeWithValue);
        }

        public bool TryGetExpando(ICoreObject instance, Type expandoType, out IGenericAttributeSet expando)
        {
            expando = instance.GetAttributeSet(expandoType) as IGenericAttributeSet;
            return expando != null;
        }

        public IEnumerable<ICoreObject> GetLinkedObjects(ICoreObject sourceObject, RelationId relation)
        {
            // Uses the same detached-only flag as GetLinkedObject below.
            var coreObjects = sourceObject.GetLinkedObjects(relation, GetLinkedObjectsFlags.DetachedOnly).ToListAndDispose();
            return coreObjects;
        }

        public ICoreObject GetLinkedObject(ICoreObject sourceObject, RelationId relation)
        {
            return sourceObject.GetLinkedObject(relation, GetLinkedObjectsFlags.DetachedOnly);
        }

        public bool HasRelation(ICoreObject sourceObject, RelationId relation)
        {
            return ModelUtilities.HasRelation(sourceObject, relation);
        }

        private IAttributeSetInfo GetAttributeSetInfo(ICoreObject coreObject, string attributeSetName)
        {
            return coreObject.GetObjectType().AttributeSets[attributeSetName];
        }
    }
}
