// Stand-in for the host framework's object frame: the attribute sets of an object type, by the full name of the set.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public sealed class AttributeSetInfoCollection
    {
        internal static readonly AttributeSetInfoCollection Instance = new AttributeSetInfoCollection();

        /// <summary>The attribute set of that full name (an expando set where no interface of that name is loaded).</summary>
        public IAttributeSetInfo this[string attributeSetName] => MetaInfo.Instance.GetAttributeSet(attributeSetName);
    }
}
