// Stands in for the host framework's object frame: the browsable type of an object created in memory with a type of
// the model (a class with a TypeId): its type name is the full name the model class declares, else its own (e.g.
// "Siemens.Automation.DomainModel.EAMTZTagData"), an object of a subtype's with the subtype after a dot (e.g.
// "Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder", as the parts compare it), whose base type is the type
// without the subtype (a type filter of the type takes it); it has no icon or localized names.
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CoreBrowsableTypeInfo : IBrowsableTypeInfo
    {
        readonly TypeId m_TypeId;
        readonly string m_Subtype;
        string m_TypeName;

        internal CoreBrowsableTypeInfo(TypeId typeId, string subtype = null)
        {
            m_TypeId = typeId;
            m_Subtype = subtype;
        }

        /// <summary>The model class's full name (found once, when first asked for), the subtype after a dot; null where no loaded class has the type's id.</summary>
        public string TypeName => m_TypeName ?? (m_TypeName = MetaInfo.FindModelType(m_TypeId) is System.Type type
            ? MetaInfo.ModelFullName(type) + (string.IsNullOrEmpty(m_Subtype) ? "" : "." + m_Subtype) : null);

        public IBrowsableTypeInfo[] GetBaseTypes() => string.IsNullOrEmpty(m_Subtype) ? new IBrowsableTypeInfo[0] : new IBrowsableTypeInfo[] { new CoreBrowsableTypeInfo(m_TypeId) };

        public ImageResource GetIcon() => null;

        public MultiLanguageString GetLocalizedAttributeName(string attributeName) => null;

        public MultiLanguageString GetLocalizedTypeName(bool plural) => null;

        public string GetNameOfNameAttribute() => "Name";
    }
}
