/*
 * Exposes, once per process, the embedded resources of this assembly. Each folder filters the
 * manifest resource names, and one file names a single resource. Folders resolve their names again
 * every time their Files are read, and ResourceFile.Open returns null when a resource is absent.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Flx.Parsing;

namespace Siemens.Welrator.Safety.Flx
{
    public static class FlxFacade
    {
        private static readonly Assembly s_FlxAssembly = typeof(FlxFacade).Assembly;

        /// <summary>
        /// Prefix tests with StartsWith use the culture-sensitive overload of string.StartsWith.
        /// </summary>
        public static IResourceFolder BlockInterfaceInformation { get; } = new ResourceFolder(f => f.StartsWith("Siemens.Simatic.Safety.Tia.BlockInterfaceMemberInformationDatas"), s_FlxAssembly);

        public static IResourceFolder FrameMake { get; } = new ResourceFolder(f => f.StartsWith("S7FP/Compiler/FrameMake/"), s_FlxAssembly);
        public static IResourceFolder CoverMake { get; } = new ResourceFolder(f => f.StartsWith("S7FP/Compiler/CoverMake/"), s_FlxAssembly);
        /// <summary>
        /// Regex.IsMatch matches anywhere in the name, and the unescaped "." before "xml" matches
        /// any character. "S7FP/Runtime/Macros/aXxml" therefore passes as well.
        /// </summary>
        public static IResourceFolder MacroDescriptions { get; } = new ResourceFolder(f => Regex.IsMatch(f, "S7FP/Runtime/Macros/.*.xml"), s_FlxAssembly);

        public static IResourceFile PropagationMacroTable { get; } = new ResourceFile("S7FP/Runtime/KnowledgeBase/Propagations_generated.xml", s_FlxAssembly);
    }
}
