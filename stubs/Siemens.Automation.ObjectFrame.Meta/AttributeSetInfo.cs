// Stands in for the host framework's object frame: an attribute set as the objects in memory know it,
// by its id. An expando set (IGenericAttributeSet) takes the id its interface type is given here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public sealed class AttributeSetInfo : IAttributeSetInfo
    {
        // Expando sets get ids counted down from below those that AttributeSetId predefines.
        static readonly Dictionary<Type, AttributeSetId> s_ExpandoIds = new Dictionary<Type, AttributeSetId>();

        internal AttributeSetInfo(AttributeSetId id, bool isExpando, string name = null, IEnumerable<string> attributes = null)
        {
            Id = id;
            IsExpando = isExpando;
            Name = name;
            Attributes = new AttributeInfoCollection((attributes ?? Enumerable.Empty<string>()).Select((a, i) => (IAttributeInfo)new AttributeInfo(this, i, a)));
        }

        public AttributeSetId Id { get; }

        public bool IsExpando { get; }

        /// <summary>The full name of the set's interface, where the meta model looked it up by name.</summary>
        public string Name { get; }

        public string FullName => Name;

        public AttributeInfoCollection Attributes { get; }

        /// <summary>The package of the loaded interface type of the set's name (no assembly where none is loaded).</summary>
        public IPackageInfo Package => new PackageInfo(FullName == null ? null
            : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(FullName)).FirstOrDefault(t => t != null)?.Assembly.GetName().Name);

        /// <summary>The attribute set of the interface type <paramref name="attributeSetType"/>: one with generated code, else an expando set.</summary>
        public static IAttributeSetInfo Of(Type attributeSetType)
        {
            return Private.AttributeSetRegistry.Create(attributeSetType, new CoreObjectInMemory(null, default(TypeId), true)) is Private.FixedAttributeSet fixedSet
                ? new AttributeSetInfo(fixedSet.AttributeSetId, false) : Expando(attributeSetType);
        }

        /// <summary>The expando set of the interface type <paramref name="attributeSetType"/>.</summary>
        public static AttributeSetInfo Expando(Type attributeSetType)
        {
            lock (s_ExpandoIds)
            {
                if (!s_ExpandoIds.TryGetValue(attributeSetType, out AttributeSetId id))
                {
                    s_ExpandoIds[attributeSetType] = id = new AttributeSetId(uint.MaxValue - 16 - (uint)s_ExpandoIds.Count);
                }
                return new AttributeSetInfo(id, true);
            }
        }
    }
}
