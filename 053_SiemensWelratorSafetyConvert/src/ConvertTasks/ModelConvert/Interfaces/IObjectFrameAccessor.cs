using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Extension class arround the informatio model, to access attibute sets in a controlled way.
    /// </summary>
    internal interface IObjectFrameAccessor
    {
        /// <summary>
        /// Returns false when the attribute set is not available, instead of throwing.
        /// </summary>
        bool TryGetAttributeSet(ICoreObject coreObject, System.Type attributeSetType, out IGenericAttributeSet attributeSet);

        /// <summary>
        /// Allows a save access to a generic attribute set with potential null value object.
        /// Adds the required attribute write information to the given list which then has to passed to metaobject.SetAttributes(...)
        /// </summary>
        void AddAttributeToWrite(IList<AttributeValueInfo> attributeValueInfos, ICoreObject targetCoreObject, IAttributeTransformDesc mapping, object fieldValue, IDataTypeConverter dataTypeConverter);

        /// <summary>
        /// Returns false when the instance has no expando of the given type.
        /// </summary>
        bool TryGetExpando(ICoreObject instance, System.Type expandoType, out IGenericAttributeSet expando);

        IEnumerable<ICoreObject> GetLinkedObjects(ICoreObject sourceObject, RelationId relation);

        ICoreObject GetLinkedObject(ICoreObject sourceObject, RelationId relation);

        bool HasRelation(ICoreObject sourceObject, RelationId relation);
    }
}
