// Stand-in for the host framework: Siemens.Automation.ObjectFrame interface ICoreLibAttributes, as the parts name it:
// the attribute set of a library's root object, holding which kind of library it is; the parts read it and set it
// for a while (a project library treated as a global one).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreLibAttributes : IAttributeSet
    {
        CoreLibraryRootType LibraryType { get; set; }
    }
}
