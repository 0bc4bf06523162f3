// Stand-in for the host framework's object frame: the options of an object's reference text (none are read here).
namespace Siemens.Automation.ObjectFrame
{
    public class ReferenceOptions
    {
    }
}
