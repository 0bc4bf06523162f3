/*
 * Registers debug jobs with the text editor for each access mode of a debug item and records the
 * returned values in a container keyed by DebugInfoUId and access mode. Modes that the container
 * already reports as current are skipped, so a repeated call does not register them again.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    internal class DebugValueAppender : IDebugValueAppender
    {
        private readonly IECPLTextEditor m_TextEditor;
        private readonly IDebugValueContainer m_DebugValueContainer;

        public DebugValueAppender(
            IECPLTextEditor textEditor,
            IDebugValueContainer debugValueContainer)
        {
            m_TextEditor = textEditor;
            m_DebugValueContainer = debugValueContainer;
        }

        public AppendJobResult AppendDebugValue(
            IDebugJob job,
            ITEDebugItem debugItem)
        {
            // Stays ok when the item has no RefId, has no infos, or when every mode is skipped.
            AppendJobResult result = AppendJobResult.ok;

            // A RefId of 0 means there is nothing to register a job for.
            if ((debugItem.RefId != 0) && (debugItem.DebugInfos != null))
            {
                foreach (var debugInfo in debugItem.DebugInfos)
                {
                    if (m_DebugValueContainer.IsDebugValueActual(
                        debugItem.DebugInfoUId,
                        debugInfo.AccessMode))
                    {
                        continue;
                    }

                    ITEDebugValue debugValue;

                    // The result is overwritten on each pass and the loop does not stop on
                    // failure, so the caller sees only the outcome of the last AppendJob call.
                    result = m_TextEditor.AppendJob(job, debugItem.RefId, debugItem.DebugInfoUId, debugInfo.AccessMode, out debugValue);

                    // A value is cached only on success and when the editor actually returned one;
                    // otherwise the mode stays not current and is tried again next time.
                    if ((result == AppendJobResult.ok) && (debugValue != null))
                    {
                        m_DebugValueContainer.AddDebugValue(debugItem.DebugInfoUId, debugInfo.AccessMode, debugValue);
                    }
                }
            }

            return result;
        }
    }
}
