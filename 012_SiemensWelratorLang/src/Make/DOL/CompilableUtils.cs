/*
 * Adds extension helpers that turn CompilableGenerator values into text and back through
 * EnumConverter, and that read a Compilable's name. The static constructor registers extra parse
 * spellings before any of these helpers runs.
 */
using Siemens.Welrator.Lang.Build;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IPI;

namespace Siemens.Welrator.Lang.Make.DOL
{
    internal static class CompilableUtils
    {
        static CompilableUtils()
        {
            // An empty string parses to UNKNOWN, and the text CFCBLOCK_S7 is accepted as another
            // spelling of SOURCEFILE_CFC.
            EnumConverter.AddParseAlternative<CompilableGenerator>(string.Empty, CompilableGenerator.UNKNOWN);
            EnumConverter.AddParseAlternative<CompilableGenerator>("CFCBLOCK_S7", CompilableGenerator.SOURCEFILE_CFC);
        }

        public static string GetName(this Compilable compilable)
        {
            return compilable.Name;
        }

        public static string AsString(this CompilableGenerator generator)
        {
            return EnumConverter.ToString<CompilableGenerator>(generator);
        }

        public static CompilableGenerator ParseGenerator(string value)
        {
            return EnumConverter.Parse<CompilableGenerator>(value);
        }
    }
}
