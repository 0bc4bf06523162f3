using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface offering needed settings for type details view.
    /// </summary>
    internal interface ITypeDetailsSettings
    {
        /// <summary>
        /// Subtype names offered for organization blocks.
        /// </summary>
        IList<string> OBSubtypeStrings { get; }

        /// <summary>
        /// Only blocks in this language are offered.
        /// </summary>
        Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage BlockLanguageFilter { get; }
    }
}
