// Stand-in for the host framework: Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea class
// FrameInfoAreaSupport, a banner an editor puts into its frame info area, made from its parameters.
namespace Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea
{
    public class FrameInfoAreaSupport
    {
        public FrameInfoAreaSupport(FrameInfoAreaSupportParams parameters)
        {
            Parameters = parameters;
        }

        public FrameInfoAreaSupportParams Parameters { get; }
    }
}
