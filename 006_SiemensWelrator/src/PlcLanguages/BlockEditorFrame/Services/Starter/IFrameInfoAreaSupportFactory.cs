namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// The frame info area support factory of the PLC languages (implemented by OpenModeFrameInfoAreaSupportFactoryCreator, TipInfoBasedFrameInfoAreaSupportFactory).
    /// </summary>
    public interface IFrameInfoAreaSupportFactory
    {
        /// <summary>The banner (frame info area) to show.</summary>
        Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea.FrameInfoAreaSupport Create();
    }
}
