using System;
using System.Collections;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The time stamp of a list of controller tags or constants, as the download compares it with the one the controller holds.
    /// </summary>
    internal static class ControllerTagListExtensions
    {
        /// <summary>
        /// The newest load-relevant change of the tags of the list; the PLC's time zero where there is none, or where a
        /// change lies before it.
        /// </summary>
        public static DateTime GetTimestampForControllerTags(this IList tags)
        {
            DateTime timestamp = 0UL.ConvertPLCToESTime();
            if (tags == null)
            {
                return timestamp;
            }
            foreach (object item in tags)
            {
                if (item is IBLTag tag && tag.LoadRelevantModifiedTime > timestamp)
                {
                    timestamp = tag.LoadRelevantModifiedTime;
                }
            }
            return timestamp;
        }
    }
}
