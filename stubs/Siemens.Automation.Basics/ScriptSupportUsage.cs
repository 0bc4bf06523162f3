// Stands in for the host framework's ScriptSupportUsage: the availability of a class to scripting.
namespace Siemens.Automation.Basics
{
    public enum ScriptSupportUsage
    {
        Disabled,
    }
}
