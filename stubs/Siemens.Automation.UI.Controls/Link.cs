// Stands in for the host framework's Siemens.Automation.UI.Controls class Link, as the PLC languages name it: what a
// link label points at (a help topic, for instance); its text is the target.
namespace Siemens.Automation.UI.Controls
{
    public class Link
    {
        public Link(string target)
        {
            Target = target;
        }

        public string Target { get; }

        public override string ToString()
        {
            return Target ?? string.Empty;
        }
    }
}
