// Stands in for the host framework's object frame: the type of the text objects (CoreTextInMemory).
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreText
    {
        /// <summary>The type id of the text objects; a number the model's generated types don't take.</summary>
        public static readonly TypeId TypeId = new TypeId(uint.MaxValue);
    }
}
