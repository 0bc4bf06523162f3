// Stand-in for the host framework: Siemens.Automation.ObjectFrame interface ICoreLibTypeAttributes, as the parts name it:
// the attribute set of a library type version on its object: major, minor and subminor version numbers
// (shown as "2.1" or "2.1.3").
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreLibTypeAttributes : IAttributeSet
    {
        int MajorVersion { get; }

        int MinorVersion { get; }

        int SubminorVersion { get; }
    }
}
