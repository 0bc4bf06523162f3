// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.CommandDescription: a command a
// grid view offers (in its context menu or inline), by id, with its caption and the target it goes to.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public class CommandDescription
    {
        private CommandDescription(string commandId, string caption, string target, bool inline)
        {
            CommandId = commandId;
            Caption = caption;
            Target = target;
            IsInline = inline;
        }

        public string CommandId { get; }
        public string Caption { get; }
        public string Target { get; }
        public bool IsInline { get; }

        public static CommandDescription CreateInline(string commandId, string caption, string target) => new CommandDescription(commandId, caption, target, true);
    }
}
