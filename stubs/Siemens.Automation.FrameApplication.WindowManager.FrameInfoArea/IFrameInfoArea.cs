// Stands in for the host framework's Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea interface IFrameInfoArea, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea
{
    public interface IFrameInfoArea
    {
        /// <summary>Shows the banner the factory makes under the category, in place of one shown there before.</summary>
        void SetInfo(string category, IFrameInfoAreaSupportFactory factory);

        /// <summary>Removes the banner shown under the category.</summary>
        void RemoveInfo(string category);
    }
}
