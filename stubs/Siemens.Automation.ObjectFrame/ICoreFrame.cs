// Stand-in for the host framework: the object frame's core frame, which the PLC languages name only to reach the
// object frame's assembly.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreFrame
    {
    }
}
