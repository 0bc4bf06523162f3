// Job of the PLC languages' restricted symbols (parts 026, 033): names checked against the name constraints
// (033's NameConstraintFactoryDlc) and against the restricted symbols the tree holds, the instruction names of the
// system library (026's InstructionSymbolsDataProviderDlc, a restricted-symbols data provider by its associated
// interface, loaded as the framework loads a DLC). The library's content.xml given on the command line is put where
// the system library utilities (036's PLCLibraryUtilities) look for it, and removed after the run. The restricted-
// symbols provider factory (RestrictedSymbolsProviderFactoryDlc) decides through 036's keyword provider DLC (the languages'
// keywords): name-constraints shows its answer.
extern alias LangGroup;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LangGroup::Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LanguageSupport;
using LangGroup::Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Start.Entries;

namespace Start.Jobs
{
    static class LangSymbols
    {
        const string NameConstraintFactory = "Siemens.Welrator.Lang.Platform.DOL.Namespaces.NameConstraint.NameConstraintFactoryDlc";

        [Job("restricted-symbols", "LIBRARY|- MODE NAME... - puts LIBRARY (a path or the XML of a system library's content.xml; - none) in the system library folder, then checks each NAME against the name constraints and asks the system library's instruction symbols provider whether it is a restricted symbol in a scope of check MODE (RestrictedSymbolsCheckMode names joined by commas, e.g. SystemLibraryType or Global)")]
        static string RestrictedSymbols(string[] args)
        {
            if (args.Length < 3)
            {
                throw new ArgumentException("usage: restricted-symbols LIBRARY|- MODE NAME...");
            }
            var scope = new Scope((RestrictedSymbolsCheckMode)Enum.Parse(typeof(RestrictedSymbolsCheckMode), args[1]));
            string content = args[0] == "-" ? null : Path.Combine(PLCLibraryUtilities.GetSystemLibraryProjectsPath()[0], "content.xml");
            string made = null;
            if (content != null)
            {
                // The folders the job makes for the library (the first that isn't there yet) go again at the end.
                for (string folder = Path.GetDirectoryName(content); folder != null && !Directory.Exists(folder); folder = Path.GetDirectoryName(folder))
                {
                    made = folder;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(content));
                File.WriteAllText(content, File.Exists(args[0]) ? File.ReadAllText(args[0]) : args[0]);
            }
            object provider = Dlc.Load(typeof(InstructionSymbolsDataProviderDlc).FullName);
            try
            {
                INameConstraintsValidator validator = ((INameConstraintFactory)Dlc.Load(NameConstraintFactory)).CreateValidatorInstance();
                var lines = new List<string> { $"scope: {scope.CheckMode}" };
                foreach (string name in args.Skip(2))
                {
                    INameConstraintValidationResult result = validator.ValidateEntityNameInNamespace(name, string.Empty);
                    string restriction;
                    try
                    {
                        restriction = ((IRestrictedSymbolsDataProvider)provider).IsRestrictedSymbol(name, scope) ? "restricted symbol" : "not restricted";
                    }
                    catch (Exception e)
                    {
                        restriction = $"refused ({e.GetType().Name}: {e.Message})";
                    }
                    lines.Add($"{name}: {(result.Failure == NameConstraintFailure.None ? "valid" : $"{result.Failure} ({result.ErrorEnum}): {result.ErrorDescription}")}; {restriction}");
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                // The provider keeps the instruction names it read until it is detached, and the library stays no longer
                // than the run: the next run reads its own.
                Dlc.Unload(provider);
                if (content != null)
                {
                    File.Delete(content);
                    if (made != null)
                    {
                        Directory.Delete(made, true);
                    }
                }
            }
        }

        /// <summary>The scope a caller hands the provider: a check mode, no context object.</summary>
        sealed class Scope : IRestrictedSymbolsScope
        {
            public Scope(RestrictedSymbolsCheckMode checkMode)
            {
                CheckMode = checkMode;
            }

            public RestrictedSymbolsCheckMode CheckMode { get; }

            public ISwTarget SwTarget => null;

            public string NamespaceOfContextObject => string.Empty;

            public string EntityNameOfContextObject => string.Empty;

            public DeclarationKind ContextObjectKind => DeclarationKind.Undefined;
        }
    }
}
