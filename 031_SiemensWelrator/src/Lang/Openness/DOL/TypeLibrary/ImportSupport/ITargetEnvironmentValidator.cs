using Siemens.Automation.Basics.Browsing;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The target environment validator, as its users call it.
    /// </summary>
    public interface ITargetEnvironmentValidator
    {
        bool IsTargetEnvironmentCompatible(IBrowsable targetEnvironment);
    }
}
