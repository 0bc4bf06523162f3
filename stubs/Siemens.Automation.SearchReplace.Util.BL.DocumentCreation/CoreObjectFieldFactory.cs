// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.DocumentCreation class
// CoreObjectFieldFactory: makes the search document fields of a core object's own attributes.
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.SearchReplace.BL;

    public class CoreObjectFieldFactory
    {
        private readonly ICoreObject m_CoreObject;

        public CoreObjectFieldFactory(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        /// <summary>The "Name" field: the object's name (its core attributes').</summary>
        public IField CreateNameField()
        {
            string name = m_CoreObject?.GetAttributeSet<ICoreAttributes>()?.Name;
            FieldDisplayInfo displayInfo = new FieldDisplayInfo(MultilingualTextFactory.CreateStringBased("Name"), CommonFieldIconFactory.CreateForNameField());
            return new StringField("Name", new[] { name }, (browsable, fieldNameInDocument) => displayInfo);
        }
    }
}
