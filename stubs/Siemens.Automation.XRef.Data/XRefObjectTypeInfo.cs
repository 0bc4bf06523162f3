// Stands in for the host framework's Siemens.Automation.XRef.Data class XRefObjectTypeInfo: a kind of
// cross-reference object as a mapping attribute names it.
namespace Siemens.Automation.XRef.Data
{
    public sealed class XRefObjectTypeInfo
    {
        public XRefObjectTypeInfo(XRefObjectType xRefObjectType)
        {
            XRefObjectType = xRefObjectType;
        }

        public XRefObjectType XRefObjectType { get; }
    }
}
