/*
 * Describes one attribute of the openness object model as a fixed set of values: the attribute
 * name, the name of the property adapter that serves it, exactly one simple value type, and
 * separate read and write publication levels. The full constructor rejects a null name, adapter
 * name or type with ArgumentNullException, and wraps each publication level in its own
 * PublicationProvider without feature tokens. The short constructor publishes both read and write
 * at PublishedTypeDefinition. Every member is an explicit interface implementation, so callers
 * reach it only through one of the implemented interfaces.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Welrator.Safety.Openness.Attribute
{
    internal class DynamicAttribute : IAttributeSimple, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributePropertyAdapter
    {
        private readonly Type m_Type;
        private readonly string m_AttributeName;
        private readonly string m_PropertyAdapterName;
        private readonly IPublicationProvider m_ReadPublicationProvider;
        private readonly IPublicationProvider m_WritePublicationProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicAttribute"/> class. 
        /// </summary>
        public DynamicAttribute(string name, string propertyAdapterName, Type type,
                                    PublicationLevel readPublicationLevel, PublicationLevel writePublicationLevel)
        {
            m_AttributeName = name ?? throw new ArgumentNullException(nameof(name));
            m_PropertyAdapterName = propertyAdapterName ?? throw new ArgumentNullException(nameof(propertyAdapterName));
            m_Type = type ?? throw new ArgumentNullException(nameof(type));
            m_ReadPublicationProvider = new PublicationProvider(readPublicationLevel);
            m_WritePublicationProvider = new PublicationProvider(writePublicationLevel);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicAttribute"/> class. 
        /// </summary>
        public DynamicAttribute(string name, string propertyAdapterName, Type type) :
            this(name, propertyAdapterName, type, PublicationLevel.PublishedTypeDefinition, PublicationLevel.PublishedTypeDefinition)
        {
        }

        #region IAttribute Members

        string IAttribute.Name => m_AttributeName;

        IPublicationProvider IAttributeReadAccess.ReadPublicationProvider => m_ReadPublicationProvider;

        IPublicationProvider IAttributeWriteAccess.WritePublicationProvider => m_WritePublicationProvider;

        /// <summary>
        /// A new one-element array holding only the stored type is built on every read.
        /// </summary>
        IEnumerable<Type> ISimpleTypes.SimpleTypes => new[] { m_Type };

        string IAttributePropertyAdapter.PropertyAdapterName => m_PropertyAdapterName;

        #endregion
    }
}
