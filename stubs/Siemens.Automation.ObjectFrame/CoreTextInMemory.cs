// Stands in for the host framework's object frame: a text object created in memory.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CoreTextInMemory : CoreObjectInMemory, ICoreText
    {
        internal CoreTextInMemory(ICoreContext context, TypeId typeId, ICoreObject category)
            : base(context, typeId, false)
        {
            Category = category;
        }

        public ICoreObject Category { get; }

        public string Text { get; set; }
    }
}
