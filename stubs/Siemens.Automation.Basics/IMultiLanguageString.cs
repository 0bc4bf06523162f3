// Stand-in for the host framework: Siemens.Automation.Basics.IMultiLanguageString, a text in the languages of the
// user interface (the stand-in's MultiLanguageString is one).
namespace Siemens.Automation.Basics
{
    public interface IMultiLanguageString
    {
    }
}
