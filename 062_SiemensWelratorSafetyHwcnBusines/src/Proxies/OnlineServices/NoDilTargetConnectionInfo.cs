/*
 * Holds a TargetConnectionInfo and derives a board name from it: the Name attribute of the board
 * configuration's parent object, or an empty string when either the info or that parent is
 * missing.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.OnlineServices
{
    internal class NoDilTargetConnectionInfo : INoDilTargetConnectionInfo
    {
        public TargetConnectionInfo TargetInfo { get; set; }

        public string TargetBoardName
        {
            get
            {
                return GetBoardName();
            }
        }

        /// <summary>
        /// Runs on every TargetBoardName read with no caching; only TargetInfo and the parent are
        /// null-checked, not BoardConfiguration.
        /// </summary>
        private string GetBoardName()
        {
            if (TargetInfo == null)
            {
                return string.Empty;
            }

            var band = TargetInfo.BoardConfiguration.GetParent();
            if (band == null)
            {
                return string.Empty;
            }

            var attributeSet = band.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreAttributes>();
            return attributeSet.Name;
        }
    }
}
