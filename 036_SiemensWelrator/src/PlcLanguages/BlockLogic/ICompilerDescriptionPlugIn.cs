using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for getting a string for a coreObject of known type and name.
    /// </summary>
    public interface ICompilerDescriptionPlugIn
    {
        /// <summary>
        /// Get a programming language string including version 
        /// </summary>
        /// <param name="coreObject">Any coreObject.</param>
        /// <returns>The fully qualified programming language string in a multi language fashion.</returns>
        MultiLanguageString GetProgrammingLanguageString(ICoreObject coreObject);
    }
}
