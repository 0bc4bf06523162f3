// Stand-in for the host framework: Siemens.Automation.UI.Controls class ListBoxMeasurements, the layout of a list box
// item in pixels as the framework's list boxes draw it: a line of the default font (or a small icon, if higher) with
// a little padding, the icon a small system icon, the text starting a few pixels in.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class ListBoxMeasurements : IListBoxMeasurements
    {
        private const int Padding = 2;

        public int ItemHeight => SystemFonts.DefaultFont.Height + 2 * Padding;

        public int ItemHeightWithIcon => Math.Max(ItemHeight, SystemInformation.SmallIconSize.Height + 2 * Padding);

        public int IconWidth => SystemInformation.SmallIconSize.Width;

        public int LeftIconOffset => Padding;

        public int LeftTextOffset => Padding;

        public int LeftTextOffsetWithIcon => Padding;
    }
}
