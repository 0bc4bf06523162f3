/*
 * Holds a stored object, its context and a cache of attribute sets, and answers typed lookups and
 * linked-object queries against that object. The constructor loads only the attribute set types
 * listed in the Initializer. It keeps each set only when the returned object implements the
 * requested type, so As<T> later returns default for any type not requested or not supported. The
 * accessors tolerate a null object by returning null, false or an empty list.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal class CoreObjectAccess : ICoreObjectAccess
    {
        /// <summary>
        /// May be null; the constructor then returns early, leaving the context and the attribute
        /// cache null.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        private readonly ICoreContext m_CoreContext;
        /// <summary>
        /// Keyed by the requested interface type; filled once in the constructor and read by
        /// As&lt;T&gt;.
        /// </summary>
        private readonly IDictionary<Type, IAttributeSet> m_AttributeSets;

        protected CoreObjectAccess(Initializer initializer)
        {
            m_CoreObject = initializer.CoreObject;

            if (m_CoreObject == null)
                return;

            m_CoreContext = m_CoreObject.Context;

            // ObjectTypeInfo reads m_CoreObject, which is already assigned above; the dictionary
            // is sized by the number of attribute sets the object type declares.
            IAttributeSetInfoCollection attributeSetInfos = ObjectTypeInfo.AttributeSets;
            m_AttributeSets = new Dictionary<Type, IAttributeSet>(attributeSetInfos.Count);

            foreach (Type typeAttrSet in initializer.AttributeSetTypes)
            {
                // A null or non-matching result fails the IsInstanceOfType test below and is not
                // cached.
                IAttributeSet attrSet = m_CoreObject.GetAttributeSet(typeAttrSet, false);
                // In debug builds asserts that a reference object still resolves to its target.
                System.Diagnostics.Debug.Assert(!m_CoreObject.IsTRef || ((ICoreTRef)m_CoreObject).IsObjectAvailable);
                // Caching only matching sets keeps the cast in As<T> from failing.
                if (typeAttrSet.IsInstanceOfType(attrSet))
                    m_AttributeSets.Add(typeAttrSet, attrSet);
            }
        }

        public ICoreObject CoreObject
        {
            get
            {
                return m_CoreObject;
            }
        }

        public IObjectTypeInfo ObjectTypeInfo
        {
            get
            {
                if (m_CoreObject == null)
                    return null;

                return m_CoreObject.GetObjectType();
            }
        }

        public ICoreContext CoreContext
        {
            get
            {
                return m_CoreContext;
            }
        }

        /// <summary>
        /// Lookup is by the exact type argument, so asking for a base interface of a cached set
        /// returns default unless that base type was itself requested.
        /// </summary>
        public T As<T>()
        {
            if (m_AttributeSets == null)
                return default(T);

            if (m_AttributeSets.ContainsKey(typeof(T)))
                return (T)m_AttributeSets[typeof(T)];
            else
                return default(T);
        }

        /// <summary>
        /// False when there is no object; otherwise compares the current object type id.
        /// </summary>
        public bool IsType(TypeId typeId)
        {
            if (ObjectTypeInfo == null)
                return false;

            return (ObjectTypeInfo.Id == typeId);
        }

        public ICoreObject GetLinkedObject(RelationId relationId)
        {
            if (m_CoreObject == null)
                return null;

            return m_CoreObject.GetLinkedObject(relationId);
        }

        /// <summary>
        /// The flags exclude deleted and reference objects; items are copied into a new list
        /// because the source collection is disposed when the using block ends.
        /// </summary>
        public IList<ICoreObject> GetLinkObjectsOfType(RelationId relation, IObjectTypeInfo typeInfo)
        {
            if (m_CoreObject == null)
                return new ICoreObject[0];

            using (ICoreObjectCollection linkedObjects = m_CoreObject.GetLinkedObjects(relation, typeInfo,
                GetLinkedObjectsFlags.IgnoreDeleted | GetLinkedObjectsFlags.IgnoreTRefs))
            {
                int linkedObjectCount = linkedObjects.Count;

                IList<ICoreObject> retValue = new List<ICoreObject>(linkedObjectCount);

                if (linkedObjectCount > 0)
                {
                    foreach (ICoreObject linkedObject in linkedObjects)
                        retValue.Add(linkedObject);
                }

                return retValue;
            }
        }

        /// <summary>
        /// Carries the object and the attribute set type list from a factory to the constructor; as
        /// a struct it is copied, but every copy refers to the same list.
        /// </summary>
        internal struct Initializer
        {
            public ICoreObject CoreObject { get; private set; }
            public List<Type> AttributeSetTypes { get; private set; }

            public Initializer(ICoreObject coreObject, List<Type> attributeSetTypes)
                : this()
            {
                CoreObject = coreObject;
                AttributeSetTypes = attributeSetTypes;
            }
        }
    }
}
