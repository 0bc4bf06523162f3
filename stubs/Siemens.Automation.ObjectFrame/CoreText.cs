// Stands in for the host framework's object frame: the type of the text objects (CoreTextInMemory).
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreText
    {
        /// <summary>The type id of the text objects; a number the model's generated types don't take.</summary>
        public static readonly TypeId TypeId = new TypeId(uint.MaxValue);

        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.ObjectFrame.CoreText";

        /// <summary>A new text object under the parent.</summary>
        public static ICoreText CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
            => (ICoreText)Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);

        /// <summary>A new text object with no parent and no category.</summary>
        public static ICoreText CreateInstance(ICoreContext context)
            => Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreText(context, TypeId, null, null, null);

        /// <summary>A new text object with no parent, of the category named.</summary>
        public static ICoreText CreateInstance(ICoreContext context, string category)
            => Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreTextWithCategoryString(context, TypeId, null, category, null);

        public static class InRelations
        {
            /// <summary>From a comment text to the object it comments (the number the generated types give it).</summary>
            public static readonly RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);
        }
    }
}
