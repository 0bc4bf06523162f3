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
    }
}
