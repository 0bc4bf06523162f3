using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The create from documents validator provider, as its users call it.
    /// </summary>
    public interface ICreateFromDocumentsValidatorProvider
    {
        ITargetEnvironmentValidator GetTargetEnvironmentValidator(string fileExtension);

        IInstanceNameValidator GetInstanceNameValidator(string importFileFullName, string fileExtension);
    }
}
