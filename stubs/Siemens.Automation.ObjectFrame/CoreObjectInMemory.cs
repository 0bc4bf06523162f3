// Stands in for the host framework's object frame: an object of the model as the core context keeps it,
// its attribute values held in memory by attribute set and slot, its links by relation.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    internal class CoreObjectInMemory : ICoreObject
    {
        // The attribute values: by attribute set and slot, or by expando set and name.
        readonly Dictionary<object, object> m_Values = new Dictionary<object, object>();
        readonly Dictionary<RelationId, List<ICoreObject>> m_Links = new Dictionary<RelationId, List<ICoreObject>>();
        readonly TypeId m_TypeId;

        internal CoreObjectInMemory(ICoreContext context, TypeId typeId, bool transient)
        {
            Context = context;
            m_TypeId = typeId;
            IsTransient = transient;
        }

        public ICoreContext Context { get; }

        public bool IsTransient { get; }

        /// <summary>The object it was created below, or null.</summary>
        internal ICoreObject Parent { get; set; }

        /// <summary>
        /// Every attribute set is offered, so nothing has to be created: a set with a registered factory
        /// as that factory creates it, any other as an expando set.
        /// </summary>
        public IAttributeSet GetAttributeSet(Type attributeSetType, bool create)
        {
            return AttributeSetRegistry.Create(attributeSetType, this) ?? new GenericAttributeSetInMemory(this, attributeSetType);
        }

        public IAttributeSet GetAttributeSet(Type attributeSetType)
        {
            return GetAttributeSet(attributeSetType, true);
        }

        public IObjectTypeInfo GetObjectType()
        {
            return new ObjectTypeInfo(m_TypeId);
        }

        public ICoreObject GetLinkedObject(RelationId relation, GetLinkedObjectsFlags flags)
        {
            return m_Links.TryGetValue(relation, out List<ICoreObject> linked) ? linked.FirstOrDefault() : null;
        }

        public ICoreObjectCollection GetLinkedObjects(RelationId relation, GetLinkedObjectsFlags flags)
        {
            return new CoreObjectCollection(m_Links.TryGetValue(relation, out List<ICoreObject> linked) ? linked : Enumerable.Empty<ICoreObject>());
        }

        internal void AddLink(RelationId relation, ICoreObject target)
        {
            if (!m_Links.TryGetValue(relation, out List<ICoreObject> linked))
            {
                m_Links[relation] = linked = new List<ICoreObject>();
            }
            linked.Add(target);
        }

        /// <summary>
        /// Reads a slot. A generated array is kept as its shared buffer and handed out as a new array over
        /// it; a value that can be cloned (blobs, the framework's own arrays, maps) is kept and handed out
        /// as a copy. So changing a value read does not change the stored one until it is set again.
        /// </summary>
        internal object GetValue(object key)
        {
            m_Values.TryGetValue(key, out object value);
            return value is CoreArrayBuffer buffer ? buffer.CreateCoreArray() : value is ICloneable copyable ? copyable.Clone() : value;
        }

        /// <summary>Sets a slot; null empties it.</summary>
        internal void SetValue(object key, object value)
        {
            if (m_Values.TryGetValue(key, out object old) && old is CoreArrayBuffer oldBuffer)
            {
                oldBuffer.RemoveFromMemory();
            }
            if (value == null)
            {
                m_Values.Remove(key);
                return;
            }
            m_Values[key] = value is ICoreArrayInternal array ? array.Buffer.Clone() : value is ICloneable copyable ? copyable.Clone() : value;
        }
    }
}
