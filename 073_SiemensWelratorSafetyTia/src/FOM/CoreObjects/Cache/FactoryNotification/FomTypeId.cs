/*
 * Holds the set of object ids registered for one type, which lets the persistence service tell
 * when a type has no objects left. Because it is a HashSet, registering an id twice keeps one
 * entry: register X twice, remove X once, and IsEmpty returns true. Removing an id that is not
 * present throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal class FomTypeId : IFomTypeId
    {
        private readonly HashSet<ObjectId> m_ObjectIds;

        public FomTypeId(TypeId typeId)
        {
            TypeId = typeId;
            m_ObjectIds = new HashSet<ObjectId>();
        }

        public TypeId TypeId { get; private set; }

        public void RegisterObjectId(ObjectId objectId)
        {
            m_ObjectIds.Add(objectId);
        }

        public void RemoveObjectId(ObjectId objectId)
        {
            if (!ContainsObjectId(objectId))
            {
                throw new InvalidOperationException(objectId + " not registered for type " + TypeId);
            }
            m_ObjectIds.Remove(objectId);
        }

        public bool ContainsObjectId(ObjectId objectId)
        {
            return m_ObjectIds.Contains(objectId);
        }

        public bool IsEmpty()
        {
            return m_ObjectIds.Count == 0;
        }
    }
}
