// Stands in for the host framework's object frame: an attribute of a set as the objects in memory know
// it, by its slot and name.
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class AttributeInfo : IAttributeInfo
    {
        internal AttributeInfo(IAttributeSetInfo attributeSet, int index, string name)
        {
            AttributeSet = attributeSet;
            Index = index;
            Name = name;
        }

        public IAttributeSetInfo AttributeSet { get; }

        public string AttributeSetName => AttributeSet?.Name;

        public int Index { get; }

        public string Name { get; }

        public string FullName => AttributeSetName + "." + Name;

        /// <summary>The attributes of the sets in memory are values the objects hold: none is intrinsic, each is writable.</summary>
        public bool IsIntrinsic => false;

        public bool IsWritable => true;

        /// <summary>None is constant, and none is backed by relations.</summary>
        public bool IsConstant => false;

        public IRelationInfoCollection Relations { get; } = new RelationInfoCollection(new IRelationInfo[0]);

        public IDataTypeInfo DataType => ValueDataType.Instance;

        /// <summary>The sets in memory declare no constraint on their attributes.</summary>
        public IConstraintInfoCollection Constraints { get; } = new ConstraintInfoCollection();

        private sealed class ConstraintInfoCollection : IConstraintInfoCollection
        {
            private readonly Dictionary<string, IConstraintInfo> m_ByName = new Dictionary<string, IConstraintInfo>();

            public IConstraintInfo this[string name] => m_ByName.TryGetValue(name, out IConstraintInfo constraint) ? constraint : null;

            public IEnumerator<IConstraintInfo> GetEnumerator() => m_ByName.Values.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>The data type of an attribute that holds a value (not an object of the model).</summary>
        private sealed class ValueDataType : IDataTypeInfo
        {
            internal static readonly ValueDataType Instance = new ValueDataType();

            public bool IsCoreObject => false;

            /// <summary>The sets in memory hold values of any type.</summary>
            public System.Type NativeType => typeof(object);

            public string TypeString => NativeType.AssemblyQualifiedName;

            /// <summary>A plain value, no custom type of the model.</summary>
            public bool IsCustom => false;
        }
    }
}
