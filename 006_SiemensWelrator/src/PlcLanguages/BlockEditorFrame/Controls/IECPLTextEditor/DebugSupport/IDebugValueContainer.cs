namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>
    /// The debug value container of the PLC languages: the values the debug manager and its value appender
    /// request, by uid and access mode.
    /// </summary>
    public interface IDebugValueContainer
    {
        bool IsDebugValueActual(int uId, DebugInfoAccessMode accessMode);

        void AddDebugValue(int uId, DebugInfoAccessMode accessMode, ITEDebugValue debugValue);

        ITEDebugValue GetDebugValue(int uId, DebugInfoAccessMode accessMode);

        void CleanupDebugValues();
    }
}
