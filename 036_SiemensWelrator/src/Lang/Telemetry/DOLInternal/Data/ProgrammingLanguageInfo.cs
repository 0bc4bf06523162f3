using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal.Data
{
    /// <summary>
    /// Data about block type information.
    /// </summary>
    public class ProgrammingLanguageInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgrammingLanguageInfo"/> class.
        /// </summary>
        public ProgrammingLanguageInfo()
        {
            // One count per language; a language that has no entry is treated as having no blocks.
            Languages = new Dictionary<ProgrammingLanguage, int>();
        }

        /// <summary>
        /// Maps a programming language to the number of occurences in a project.
        /// </summary>
        public Dictionary<ProgrammingLanguage, int> Languages { get; }
    }
}
