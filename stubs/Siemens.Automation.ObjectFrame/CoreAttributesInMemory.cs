// Stands in for the host framework's object frame: the core attributes (name, author, comment,
// subtype, times, version ...) of an object in memory, kept as its expando attributes of those names (what GetName and
// GetSubtype read); the parent is the object it was created under.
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
        public bool IsReadOnly { get => m_Values.GetAttribute(nameof(IsReadOnly)) is bool readOnly && readOnly; set => m_Values.SetAttribute(nameof(IsReadOnly), value); }
        public ProtectionMode Protection { get => m_Values.GetAttribute(nameof(Protection)) is ProtectionMode mode ? mode : ProtectionMode.None; set => m_Values.SetAttribute(nameof(Protection), value); }
        public string Password { get => (string)m_Values.GetAttribute(nameof(Password)); set => m_Values.SetAttribute(nameof(Password), value); }
        public System.DateTime ModifiedTime { get => m_Values.GetAttribute(nameof(ModifiedTime)) is System.DateTime time ? time : default(System.DateTime); set => m_Values.SetAttribute(nameof(ModifiedTime), value); }
        /// <summary>An object's comment is an empty text until one is written.</summary>
        public CoreTextAttribute Comment { get => m_Values.GetAttribute(nameof(Comment)) as CoreTextAttribute ?? new CoreTextAttribute(); set => m_Values.SetAttribute(nameof(Comment), value); }
        public string Subtype { get => (string)m_Values.GetAttribute(nameof(Subtype)); set => m_Values.SetAttribute(nameof(Subtype), value); }
        public System.DateTime CreationTime { get => m_Values.GetAttribute(nameof(CreationTime)) as System.DateTime? ?? System.DateTime.MinValue; set => m_Values.SetAttribute(nameof(CreationTime), value); }
        public ICoreObject DerivedFrom => m_Values.GetAttribute(nameof(DerivedFrom)) as ICoreObject;
        public bool IsConstant { get => m_Values.GetAttribute(nameof(IsConstant)) as bool? ?? false; set => m_Values.SetAttribute(nameof(IsConstant), value); }
        public bool IsInternal { get => m_Values.GetAttribute(nameof(IsInternal)) as bool? ?? false; set => m_Values.SetAttribute(nameof(IsInternal), value); }
        public bool IsUndeletable { get => m_Values.GetAttribute(nameof(IsUndeletable)) as bool? ?? false; set => m_Values.SetAttribute(nameof(IsUndeletable), value); }
        public bool IsDeleted => m_CoreObject.IsDeleted;
        public bool IsDeleting => m_CoreObject.IsDeleting;
        public string Version { get => (string)m_Values.GetAttribute(nameof(Version)); set => m_Values.SetAttribute(nameof(Version), value); }
        public ICoreObject Parent => m_CoreObject.Parent;
        public ICoreObject CoreObject => m_CoreObject;
        public ICoreObject Environment => (m_CoreObject.Context as CoreContext)?.EnvironmentRootObject;
        public ICoreObject Target => m_CoreObject.GetTarget();
        public bool IsKnowHowProtected { get => m_Values.GetAttribute(nameof(IsKnowHowProtected)) is bool b && b; set => m_Values.SetAttribute(nameof(IsKnowHowProtected), value); }
        public string Culture { get => (string)m_Values.GetAttribute(nameof(Culture)); set => m_Values.SetAttribute(nameof(Culture), value); }

        public object GetAttribute(string name) => name == nameof(Parent) ? Parent : m_Values.GetAttribute(name);
        public void SetAttribute(string name, object value) => m_Values.SetAttribute(name, value);
        public int AttributeCount => m_Values.AttributeCount;
        public System.Collections.Generic.ICollection<string> Names => m_Values.Names;
        public System.Collections.Generic.ICollection<object> Values => m_Values.Values;
        public IGenericAttributeSetEnumerator GetEnumerator() => m_Values.GetEnumerator();
        public void SetAttribute(int index, object value) => m_Values.SetAttribute(index, value);
    }
}
