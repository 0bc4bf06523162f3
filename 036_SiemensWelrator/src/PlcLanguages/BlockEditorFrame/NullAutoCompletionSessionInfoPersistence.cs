/*
 * Implements a persistence that keeps nothing. Load always returns null, so AutoCompletionState
 * starts from a fresh session info, and Store discards its argument.
 */
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public sealed class NullAutoCompletionSessionInfoPersistence : IAutoCompletionSessionInfoPersistence
    {
        AutoCompletionSessionInfo IAutoCompletionSessionInfoPersistence.Load()
        {
            return null;
        }

        void IAutoCompletionSessionInfoPersistence.Store(AutoCompletionSessionInfo sessionInfo)
        {
        }
    }
}
