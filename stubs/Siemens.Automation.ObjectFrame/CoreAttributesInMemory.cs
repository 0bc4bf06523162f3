// Stands in for the host framework's object frame: the core attributes (name, author, comment,
// subtype) of an object in memory, kept as its expando attributes of those names (what GetName and
// GetCoreSubtype read); the parent is the object it was created under.
namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CoreAttributesInMemory : ICoreAttributes, IGenericAttributeSet
    {
        readonly GenericAttributeSetInMemory m_Values;
        readonly CoreObjectInMemory m_CoreObject;

        internal CoreAttributesInMemory(CoreObjectInMemory coreObject)
        {
            m_CoreObject = coreObject;
            m_Values = new GenericAttributeSetInMemory(coreObject, typeof(ICoreExpandoAttributes));
        }

        public string Name { get => (string)m_Values.GetAttribute(nameof(Name)); set => m_Values.SetAttribute(nameof(Name), value); }
        public string Author { get => (string)m_Values.GetAttribute(nameof(Author)); set => m_Values.SetAttribute(nameof(Author), value); }
        public string Comment { get => (string)m_Values.GetAttribute(nameof(Comment)); set => m_Values.SetAttribute(nameof(Comment), value); }
        public string Subtype { get => (string)m_Values.GetAttribute(nameof(Subtype)); set => m_Values.SetAttribute(nameof(Subtype), value); }
        public ICoreObject Parent => m_CoreObject.Parent;
        public ICoreObject CoreObject => m_CoreObject;
        /// <summary>The times written under these names; the in-memory store keeps no others (default before one is written).</summary>
        public System.DateTime CreationTime => m_Values.GetAttribute(nameof(CreationTime)) as System.DateTime? ?? default(System.DateTime);
        public System.DateTime ModifiedTime => m_Values.GetAttribute(nameof(ModifiedTime)) as System.DateTime? ?? default(System.DateTime);
        public ICoreObject Environment => (m_CoreObject.Context as CoreContext)?.EnvironmentRootObject;

        public object GetAttribute(string name) => name == nameof(Parent) ? Parent : m_Values.GetAttribute(name);
        public void SetAttribute(string name, object value) => m_Values.SetAttribute(name, value);
        public int AttributeCount => m_Values.AttributeCount;
        public IGenericAttributeSetEnumerator GetEnumerator() => m_Values.GetEnumerator();
        public void SetAttribute(int index, object value) => m_Values.SetAttribute(index, value);
    }
}
