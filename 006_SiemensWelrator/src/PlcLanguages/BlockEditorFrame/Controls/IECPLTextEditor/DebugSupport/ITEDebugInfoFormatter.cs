using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>Formats a debug value of the text editor: its data type decides which output formats fit.</summary>
    public interface ITEDebugInfoFormatter
    {
        TypeClass DataType { get; }

        void SetOutputFormat(Format format);
    }
}
