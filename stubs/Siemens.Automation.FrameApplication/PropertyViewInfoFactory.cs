// Stands in for the host framework's Siemens.Automation.FrameApplication.PropertyViewInfoFactory: puts
// what the "show properties" command shows into its arguments.
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.FrameApplication
{
    /// <summary>
    /// Stores the property-view info, focus flag and sending frame in a command's arguments under
    /// fixed keys, first creating the collection where it is null.
    /// </summary>
    public static class PropertyViewInfoFactory
    {
        public const string InfoArgument = "ShowPropertyViewInfo";
        public const string SetFocusArgument = "SetFocus";
        public const string SendingViewFrameArgument = "SendingViewFrame";

        public static IShowPropertyViewInfo CreateShowPropertyViewInfo(ShowPropertyViewInfoParams parameters) => new ShowPropertyViewInfo(parameters);

        public static void AddInfoToCommand(ICommand command, IShowPropertyViewInfo info) => Arguments(command)[InfoArgument] = info;

        public static void AddSetFocusToCommand(ICommand command, bool setFocus) => Arguments(command)[SetFocusArgument] = setFocus;

        public static void AddSendingViewFrameToCommand(ICommand command, IViewFrame viewFrame) => Arguments(command)[SendingViewFrameArgument] = viewFrame;

        static NameObjectCollection Arguments(ICommand command) => command.Arguments ?? (command.Arguments = new NameObjectCollection());

        sealed class ShowPropertyViewInfo : IShowPropertyViewInfo
        {
            internal ShowPropertyViewInfo(ShowPropertyViewInfoParams parameters)
            {
                Parameters = parameters;
            }

            public ShowPropertyViewInfoParams Parameters { get; }
        }
    }
}
