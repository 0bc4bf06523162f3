/*
 * Compile-related capability values layered on IMDDServiceCompile. Every member here is a getter,
 * so callers can only query these settings and nothing in this interface changes them.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IMDDPlusServiceCompile : IMDDServiceCompile
    {
        long LanguageLevel { get; }
        bool NestedDataStructures { get; }
        byte TrickTriggerInstructions { get; }
        bool FullLRealSupport { get; }
        int MaxLabels { get; }
        int MaxOperandForJL { get; }
        int MaxOperandForMUX { get; }
        bool PeripheryPointer { get; }
        /// <summary>
        /// Typed as int rather than bool, so it can carry more than a yes-or-no value.
        /// </summary>
        int SupportsReferences { get; }
        List<ProgrammingLanguage> SupportedLanguages { get; }
        long ShortJumpDistanceLimit { get; }
        bool SecurityEnabled { get; }
        bool LIDSortedConfiguredTypes { get; }
        bool CompactTypeInfo { get; }
        bool IsMarsPlc { get; }
    }
}
