using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// The velvo tro entity info, as its users build and read it: an entity of the PLC content (its kind by EntityId,
    /// e.g. "Block" or "Target"), its properties and the providers of its data.
    /// </summary>
    public class VelvoTroEntityInfo : PlcPropertyContainer
    {
        private readonly List<VelvoTroEntityProvider> m_EntityProviders = new List<VelvoTroEntityProvider>();

        public VelvoTroEntityInfo()
        {
        }

        /// <summary>
        /// An entity that starts with the properties of the container given.
        /// </summary>
        public VelvoTroEntityInfo(PlcPropertyContainer properties)
        {
            foreach (IPlcEntityProperty property in properties.Properties)
            {
                AddProperty(property);
            }
        }

        /// <summary>
        /// The id of the entity instance in the content (e.g. the RID of a block, or the target's id).
        /// </summary>
        public EntityInstanceId Id { get; set; }

        public string EntityId { get; set; }

        public void AddEntityProvider(VelvoTroEntityProvider entityProvider)
        {
            m_EntityProviders.Add(entityProvider);
        }

        /// <summary>The providers added, in their order.</summary>
        public IEnumerable<VelvoTroEntityProvider> GetEntityProvider()
        {
            return m_EntityProviders.AsReadOnly();
        }

        /// <summary>The first provider added that is a <typeparamref name="T"/>; null where none is.</summary>
        public T GetEntityProvider<T>() where T : class, VelvoTroEntityProvider
        {
            return m_EntityProviders.OfType<T>().FirstOrDefault();
        }
    }
}
