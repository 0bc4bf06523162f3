using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow
{
    /// <summary>
    /// Regenerate missing instruction proxy objects for checkout of single block only during series of compiles.
    /// </summary>
    public interface IInstructionProxyRegenerator
    { 
        /// <summary>
        /// Regenerate missing instruction proxy objects for checkout of single block only during series of compiles.
        /// </summary>
        [UseCase(UseCaseName = "",
            UseCaseDescription = "As a client I want ",
            Requirement = "",
            RequirementDescription = "")]
        void RegenerateProxies();
    }
}
