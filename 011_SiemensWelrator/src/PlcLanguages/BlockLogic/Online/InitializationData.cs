namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;

    /// <summary>
    /// What a new or updated object gets from an upload: its type, the library element it stems from, attribute values by
    /// attribute set, and initializers of its own. The values go into the object when it is created (GetCreateParams)
    /// or onto an existing one (ApplyInitializerData).
    /// </summary>
    public class InitializationData : IInitializationData
    {
        private readonly Dictionary<Type, Dictionary<string, object>> m_Attributes = new Dictionary<Type, Dictionary<string, object>>();
        private readonly List<ICustomObjectInitializer> m_CustomInitializers = new List<ICustomObjectInitializer>();

        public IObjectTypeInfo ObjectType { get; set; }

        public ICoreObject LibraryInstance { get; set; }

        public IEnumerable<ICustomObjectInitializer> CustomInitializers => m_CustomInitializers;

        /// <summary>
        /// Parameters to create the object with the attribute values.
        /// </summary>
        public ICreateParams GetCreateParams()
        {
            return new CreateParams
            {
                Initializer = m_Attributes.ToDictionary(set => set.Key.FullName, set => (IDictionary<string, object>)new Dictionary<string, object>(set.Value))
            };
        }

        public bool GetAttributeValue<T>(Type attributeSet, string attributeName, out T attributeValue)
        {
            if (m_Attributes.TryGetValue(attributeSet, out var attributes) && attributes.TryGetValue(attributeName, out object value) && value is T typedValue)
            {
                attributeValue = typedValue;
                return true;
            }
            attributeValue = default(T);
            return false;
        }

        public void SetAttributeValue(Type attributeSet, string attributeName, object attributeValue)
        {
            if (!m_Attributes.TryGetValue(attributeSet, out var attributes))
            {
                attributes = new Dictionary<string, object>();
                m_Attributes.Add(attributeSet, attributes);
            }
            attributes[attributeName] = attributeValue;
        }

        public bool DeleteAttribute(Type attributeSet, string attributeName)
        {
            return m_Attributes.TryGetValue(attributeSet, out var attributes) && attributes.Remove(attributeName);
        }

        public void AddCustomInitializers(IEnumerable<ICustomObjectInitializer> customInitializers)
        {
            if (customInitializers != null)
            {
                m_CustomInitializers.AddRange(customInitializers);
            }
        }

        /// <summary>
        /// Writes the attribute values of the map (by attribute set, then by attribute name) into the object, as
        /// <see cref="ApplyInitializerData(ICoreObject)"/> does with the values it holds.
        /// </summary>
        public static void ApplyInitializerData(ICoreObject coreObject, Siemens.Automation.Basics.Collections.Generic.PEDictionary<Type, Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, object>> initializer)
        {
            var initializationData = new InitializationData();
            foreach (var set in initializer)
            {
                foreach (var attribute in set.Value)
                {
                    initializationData.SetAttributeValue(set.Key, attribute.Key, attribute.Value);
                }
            }
            initializationData.ApplyInitializerData(coreObject);
        }

        /// <summary>
        /// Writes the attribute values into the object's attribute sets (by the sets' properties, or by name in an expando
        /// set), then runs the custom
        /// initializers.
        /// </summary>
        public void ApplyInitializerData(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            foreach (var set in m_Attributes)
            {
                IAttributeSet attributeSet = coreObject.GetAttributeSet(set.Key);
                foreach (var attribute in set.Value)
                {
                    var property = set.Key.GetProperty(attribute.Key);
                    if (property != null)
                    {
                        property.SetValue(attributeSet, attribute.Value);
                    }
                    else if (attributeSet is IGenericAttributeSet expandoAttributes)
                    {
                        // Expando attributes have no property of their own: they are set by name.
                        expandoAttributes.SetAttribute(attribute.Key, attribute.Value);
                    }
                }
            }
            foreach (ICustomObjectInitializer initializer in m_CustomInitializers)
            {
                initializer.Initialize(coreObject);
            }
        }
    }
}
