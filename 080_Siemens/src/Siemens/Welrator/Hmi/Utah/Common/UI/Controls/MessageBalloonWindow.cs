using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using CommCtrl = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    ///
    /// A Custom message tooltip is used to display tooltip near the concerned controls   
    /// </summary>
    internal class MessageBalloonWindow : UserControl
    {
        /// <summary>
        /// Created lazily on the first show and reused; each show restarts it, so the balloon hides
        /// four seconds after the most recent show.
        /// </summary>
        private Timer hideTimer;
        /// <summary>
        /// Rebuilt after every hide, so a show that follows a hide creates a new balloon instead of
        /// reusing a disposed one.
        /// </summary>
        private MessageBalloonTooltip _messageTooltip;

        /// <summary>
        /// Constructor
        /// </summary>
        public MessageBalloonWindow()
        {
            // Starts hidden; showing the balloon never makes this control visible, so only an
            // outside change of Visible reaches OnVisibleChanged.
            Visible = false;
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (hideTimer != null)
                {
                    // Unhooks the handler before disposing so a pending tick cannot call Hide on a
                    // control that is being torn down.
                    hideTimer.Tick -= HideTimer_Tick;
                    hideTimer.Dispose();
                    hideTimer = null;
                }


                if (_messageTooltip != null)
                {
                    _messageTooltip.Dispose();
                    _messageTooltip = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the message Tooltip
        /// </summary>
        /// <param name="control">form/control on which tooltip needs to be appeared</param>
        /// <param name="rectangle">Rectangle of the control or form which defines x,y,width and height</param>
        /// <param name="tooltipIcon">Balloon Icon to be displayed on the left side of the tooltip</param>
        /// <param name="tooltipTitle">Message to be displayed in the tootip presented here as Label</param>

        public void Show(Control control, Rectangle rectangle, CommCtrl.TooltipIcon tooltipIcon, string tooltipTitle)
        {
            if (IsDisposed)
                return;

            // A null control shows nothing, but the hide timer is still restarted below.
            if (control != null)
            {
                if (_messageTooltip == null)
                {
                    // Created once with the first control and rectangle; later calls with another
                    // control reuse it and only update the title, icon, rectangle and text.
                    _messageTooltip = new MessageBalloonTooltip(control, rectangle) { Alignment = BalloonAlignment.BottomRight, UseAbsolutePositioning = true };

                }
                _messageTooltip.Title = tooltipTitle;
                _messageTooltip.TooltipIcon = tooltipIcon;
                _messageTooltip.TooltipRect = rectangle;
                // The balloon text is this control's own Text; the tooltipTitle argument only sets
                // the title.
                _messageTooltip.Text = Text;
                _messageTooltip.Show();
            }

            ResetHideTimer();
        }


        public void Show(Control control, CommCtrl.TooltipIcon tooltipIcon, string tooltipTitle)
        {
            if (IsDisposed)
                return;
            if (control == null)
                return;

            // Converts the client area to screen coordinates, which absolute positioning expects,
            // e.g. a client area at 10,20 on screen gives a rectangle starting at 10,20.
            Show(control, control.RectangleToScreen(control.ClientRectangle), tooltipIcon, tooltipTitle);
        }
        /// <summary>
        /// Show the Tool tip 
        /// </summary>
        /// <param name="control">
        ///Control on which Message Tooltip  needs to be appeared 
        /// </param>
        public void Show(Control control)
        {
            if (IsDisposed)
                return;
            if (control == null)
                return;

            Show(control, control.RectangleToScreen(control.ClientRectangle));
        }
        /// <summary>
        /// Shows the Tool tip
        /// </summary>
        /// <param name="control">Control on which Message Tooltip  needs to be appeared</param>
        /// <param name="rectangle">Rectangle of the control or form which defines x,y,width and height</param>
        public void Show(Control control, Rectangle rectangle)
        {
            if (IsDisposed)
                return;
            if (control == null)
                return;

            // No icon and a null title, so only this control's Text is shown.
            Show(control, rectangle, CommCtrl.TooltipIcon.None, null);
        }
        /// <summary>
        /// Hides the Tooltip 
        /// </summary>
        public void Hide()
        {
            if (_messageTooltip != null)
            {
                // Disposing rather than hiding means the next show creates a fresh balloon.
                _messageTooltip.Dispose();
                _messageTooltip = null;
            }
        }
        /// <summary>
        /// Resets the tooltip timer by restarting it .
        /// </summary>
        private void ResetHideTimer()
        {
            if (IsDisposed)
                return;

            if (hideTimer == null)
            {
                hideTimer = new Timer();
                hideTimer.Tick += new EventHandler(HideTimer_Tick);
                // Four seconds, in milliseconds.
                hideTimer.Interval = 4000;
            }
            if (hideTimer != null)
            {
                // Stop before Start so a restart counts the full interval from now.
                hideTimer.Stop();
                hideTimer.Start();
            }
        }
        /// <summary>
        /// Handles tooltip timer ticks by removing the tooltip from view after the delay period.   
        /// </summary>

        private void HideTimer_Tick(object obj, EventArgs e)
        {
            if (IsDisposed == true)
                return;

            if (hideTimer != null)
            {
                // Stopped first so the timer fires once per show rather than repeatedly.
                hideTimer.Stop();
                Hide();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (IsDisposed == false)
            {
                if (Visible)
                {
                    ResetHideTimer();
                }
                else
                {
                    // Becoming hidden cancels any pending hide and removes the balloon at once.
                    if (hideTimer != null)
                    {
                        hideTimer.Stop();
                    }

                    if (_messageTooltip != null)
                    {
                        _messageTooltip.Dispose();
                        _messageTooltip = null;
                    }
                }
            }
            base.OnVisibleChanged(e);
        }
    }
}
