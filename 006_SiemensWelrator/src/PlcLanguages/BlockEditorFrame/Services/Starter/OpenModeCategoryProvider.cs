/*
 * Maps an open mode descriptor to a category string of the kind the open mode visualizer uses as a
 * banner key. Library type instances give "Library", and two message ids from the block logic
 * feedback service get their own categories. Every other descriptor gives "Unknown".
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
	internal class OpenModeCategoryProvider : IOpenModeDescriptorHandler<string>
    {
        public string Handle(OpenModeDescriptor descriptor)
        {
            return "Unknown";
        }

        public string Handle(MessageBasedOpenModeDescriptor descriptor)
        {
            return "Unknown";
        }

        public string Handle(MessageIdBasedOpenModeDescriptor descriptor)
        {
            return GetCategory(descriptor.MessageId, descriptor.ServiceId);
        }

        public string Handle(InstanceOfLibraryTypeOpenModeDescriptor descriptor)
        {
            return "Library";
        }

        /// <summary>
        /// Both ids must match, and == compares them ordinally and case-sensitively. The idents
        /// message with any other service id, including a null service id, gives "Unknown".
        /// </summary>
        private static string GetCategory(string messageId, string serviceId)
        {
            if (serviceId == "FeedbackBlocklogic")
            {
                switch (messageId)
                {
                    case "BL_BLOCK_READONLY_IDENTS_INCONSISTENT":
                        return "IECPL";
                    case "BL_BLOCK_READONLY_KNOW_HOW_PROTECTED":
                        return "KnowHowProtected";
                }
            }

            return "Unknown";
        }
    }
}
