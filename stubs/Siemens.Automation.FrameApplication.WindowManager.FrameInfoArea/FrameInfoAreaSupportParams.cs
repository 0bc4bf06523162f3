// Stand-in for the host framework: Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea class
// FrameInfoAreaSupportParams, what a banner of an editor's frame info area shows: its tip (formatted text with links),
// its kind, its priority among the banners, and the navigators its links lead to (by the links' names).
using System.Collections.Generic;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea
{
    public class FrameInfoAreaSupportParams
    {
        public FrameInfoAreaSupportParams(TipInfo tipInfo, BannerType bannerType, int priority)
        {
            TipInfo = tipInfo;
            BannerType = bannerType;
            Priority = priority;
        }

        public TipInfo TipInfo { get; }

        public BannerType BannerType { get; }

        public int Priority { get; }

        public IDictionary<string, ILocationNavigator> LocationNavigators { get; set; }
    }
}
