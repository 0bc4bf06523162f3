// Stand-in for the host framework: what an object picker offers for creating a new object: the type of the
// parent it is created under, the text of the offer, and the command that creates it.
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class CreateNewObjectInfo
    {
        public CreateNewObjectInfo()
        {
        }

        public CreateNewObjectInfo(string parentTypeName, MultiLanguageString displayName, string commandId)
        {
            ParentTypeName = parentTypeName;
            DisplayName = displayName;
            CommandId = commandId;
        }

        public string ParentTypeName { get; }

        public MultiLanguageString DisplayName { get; }

        /// <summary>The command that creates the object.</summary>
        public string CommandId { get; }

        /// <summary>The object the command is run on, in place of the picker's selection.</summary>
        public object ExplicitCommandObject { get; set; }

        /// <summary>Whether the command is given the command object.</summary>
        public bool ProvideCommandObject { get; set; }
    }
}
