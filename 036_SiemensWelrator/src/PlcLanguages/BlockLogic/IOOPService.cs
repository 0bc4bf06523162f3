using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Offers services related to OOP.
    /// </summary>
    public interface IOOPService
    {
        /// <summary>
        /// Creates a new class block based on the given attributes.
        /// </summary>
        IClassBlock CreateClassBlock(ICoreObject parent, string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues);

        /// <summary>
        /// Creates a new method block based on the given attributes.
        /// </summary>
        IMethodBlock CreateMethodBlock(ICoreObject parent, string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues);
    }
}
