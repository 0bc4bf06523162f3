using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The instance name validator, as its users call it.
    /// </summary>
    public interface IInstanceNameValidator
    {
        bool IsInstanceNameAllowed(IBrowsable targetEnvironment);
    }
}
