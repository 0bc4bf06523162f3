using System;
using System.Collections;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Works through large data (a text being built, a string or a list) in parts small enough to stay off the
    /// large object heap: the action is called for each part with its index and length, and the info object
    /// (e.g. the writer the parts go to).
    /// </summary>
    public sealed class LOHHelper<TSuspect, TInfo>
    {
        /// <summary>The size of a part: 16 K characters (32 KB), well below the 85,000 bytes of the large object heap.</summary>
        private const int c_PartSize = 16 * 1024;

        private LOHHelper()
        {
        }

        public static LOHHelper<TSuspect, TInfo> CreateLOHHelper()
        {
            return new LOHHelper<TSuspect, TInfo>();
        }

        /// <summary>
        /// Calls the action for each part of the data, in order. Without <paramref name="keepKeys"/> a text being
        /// built is emptied once all its parts are done.
        /// </summary>
        public void DoActionAvoidingLOH(TSuspect suspectObject, TInfo infoObject, Action<TSuspect, int, int, TInfo> action, bool keepKeys)
        {
            if (suspectObject == null || action == null)
            {
                return;
            }
            int length = LengthOf(suspectObject);
            for (int index = 0; index < length; index += c_PartSize)
            {
                action(suspectObject, index, Math.Min(c_PartSize, length - index), infoObject);
            }
            if (!keepKeys && suspectObject is StringBuilder text)
            {
                text.Clear();
            }
        }

        private static int LengthOf(TSuspect suspectObject)
        {
            switch (suspectObject)
            {
                case StringBuilder text:
                    return text.Length;
                case string text:
                    return text.Length;
                case ICollection items:
                    return items.Count;
                default:
                    return 0;
            }
        }
    }
}
