// Stand-in for the host framework's object frame: the attribute sets of an object type, by the full name of the set.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class AttributeSetInfoCollection : IAttributeSetInfoCollection
    {
        internal static readonly AttributeSetInfoCollection Instance = new AttributeSetInfoCollection();

        /// <summary>The attribute set of that full name (an expando set where no interface of that name is loaded).</summary>
        public IAttributeSetInfo this[string attributeSetName] => MetaInfo.Instance.GetAttributeSet(attributeSetName);

        /// <summary>The stand-in meta model does not record which sets a type declares, so it lists none.</summary>
        public int Count => 0;

        /// <summary>As it lists none, no set has a position: -1.</summary>
        public int GetIndex(string attributeSetName) => -1;

        public IEnumerator<IAttributeSetInfo> GetEnumerator() => Enumerable.Empty<IAttributeSetInfo>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
