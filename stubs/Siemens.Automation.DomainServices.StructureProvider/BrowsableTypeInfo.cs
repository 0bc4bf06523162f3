// Stand-in for the host framework: Siemens.Automation.DomainServices.StructureProvider class BrowsableTypeInfo, the
// browsable type info of a base type of the structure provider's items; one instance per base type, with no base types
// of its own and the base type's name as its type name.
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    public sealed class BrowsableTypeInfo : IBrowsableTypeInfo
    {
        private static readonly Dictionary<BaseType, BrowsableTypeInfo> s_Instances = new Dictionary<BaseType, BrowsableTypeInfo>();
        private readonly BaseType m_BaseType;

        private BrowsableTypeInfo(BaseType baseType)
        {
            m_BaseType = baseType;
        }

        public static IBrowsableTypeInfo Create(BaseType baseType)
        {
            lock (s_Instances)
            {
                if (!s_Instances.TryGetValue(baseType, out BrowsableTypeInfo info))
                {
                    info = new BrowsableTypeInfo(baseType);
                    s_Instances.Add(baseType, info);
                }
                return info;
            }
        }

        public string TypeName => typeof(BaseType).Namespace + "." + m_BaseType;

        public IBrowsableTypeInfo[] GetBaseTypes() => new IBrowsableTypeInfo[0];

        public ImageResource GetIcon() => null;

        public MultiLanguageString GetLocalizedAttributeName(string attributeName) => new MultiLanguageString(attributeName);

        public MultiLanguageString GetLocalizedTypeName(bool plural) => new MultiLanguageString(m_BaseType.ToString());

        public string GetNameOfNameAttribute() => "Name";
    }
}
