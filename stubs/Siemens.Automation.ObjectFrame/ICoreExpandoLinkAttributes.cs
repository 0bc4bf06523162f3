// Stand-in for the host framework: Siemens.Automation.ObjectFrame interface ICoreExpandoLinkAttributes, as the parts name it:
// the attribute set of the links an object keeps by name beyond its model (expando links), read and written through
// the generic attribute set.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreExpandoLinkAttributes : IAttributeSet
    {
    }
}
