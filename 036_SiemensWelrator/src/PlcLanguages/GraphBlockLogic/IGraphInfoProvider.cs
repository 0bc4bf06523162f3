using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Gives display names of compile units; the documented empty-string result lets callers avoid
    /// null checks.
    /// </summary>
    public interface IGraphInfoProvider
    {
        /// <summary>
        /// Gets the name of a step (for tooltip infos and element descriptions)
        /// </summary>
        /// <param name="compileUnit">compile unit</param>
        /// <returns>[stepName for a step | transitionName for transitions | ""]</returns>
        string GetStepName(ICompileUnit compileUnit);
    }
}
