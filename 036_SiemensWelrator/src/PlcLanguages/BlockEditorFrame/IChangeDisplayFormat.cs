using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Interface to change the display format
    /// </summary>
    public interface IChangeDisplayFormat
    {
        /// <summary>
        /// Changes the format used to display debug values.
        /// </summary>
        void ChangeDisplayFormat(DebugValueUserFormat displayFormat);
    }
}
