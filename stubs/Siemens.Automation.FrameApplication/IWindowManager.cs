// Stands in for the host framework's Siemens.Automation.FrameApplication interface IWindowManager, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IWindowManager
    {
        /// <summary>The main window of the application (the owner of its modal dialogs).</summary>
        System.Windows.Forms.IWin32Window ApplicationFrameWindow { get; }
    }
}
