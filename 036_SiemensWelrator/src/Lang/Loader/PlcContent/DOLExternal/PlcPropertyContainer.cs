using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// The properties of an entity of the PLC content (or of a part of it, e.g. a memory area), by name; one property a name.
    /// </summary>
    public class PlcPropertyContainer : VelvoTroPropertyContainer
    {
        private readonly List<IPlcEntityProperty> m_Properties = new List<IPlcEntityProperty>();

        /// <summary>
        /// All properties, in the order added.
        /// </summary>
        public IEnumerable<IPlcEntityProperty> Properties => m_Properties.AsReadOnly();

        /// <summary>
        /// Adds the property; one of the same name is replaced. True once added.
        /// </summary>
        public bool AddProperty(IPlcEntityProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            m_Properties.RemoveAll(existing => existing.Name == property.Name);
            m_Properties.Add(property);
            return true;
        }

        /// <summary>
        /// Removes the property; null or an unknown property changes nothing (false).
        /// </summary>
        public bool RemoveProperty(IPlcEntityProperty property)
        {
            return property != null && m_Properties.Remove(property);
        }

        /// <summary>
        /// The property of the name with a value of type <typeparamref name="T"/>; null where there is none.
        /// </summary>
        public PlcEntityProperty<T> GetProperty<T>(string propertyId)
        {
            return m_Properties.OfType<PlcEntityProperty<T>>().FirstOrDefault(property => property.Name == propertyId);
        }

        /// <summary>
        /// The properties with values of type <typeparamref name="T"/>.
        /// </summary>
        public IEnumerable<PlcEntityProperty<T>> GetProperties<T>()
        {
            return m_Properties.OfType<PlcEntityProperty<T>>().ToList();
        }

        public T GetPropertyValue<T>(string propertyId)
        {
            PlcEntityProperty<T> property = GetProperty<T>(propertyId);
            return property == null ? default(T) : property.Value;
        }

        /// <summary>
        /// Sets the value of the property of the name; where there is none of type <typeparamref name="T"/>, it is added.
        /// True once set.
        /// </summary>
        public bool SetPropertyValue<T>(string propertyId, T value)
        {
            PlcEntityProperty<T> property = GetProperty<T>(propertyId);
            if (property == null)
            {
                property = new PlcEntityProperty<T>(propertyId);
                AddProperty(property);
            }
            property.Value = value;
            return true;
        }
    }
}
