using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>
    /// The debug value appender of the PLC languages (implemented by DebugValueAppender).
    /// </summary>
    public interface IDebugValueAppender
    {
        AppendJobResult AppendDebugValue(IDebugJob job, ITEDebugItem debugItem);
    }
}
