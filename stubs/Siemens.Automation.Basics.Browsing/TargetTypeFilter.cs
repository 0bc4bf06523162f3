// Stand-in for the host framework: Siemens.Automation.Basics.Browsing class TargetTypeFilter, a browsing filter that
// lets through the browsables of one type (by its full type name), also where that type is one of their base types.
using System.Linq;

namespace Siemens.Automation.Basics.Browsing
{
    public class TargetTypeFilter : IBrowsingFilter
    {
        private readonly string m_TypeName;

        public TargetTypeFilter(string typeName)
        {
            m_TypeName = typeName;
        }

        public bool MatchesFilter(IBrowsable browsable)
        {
            return browsable != null && IsOfType(browsable.GetBrowsableType());
        }

        private bool IsOfType(IBrowsableTypeInfo typeInfo)
        {
            return typeInfo != null
                && (typeInfo.TypeName == m_TypeName || (typeInfo.GetBaseTypes() ?? new IBrowsableTypeInfo[0]).Any(IsOfType));
        }

        public IBrowsingFilter Clone()
        {
            return new TargetTypeFilter(m_TypeName);
        }
    }
}
