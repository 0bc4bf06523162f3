using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro content info, as its users build and read it: the entities of a PLC's content (its
    /// target, blocks, events ...), one an id, in the order added.
    /// </summary>
    public class VelvoTroContentInfo
    {
        private readonly List<VelvoTroEntityInfo> m_Entities = new List<VelvoTroEntityInfo>();

        /// <summary>
        /// Adds the entity; one of the same id (where it has one) is replaced.
        /// </summary>
        public void AddEntity(VelvoTroEntityInfo entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }
            if (entity.Id != null)
            {
                m_Entities.RemoveAll(existing => Equals(existing.Id, entity.Id));
            }
            m_Entities.Add(entity);
        }

        /// <summary>
        /// Removes the entity; null or an entity not held changes nothing.
        /// </summary>
        public void RemoveEntity(VelvoTroEntityInfo entity)
        {
            if (entity != null)
            {
                m_Entities.Remove(entity);
            }
        }

        /// <summary>
        /// The entity of the id; null where there is none.
        /// </summary>
        public VelvoTroEntityInfo GetEntity(EntityInstanceId id)
        {
            return m_Entities.Find(entity => Equals(entity.Id, id));
        }

        /// <summary>The entities, in the order added.</summary>
        public IEnumerable<VelvoTroEntityInfo> GetEntities()
        {
            return m_Entities.AsReadOnly();
        }
    }
}
