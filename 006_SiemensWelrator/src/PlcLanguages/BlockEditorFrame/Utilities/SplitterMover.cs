/*
 * Finds the splitter around a view frame and adjusts its split position for a requested move.
 * GetSpeedySplitter searches outward from the frame's UserControl service. Both MoveToPosition
 * overloads and IsSplitterAtMaximumPosition work on the splitter it returns; with none found they
 * do nothing or answer false. The move helpers reopen a pane whose split position lies within
 * Minimum of either end.
 */
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Controls;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{  
    public class SplitterMover : ISplitterMover
    {
        static SplitterMover s_Instance;

        public static SplitterMover Instance
        {
            get
            {
                return s_Instance ?? (s_Instance = new SplitterMover());
            }
        }

        /// <summary>
        /// Distance from either end within which a pane counts as closed, and the smallest opening
        /// the helpers restore when the normal position lies too close to that end.
        /// </summary>
        private const int Minimum = 100;

        public void MoveToPosition(IViewFrame viewFrame, SplitterMove moveType)
        {
            var splitter = GetSpeedySplitter(viewFrame);
            MoveToPosition(splitter, moveType);
        }

        public bool IsSplitterAtMaximumPosition(IViewFrame viewFrame)
        {
            var splitter = GetSpeedySplitter(viewFrame);
            return splitter != null
                && splitter.SplitPosition == splitter.MaximumPosition;
        }

        /// <summary>
        /// This method requests a change of the SplitPosition property of the passed SplitterBase object.
        /// </summary>
        public void MoveToPosition(SplitterBase splitter, SplitterMove moveType)
        {
            if (splitter == null)
            {
                // Do not crash, this is a common situation in TIA BEF
                return;
            }

            switch (moveType)
            {
                case SplitterMove.Minimize:
                    // Minimize acts only when the splitter is at its maximum, and Maximize only
                    // when it is at its minimum; both then restore the normal position, and any
                    // other position is left alone.
                    if (splitter.SplitPosition == splitter.MaximumPosition)
                    {
                        splitter.SplitPosition = splitter.NormalPosition;
                    }
                    break;

                case SplitterMove.Maximize:
                    if (splitter.SplitPosition == splitter.MinimumPosition)
                    {
                        splitter.SplitPosition = splitter.NormalPosition;
                    }
                    break;

                case SplitterMove.ToTop:
                    Move_ForceMinToOpen(splitter);
                    break;

                case SplitterMove.ToBottom:
                    Move_ForceMaxToOpen(splitter);
                    break;

                // The minimum side is checked first; the maximum-side check then sees the position
                // that step may have set.
                case SplitterMove.ToBothEnds:
                    Move_ForceMinToOpen(splitter);
                    Move_ForceMaxToOpen(splitter);
                    break;
                default:
                    break;
            }
        }

        private static void Move_ForceMinToOpen(SplitterBase splitter)
        {
            // Example with MaximumPosition 500 and SplitPosition 40: NormalPosition 60 gives 100,
            // NormalPosition 250 gives 250; at SplitPosition 150 nothing changes.
            if (splitter.SplitPosition <= Minimum)
            {
                if (splitter.NormalPosition < Minimum
                    && Minimum < splitter.MaximumPosition)
                    splitter.SplitPosition = Minimum;
                else
                    splitter.SplitPosition = splitter.NormalPosition;
            }
        }

        private static void Move_ForceMaxToOpen(SplitterBase splitter)
        {
            // Example with MaximumPosition 500, MinimumPosition 0, so the threshold is 400: at
            // SplitPosition 450, NormalPosition 420 leaves a gap of 80, so the position becomes
            // 400; NormalPosition 250 gives 250.
            if (splitter.SplitPosition >= (splitter.MaximumPosition - Minimum))
            {
                if ((splitter.MaximumPosition - splitter.NormalPosition) < Minimum
                    && (splitter.MaximumPosition - Minimum) > splitter.MinimumPosition)
                    splitter.SplitPosition = (splitter.MaximumPosition - Minimum);
                else
                    splitter.SplitPosition = splitter.NormalPosition;
            }
        }

        private static SpeedySplitter GetSpeedySplitter(IViewFrame viewFrame)
        {
            if (viewFrame == null)
            {
                return null;
            }
            SpeedySplitter splitter = null;
            var userControl = viewFrame.GetService(typeof(UserControl)) as UserControl;
            // Walks up the Parent chain and stops at the first control with a SpeedySplitter among
            // its direct children, so the nearest one wins; a missing UserControl service yields
            // null.
            for (System.Windows.Forms.Control control = userControl; control != null; control = control.Parent)
            {
                splitter = control.Controls.OfType<SpeedySplitter>().FirstOrDefault();
                if (splitter != null)
                {
                    break;
                }
            }

            return splitter;
        }
    }
}
