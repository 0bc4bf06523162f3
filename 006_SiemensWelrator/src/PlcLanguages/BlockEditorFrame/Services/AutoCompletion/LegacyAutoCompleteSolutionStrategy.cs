/*
 * Shows an entry as its entity name in double quotes and ignores the namespace. An entry matches
 * when its entity name starts with the last typed identifier, ignoring case, and input that does
 * not parse as valid symbolic text never matches.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    class LegacyAutoCompleteSolutionStrategy : IAutoCompleteSolutionStrategy
    {
        public string GetDisplay(string autoCompletionItemNamespace, string autoCompletionItemEntityName)
        {
            return "\"" + autoCompletionItemEntityName + "\"";
        }

        public bool Matches(AutoCompletionInput input, string autoCompletionItemNamespace, string autoCompletionItemEntityName)
        {
            if (!input.Symbolic.IsValid)
                return false;

            var lastToken = input.Symbolic.Parts.Last;

            return autoCompletionItemEntityName.StartsWith(lastToken.Identifier, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
