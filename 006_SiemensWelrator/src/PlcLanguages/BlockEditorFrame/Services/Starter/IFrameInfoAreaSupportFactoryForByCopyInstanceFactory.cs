using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// Makes the factory of the editor's info area banner for an instance of a library type that is
    /// instantiated by copying.
    /// </summary>
    public interface IFrameInfoAreaSupportFactoryForByCopyInstanceFactory
    {
        IFrameInfoAreaSupportFactory CreateFrameInfoAreaSupportFactory(IByCopyInstanceObject byCopyInstanceObject);
    }
}
