/*
 * Decides whether a net can hold a given programming language. Both overloads accept exactly the
 * languages for which IsAnyFLD is true, and the extension form ignores the net itself.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
    internal static class SupportedLanguagesHelper
    {
        public static bool IsLanguageSupportedByFldNet(this IFLDNet net, ProgrammingLanguage programmingLanguage)
        {
            return IsLanguageSupportedByFldNet(programmingLanguage);
        }

        public static bool IsLanguageSupportedByFldNet(ProgrammingLanguage programmingLanguage)
        {
            return programmingLanguage.IsAnyFLD();
        }
    }
}
