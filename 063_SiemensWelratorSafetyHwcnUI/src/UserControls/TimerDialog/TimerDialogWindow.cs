/*
 * A modal Yes/No confirmation form that counts down once per second from the given number of
 * seconds and rewrites its warning text with the seconds left. When the count reaches zero, it
 * stops the timer, shows a critical icon and time-elapsed texts, and hides the Yes button so only
 * cancelling is left. A System.Timers.Timer synchronised to the form calls OnTimedEvent, which
 * lowers the shared count and raises a private event handled by OnTimeToAssignChangedEventHandler.
 * Closing stops the timer and detaches that handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Hwcn.UI.Resources;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.TimerDialog
{
    using Resources = Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources;
    using PictureBox = global::System.Windows.Forms.PictureBox;

    public class TimerDialogWindow : DialogWindow, ITimerDialogWindow
    {
        private readonly System.Timers.Timer m_Timer;
        /// <summary>
        /// Seconds left; the timer lowers it and the warning label formats it into its text.
        /// </summary>
        private int m_TimerTime;

        private IContainer m_Components;
        private Automation.UI.Controls.Panel m_PanelFooter;
        private Automation.UI.Controls.Button m_ButtonNo;
        private Automation.UI.Controls.Button m_ButtonYes;
        private Automation.UI.Controls.Panel m_PanelMain;
        private Automation.UI.Controls.Label m_LabelConfirmWarning;
        private Automation.UI.Controls.Label m_LabelConfirmMessage;
        private PictureBox m_WarningErrorIcon;

        private event TimeToAssignChangedEventHandler TimeToAssignChanged;

        internal TimerDialogWindow(int timeToWaitinSeconds)
        {
            // Must be set before StartDialog, because InitializeComponent already formats the
            // first warning text with this count.
            m_TimerTime = timeToWaitinSeconds;
            StartDialog();
            // Set after the controls are built, so closing the window without pressing Yes returns
            // No.
            DialogResult = DialogResult.No;

            TimeToAssignChanged += this.OnTimeToAssignChangedEventHandler;

            m_Timer = new System.Timers.Timer();
            m_Timer.Elapsed += this.OnTimedEvent;
            // Setting the form as the synchronising object makes Elapsed run on the UI thread, so
            // the handlers can change controls directly.
            m_Timer.SynchronizingObject = this;
            m_Timer.Interval = 1000;
            // Started last, after the handler and interval are in place, so no tick runs on a
            // half-built timer.
            m_Timer.Enabled = true;
        }

        private void StartDialog()
        {
            InitializeComponent();
            // Minimum and maximum are both set to the designer size, so the user cannot resize the
            // window.
            MinimumSize = Size;
            MaximumSize = Size;
        }

        private void ShowCriticalTimeElapsedMessage()
        {
            SuspendLayout();
            m_WarningErrorIcon.Image = Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.ICO_PE_InfoErrorCritical_Big.ToBitmap();
            m_LabelConfirmWarning.Text = new MultiLanguageString(nameof(Resources.LabelConfirmTimeElapsed), typeof(Resources)).ToString();
            m_LabelConfirmMessage.Text = new MultiLanguageString(nameof(Resources.LabelConfirmMessageTimeElapsed), typeof(Resources)).ToString();
            m_ButtonNo.Text = new MultiLanguageString(nameof(Resources.ButtonCancel), typeof(Resources)).ToString();
            // Hidden as well as disabled, so once time has run out the user can no longer confirm.
            m_ButtonYes.Enabled = false;
            m_ButtonYes.Visible = false;
            ResumeLayout(true);
            Refresh();
        }

        private void ButtonYesClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void ButtonNoClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Raised on the UI thread through the timer's SynchronizingObject, so the decrement
            // and the reads of the count do not overlap.
            m_TimerTime--;
            // Starting from 60, the 59th tick leaves 1 and still updates the label. The 60th tick
            // leaves 0, so TimeExpired is true.
            var arg = new TimeChangedEventArgs(m_TimerTime <= 0);
            if (this.TimeToAssignChanged == null)
            {
                return;
            }
            // Kept for calls made off the UI thread; then the event delegate is marshalled through
            // Invoke.
            if (InvokeRequired)
            {
                var eventHandler = this.TimeToAssignChanged;
                Invoke(eventHandler, this, arg);
            }
            else
            {
                this.TimeToAssignChanged.Invoke(this, arg);
            }
        }

        private void OnTimeToAssignChangedEventHandler(object sender, TimeChangedEventArgs e)
        {
            if (!e.TimeExpired)
            {
                m_LabelConfirmWarning.Text = string.Format(new MultiLanguageString(nameof(Resources.LabelConfirmWarning), typeof(Resources)).ToString(),
                    m_TimerTime);
                m_LabelConfirmWarning.Refresh();
            }
            else
            {
                // The timer is stopped before the texts are swapped, so no later tick runs during
                // or after the change.
                StopTimer();
                ShowCriticalTimeElapsedMessage();
            }
        }

        private void StopTimer()
        {
            m_Timer.Enabled = false;
            m_Timer.Stop();
            m_Timer.Close();
        }

        /// <summary>
        /// Runs on every close, including one that follows expiry, when StopTimer has already run
        /// once.
        /// </summary>
        private void TimerDialogWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopTimer();
            TimeToAssignChanged -= this.OnTimeToAssignChangedEventHandler;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != m_Components)
                {
                    m_Components.Dispose();
                    UnhookEvents();
                }
            }

            base.Dispose(disposing);
            void UnhookEvents()
            {
                if (null != m_ButtonNo)
                {
                    m_ButtonNo.Click -= this.ButtonNoClick;
                    m_ButtonNo = null;
                }

                if (null != m_ButtonYes)
                {
                    m_ButtonYes.Click -= this.ButtonYesClick;
                    m_ButtonYes = null;
                }
            }
        }

        #region code in Windows Form Designer

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TimerDialogWindow));

            this.m_PanelFooter = new Automation.UI.Controls.Panel();
            this.m_ButtonNo = new Automation.UI.Controls.Button();
            this.m_ButtonYes = new Automation.UI.Controls.Button();
            this.m_PanelMain = new Automation.UI.Controls.Panel();
            this.m_LabelConfirmMessage = new Automation.UI.Controls.Label();
            this.m_LabelConfirmWarning = new Automation.UI.Controls.Label();
            this.m_WarningErrorIcon = new System.Windows.Forms.PictureBox();
            this.m_PanelFooter.SuspendLayout();
            this.m_PanelMain.SuspendLayout();
            this.SuspendLayout();

            // 
            // m_PanelFooter
            // 
            this.m_PanelFooter.BackColor = this.Theme.Color.DialogDark;
            this.m_PanelFooter.Controls.Add(this.m_ButtonNo);
            this.m_PanelFooter.Controls.Add(this.m_ButtonYes);
            this.m_PanelFooter.Location = new System.Drawing.Point(0, 130);
            this.m_PanelFooter.Name = "m_PanelFooter";
            this.m_PanelFooter.Size = new System.Drawing.Size(400, 40);
            this.m_PanelFooter.TabIndex = 0;
            this.m_PanelFooter.Font = this.Theme.Font.Default;
            // 
            // m_ButtonNo
            // 
            this.m_ButtonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.m_ButtonNo.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonNo.IconDisabled")));
            this.m_ButtonNo.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonNo.IconDown")));
            this.m_ButtonNo.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonNo.IconNormal")));
            this.m_ButtonNo.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonNo.IconOver")));
            this.m_ButtonNo.Location = new System.Drawing.Point(317, 10);
            this.m_ButtonNo.Name = "m_ButtonNo";
            this.m_ButtonNo.Size = new System.Drawing.Size(73, 20);
            this.m_ButtonNo.TabIndex = 1;
            this.m_ButtonNo.Text = new MultiLanguageString(nameof(Resources.ButtonNo), typeof(Resources)).ToString();
            this.m_ButtonNo.UseVisualStyleBackColor = false;
            this.m_ButtonNo.Click += this.ButtonNoClick;
            // 
            // m_ButtonYes
            // 
            this.m_ButtonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.m_ButtonYes.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonYes.IconDisabled")));
            this.m_ButtonYes.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonYes.IconDown")));
            this.m_ButtonYes.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonYes.IconNormal")));
            this.m_ButtonYes.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("m_ButtonYes.IconOver")));
            this.m_ButtonYes.Location = new System.Drawing.Point(234, 10);
            this.m_ButtonYes.Name = "m_ButtonYes";
            this.m_ButtonYes.Size = new System.Drawing.Size(73, 20);
            this.m_ButtonYes.TabIndex = 0;
            this.m_ButtonYes.Text = new MultiLanguageString(nameof(Resources.ButtonYes), typeof(Resources)).ToString();
            this.m_ButtonYes.UseVisualStyleBackColor = false;
            this.m_ButtonYes.Click += this.ButtonYesClick;
            // 
            // m_PanelMain
            // 
            this.m_PanelMain.Controls.Add(this.m_LabelConfirmMessage);
            this.m_PanelMain.Controls.Add(this.m_LabelConfirmWarning);
            this.m_PanelMain.Controls.Add(this.m_WarningErrorIcon);
            this.m_PanelMain.Location = new System.Drawing.Point(0, 0);
            this.m_PanelMain.Name = "m_PanelMain";
            this.m_PanelMain.Size = new System.Drawing.Size(400, 130);
            this.m_PanelMain.TabIndex = 1;
            // 
            // m_LabelConfirmWarning
            // 
            this.m_LabelConfirmWarning.Font =
                new System.Drawing.Font("Siemens IxsaLor Basic", 9.75F, System.Drawing.FontStyle.Bold,
                    System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LabelConfirmWarning.LabelLines = Automation.UI.Controls.LabelLine.Two;
            this.m_LabelConfirmWarning.Location = new System.Drawing.Point(78, 20);
            this.m_LabelConfirmWarning.Name = "m_LabelConfirmWarning";
            this.m_LabelConfirmWarning.SchemaType = Automation.UI.Controls.SchemaType.WindowBackground;
            this.m_LabelConfirmWarning.Size = new System.Drawing.Size(319, 55);
            this.m_LabelConfirmWarning.Style = Automation.UI.Controls.LabelStyle.Normal;
            this.m_LabelConfirmWarning.TabIndex = 0;
            this.m_LabelConfirmWarning.Text = string.Format(new MultiLanguageString(nameof(Resources.LabelConfirmWarning), typeof(Resources)).ToString(), m_TimerTime);
            // 
            // m_LabelConfirmMessage
            // 
            this.m_LabelConfirmMessage.LabelLines = Automation.UI.Controls.LabelLine.Two;
            this.m_LabelConfirmMessage.Location = new System.Drawing.Point(78, 85);
            this.m_LabelConfirmMessage.Name = "m_LabelConfirmMessage";
            this.m_LabelConfirmMessage.SchemaType = Automation.UI.Controls.SchemaType.WindowBackground;
            this.m_LabelConfirmMessage.Size = new System.Drawing.Size(319, 30);
            this.m_LabelConfirmMessage.Style = Automation.UI.Controls.LabelStyle.Normal;
            this.m_LabelConfirmMessage.TabIndex = 1;
            this.m_LabelConfirmMessage.Text = new MultiLanguageString(nameof(Resources.LabelConfirmMessage), typeof(Resources)).ToString();
            // 
            // WarningErrorIcon
            // 
            this.m_WarningErrorIcon.Location = new System.Drawing.Point(15, 20);
            this.m_WarningErrorIcon.Height = 48;
            this.m_WarningErrorIcon.Width = 48;
            this.m_WarningErrorIcon.Image = Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.ICO_PE_InfoWarning_Big.ToBitmap();
            // 
            // TimerDialogWindow
            // 
            this.AcceptButton = this.m_ButtonYes;
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6F, 14F));
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            this.CancelButton = this.m_ButtonNo;
            this.ClientSize = new System.Drawing.Size(396, 168);
            this.Controls.Add(this.m_PanelMain);
            this.Controls.Add(this.m_PanelFooter);
            this.Name = "TimerDialogWindow";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = new MultiLanguageString(nameof(Resources.Label_ConfirmFAddressAssignment), typeof(Resources)).ToString();

            this.FormClosing += this.TimerDialogWindow_FormClosing;

            this.m_PanelFooter.ResumeLayout(false);
            this.m_PanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        
        DialogResult ITimerDialogWindow.ShowDialog()
        {
            return ShowDialog();
        }

        private delegate void TimeToAssignChangedEventHandler(object sender, TimeChangedEventArgs e);

        /// <summary>
        /// Carries only whether the count has run out; the handler reads the remaining seconds from
        /// m_TimerTime.
        /// </summary>
        private sealed class TimeChangedEventArgs : System.EventArgs
        {
            internal TimeChangedEventArgs(bool timeExpired)
            {
                TimeExpired = timeExpired;
            }

            internal bool TimeExpired { get; }
        }

    }
}
