// Stand-in for the host framework: makes the tip info a tooltip shows, from plain text or a formatted tooltip.
using System.Collections.Generic;
using System.IO;

namespace Siemens.Automation.Basics.FormattedText.Model
{
    public static class TipInfoFactory
    {
        public static TipInfo CreateTipInfo(string text)
        {
            return new TipInfo { Text = text ?? string.Empty };
        }

        /// <summary>The tip of the formatted tooltip, with the images its text refers to.</summary>
        public static TipInfo CreateTipInfo(CascadingToolTip cascadingToolTip, Dictionary<string, Stream> imageStreams = null)
        {
            return new TipInfo { Text = cascadingToolTip?.ClearText ?? string.Empty, ImageStreams = imageStreams };
        }
    }
}
