using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// The debug info creator of the PLC languages.
    /// </summary>
    public interface IDebugInfoCreator
    {
        /// <summary>The creator's calculation of the given kind (call, convert, compare ...).</summary>
        T Get<T>();

        /// <summary>
        /// The MC7plus uid of a language element of a compile unit.
        /// </summary>
        int CreateMc7PlusUid(int compileUnitRefId, int languageElementId);

        /// <summary>
        /// The language elements an MC7plus uid stands for.
        /// </summary>
        IEnumerable<LanguageElement> GetLanguageElements(int mc7PlusUid);

        /// <summary>
        /// A new debug value of the given bit size.
        /// </summary>
        IDebugValue CreateDebugValue(uint bitSize);

        /// <summary>
        /// A new provider of the age of the values read for the debug status.
        /// </summary>
        IAgeProvider CreateAgeProvider();
    }
}
