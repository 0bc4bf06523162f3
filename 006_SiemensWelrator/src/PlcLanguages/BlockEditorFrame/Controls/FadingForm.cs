namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// https://msdn.microsoft.com/de-DE/library/aa511475.aspx
    /// </summary>
    public class FadingForm : Form
    {
        #region Members

        /// <summary>
        /// BackColor is kept in this field instead of the base property.
        /// </summary>
        private Color m_BackColor;

        private readonly Timer m_FadeOutTimer;
        private readonly double m_InitialOpacity;
        private double m_OpacityDecrementValue;

        #endregion

        #region Constructors

        /// <summary>
        /// timerFrequency is the fade-timer interval in milliseconds; the shorter constructor uses
        /// 50.
        /// </summary>
        public FadingForm(Color backColor, double initialOpacity, int timerFrequency)
        {
            m_BackColor = backColor;
            m_InitialOpacity = initialOpacity;

            m_FadeOutTimer = new Timer();
            m_FadeOutTimer.Interval = timerFrequency;
            m_FadeOutTimer.Tick += FadeOutTimer_Tick;

            InitializeStyle();
        }

        public FadingForm(Color backColor, double initialOpacity)
            : this(backColor, initialOpacity, 50)
        {
        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Drawing.Color"/> that represents the background color of the control. The default is the value of the <see cref="P:System.Windows.Forms.Control.DefaultBackColor"/> property.
        /// </returns>
        public override Color BackColor
        {
            get { return m_BackColor; }
            set
            {
                m_BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the cursor that is displayed when the mouse pointer is over the control.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Windows.Forms.Cursor"/> that represents the cursor to display when the mouse pointer is over the control.
        /// </returns>
        public override Cursor Cursor
        {
            // The wait cursor is always reported, and any value set is ignored.
            get
            {
                return Cursors.WaitCursor;
            }
            set
            {
            }
        }

        /// <summary> 
        /// Releases the unmanaged resources used by the <see cref="FadingForm"/> and optionally releases the managed resources. 
        /// </summary> 
        /// <param name="disposing"> 
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources. 
        /// </param> 
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The Tick handler is unhooked before the timer is disposed, so no tick reaches a
                // disposed form.
                m_FadeOutTimer.Tick -= FadeOutTimer_Tick;
                m_FadeOutTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Overrides

        #region Public Methods

        ///<summary> 
        /// Initializes the opacity property and displays the dialog. 
        ///</summary> 
        public void InitializeAndShow(Rectangle bounds)
        {
            this.Opacity = m_InitialOpacity;

            this.Location = bounds.Location;
            this.Size = bounds.Size;

            this.Show();
        }

        ///<summary> 
        /// Initializes the opacity property and displays the dialog. 
        ///</summary> 
        public void InitializeAndShow(Control control)
        {
            if (control == null) { throw new ArgumentNullException("control"); }

            this.Opacity = m_InitialOpacity;

            // The control's client origin is converted with its own PointToScreen, so the overlay
            // covers the control wherever it sits in its parent.
            this.Location = control.PointToScreen(Point.Empty);
            this.Size = control.Size;

            this.Show();
        }

        ///<summary> 
        /// Causes the dialog to begin fading out. 
        ///</summary> 
        /// <param name="millisecondsUntilFadedOut">The timespan until <see cref="FadingForm"/> is not visible</param> 
        public void BeginFadeOut(int millisecondsUntilFadedOut)
        {
            // A hidden form is not faded, and the timer is not started.
            if (!this.Visible) { return; }

            // Number of ticks in the fade. With 500 ms and a 50 ms interval, quot is 10 and each
            // tick removes a tenth of the current opacity. Integer division makes quot zero when
            // the time is shorter than one interval.
            int quot = millisecondsUntilFadedOut / m_FadeOutTimer.Interval;
            m_OpacityDecrementValue = (this.Opacity / quot);
            m_FadeOutTimer.Start();
        }

        #endregion Public Methods

        #region Private Methods

        private void InitializeStyle()
        {
            this.ShowInTaskbar = false;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            // Borderless, manually positioned and topmost so the overlay sits exactly over the
            // given bounds, above other windows.
            this.TopMost = true;
        }

        private void FadeOutTimer_Tick(object sender, EventArgs e)
        {
            double newOpacity = base.Opacity - m_OpacityDecrementValue;

            // The form hides once the next step would fall below zero; the negative value is still
            // assigned below, and Windows Forms clamps Opacity to the 0 to 1 range.
            if (newOpacity < 0)
            {
                m_FadeOutTimer.Stop();
                this.Hide();
            }

            base.Opacity = newOpacity;
        }

        #endregion Private Methods
    }
}
