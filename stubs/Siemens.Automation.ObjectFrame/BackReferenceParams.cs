// Stand-in for the host framework's object frame: the parameters of asking for the objects that reference an object,
// or that it references (none are read here).
namespace Siemens.Automation.ObjectFrame
{
    public class BackReferenceParams
    {
    }
}
