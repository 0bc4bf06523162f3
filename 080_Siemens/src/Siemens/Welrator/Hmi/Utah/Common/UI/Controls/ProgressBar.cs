using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Designer;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// A nice looking progress bar control that follows the new Microsoft Windows XP style.
    /// </summary>
    [
    DesignerCategory("None"),
    ToolboxBitmap(typeof(System.Windows.Forms.ProgressBar)),
    Designer(typeof(ProgressBarDesigner)),
    Description("A nice looking progress bar control that follows the new Microsoft Windows XP style.")
    ]
    public class ProgressBar : UTAHControl, ISupportInitialize
    {
        // Unfortunately the class ProgressBar cannnot be inherited from the system class ProgressBar.
        #region Variables
        private int stepValue = 0;
        private int currentValue = 0;
        private int minimumValue = 0;
        private int maximumValue = 0;

        // The progress bar tic to get a visual impression of the progress of
        // what ever you want to do.
        private int maxTicItems = 0;
        private System.Drawing.Bitmap ticImage = null;

        private bool bInitializing = false;

        // Animation stuff
        private int animationDirection = 0;
        private int animationCurrentValue = 0;
        private System.Timers.Timer animationTimer = null;
        private const int animationTimerInterval = 100;
        private const int animationMaximumValue = 30;
        private const int animationTicItems = 8;
        /// <summary>
        /// The animation bounces between 7 and 30, so at least a full block of eight tics is always
        /// behind the leading edge.
        /// </summary>
        private const int animationStartValue = animationTicItems - 1;  // - 1, we count 0 based !
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ProgressBar() : this(0, 100, 10, 50)
        {
        } // New

        /// <summary>
        /// Constructor with minimum and maximum data.
        /// </summary>
        /// <param name="min">The initial minimum data value.</param>
        /// <param name="max">The initial maximum data value.</param>
        public ProgressBar(int min, int max) : this(min, max, 10, 50)
        {
        } // New

        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="min">The initial minimum data value.</param>
        /// <param name="max">The initial maximum data value.</param>
        /// <param name="step">The initial step value.</param>
        /// <param name="actValue">The initial value</param>
        public ProgressBar(int min, int max, int step, int actValue)
        {
            // Set default colors
            this.ForeColor = Colors.ComponentSeparator;
            this.BackColor = Color.WhiteSmoke;

            // Flicker free user paint
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // A negative maximum selects endless mode; the range and value arguments are then
            // ignored.
            if (max > -1)
            {
                this.stepValue = step;
                this.minimumValue = min;
                this.maximumValue = max;
                this.currentValue = actValue;
                CheckValue();
            }
            else
            {
                StartEndlessAnimation();
            }

            // Tic width is always sized for 30 slots, whether in normal or endless mode.
            this.maxTicItems = ProgressBar.animationMaximumValue;

            try
            {
                // Load the bitmap for the process bar tic
                ResourceManager resources = new ResourceManager(this.GetType());
                // A missing or wrong resource is logged rather than thrown; with no tic image,
                // OnPaint draws only the frame.
                this.ticImage = (System.Drawing.Bitmap)resources.GetObject("$this.ProgressBarTic");
            }
            catch (System.SystemException e)
            {
                ErrorService.AddMessageToLogFile(this, e);
            }
        } // New

        /// <summary>
        /// Overwrite the Dispose method to dispose resources allocated.
        /// </summary>
        /// <param name="disposing">
        /// True if called by user to dispose resources,
        /// false if called by the .net framework to dispose resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose the timer
                EndEndlessAnimation();

                // Dispose Bitmap
                if (null != ticImage)
                {
                    ticImage.Dispose();
                    ticImage = null;
                }
            } // Disposing

            base.Dispose(disposing);
        } // Dispose
        #endregion

        #region ISupportInitialize Members
        /// <summary>
        /// Dummy to initialize settings for visualisation.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
            // While initializing, CheckValue and painting are suspended so properties can be set
            // in any order.
            this.bInitializing = true;
        } // BeginInit

        /// <summary>
        /// Dummy to initialize settings for visualisation.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            this.bInitializing = false;
            // Clamping runs once here, after all the designer properties are in place.
            CheckValue();
        } // EndInit
        #endregion

        #region Designer Properties
        ///<summary>
        /// Set or get the minimum value for the bar.
        /// </summary>
        [
        DefaultValue(0),
        Category("Display Data"),
        Description("The lower value for the progress bar. The progress bar will be painted within the range of the minimum and the maximum value.")
        ]
        public int Minimum
        {
            get
            {
                return this.minimumValue;
            }
            set
            {
                this.minimumValue = value;
                CheckValue();
                this.Refresh();
            }
        } // Minimum

        ///<summary>
        /// Set or get the maximum value for the bar.
        /// </summary>
        /// <remarks>
        /// To show the bar endless, set a value smaller than 0.
        /// </remarks>
        [
        DefaultValue(100),
        Category("Display Data"),
        Description("The upper value for the progress bar. The progress bar will be painted within the range of the minimum and the maximum value.")
        ]
        public int Maximum
        {
            get
            {
                return this.maximumValue;
            }
            set
            {
                // Setting a non-negative maximum leaves endless mode; a negative one only starts
                // animation and keeps the old maximum.
                if (value > -1)
                {
                    EndEndlessAnimation();
                    this.maximumValue = value;
                    CheckValue();
                }
                else
                {
                    StartEndlessAnimation();
                }
                this.Refresh();
            }
        } // Maximum

        /// <summary>
        /// A fast way to set the min and the max value.
        /// </summary>
        /// <param name="min">The minimum value to set.</param>
        /// <param name="max">The maximum value to set.</param>
        public void SetRange(int min, int max)
        {
            // Unlike the property setters, SetRange does not call CheckValue, so max not above min
            // is kept until the next clamp.
            if (max > -1)
            {
                EndEndlessAnimation();
                this.minimumValue = min;
                this.maximumValue = max;
                this.currentValue = min;
            }
            else
            {
                StartEndlessAnimation();
            }
            this.Refresh();
        } // SetRange

        ///<summary>
        /// Set or get the current value of the progress bar.
        /// </summary>
        [
        DefaultValue(50),
        Category("Display Data"),
        Description("The initial progress bar value. The progress bar will be painted within the range of the minimum and the maximum value.")
        ]
        public int Value
        {
            get
            {
                return this.currentValue;
            }
            set
            {
                this.currentValue = value;
                CheckValue();
                this.Refresh();
            }
        } // Value

        ///<summary>
        /// Set or get the amount of change the value of the progress bar.
        /// </summary>
        [
        DefaultValue(10),
        Category("Display Data"),
        Description("Each call to PerformStep will increase the value by this amount.")
        ]
        public int Step
        {
            get
            {
                return this.stepValue;
            }
            set
            {
                // Zero or negative steps are ignored so PerformStep never goes backwards or stands
                // still.
                if (value > 0)
                {
                    this.stepValue = value;
                }
            }
        } // Step
        #endregion

        #region Public Methods
        ///<summary>
        /// Increase the current value by the step value.
        /// </summary>
        public void PerformStep()
        {
            this.currentValue += stepValue;
            CheckValue();
            this.Refresh();
        } // PerformStep
        #endregion

        #region Private Methods
        /// <summary>
        /// Checks and justifies the current values.
        /// </summary>
        private void CheckValue()
        {
            // Clamping is skipped during initialization and in endless mode, where the range
            // values are not used.
            if (!bInitializing && null == animationTimer)
            {
                // An empty or inverted range is widened to one unit so the paint division never
                // sees zero; for example, min 5 and max 5 becomes max 6.
                if (this.maximumValue <= this.minimumValue)
                {
                    this.maximumValue = this.minimumValue + 1;
                }

                if (this.currentValue > this.maximumValue)
                {
                    this.currentValue = this.maximumValue;
                }
                else if (this.currentValue < this.minimumValue)
                {
                    this.currentValue = this.minimumValue;
                }
            } // Initializing
        } // CheckValue

        /// <summary>
        /// Invalidates the control when it is resized.
        /// </summary>
        /// <param name="e">The events arguments.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        } // OnResize

        /// <summary>
        /// Paint the progress bar.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!bInitializing)
            {
                // Draw Rectangle around the component.
                using (Pen framePen = new Pen(this.ForeColor, 1))
                {
                    e.Graphics.DrawRectangle(framePen, 0, 0, Width - 1, Height - 1);
                }

                // Draw the individual bar items.
                if (null != this.ticImage && 0 < this.maxTicItems)
                {
                    System.Drawing.Point ticSize = new System.Drawing.Point(2, 2);
                    // Each tic is one thirtieth of the inner width less a one-pixel gap; for
                    // example, width 123 gives (120 / 30) - 1 = 3 pixels.
                    System.Drawing.Size ticBitmapSize = new System.Drawing.Size((Width - 3) / this.maxTicItems - 1, Height - 4);

                    // Used to prevent overcoming the rectangle frame
                    using (Region clipRegion = new Region(new System.Drawing.Rectangle(2, 2, Width - 4, Height - 4)))
                    {
                        e.Graphics.Clip = clipRegion;
                    }

                    // On very narrow controls the width would be zero or negative, and the drawing
                    // loop would never advance.
                    if (1 > ticBitmapSize.Width)
                    {
                        ticBitmapSize.Width = 1;
                    }

                    // In normal mode the range is never zero after CheckValue, but the check below
                    // still guards against a zero divisor.
                    int tmpMax = Math.Abs(this.maximumValue - this.minimumValue);
                    if (null != animationTimer)
                    {
                        tmpMax = ProgressBar.animationMaximumValue;
                    }

                    if (0 < tmpMax)
                    {
                        int progressPixel;
                        if (null != animationTimer)
                        {
                            // The product is computed as a long so large widths or values cannot
                            // overflow an int before the division.
                            progressPixel = (int)(((long)Width * (long)this.animationCurrentValue) / tmpMax);
                        }
                        else
                        {
                            // Example: width 200, range 0..100, value 50 gives 100 pixels filled.
                            progressPixel = (int)(((long)Width * (long)(this.currentValue - this.minimumValue)) / tmpMax);
                        }

                        if (progressPixel > Width)
                        {
                            progressPixel = Width;
                        }

                        if (null != animationTimer)
                        {
                            // In endless mode only the last eight tics before the leading edge are
                            // drawn, which gives a moving block instead of a growing bar.
                            ticSize.X = Math.Max(ticSize.X, progressPixel - (ticBitmapSize.Width + 1) * ProgressBar.animationTicItems);
                        }

                        while (ticSize.X < progressPixel)
                        {
                            e.Graphics.DrawImage(this.ticImage, new System.Drawing.Rectangle(ticSize, ticBitmapSize));
                            ticSize.Offset(ticBitmapSize.Width + 1, 0);
                        }
                    }
                }
            } // Initializing
        } // OnPaint

        /// <summary>
        /// Starts an animation.
        /// </summary>
        private void StartEndlessAnimation()
        {
            if (null == animationTimer)
            {
                // Elapsed is marshalled to the control's thread, so AnimateEx calls Refresh on the
                // UI thread.
                animationTimer = new System.Timers.Timer();
                animationTimer.SynchronizingObject = this;
                animationTimer.Interval = animationTimerInterval;
                animationTimer.Elapsed += new ElapsedEventHandler(AnimateEx);
                animationTimer.Enabled = true;
                animationDirection = 1;
                // The block starts fully visible and first moves right.
                animationCurrentValue = ProgressBar.animationStartValue;
            }
        } // StartEndlessAnimation

        /// <summary>
        /// Ends the Animation.
        /// </summary>
        private void EndEndlessAnimation()
        {
            if (null != animationTimer)
            {
                animationTimer.Enabled = false;
                // The handler is detached before disposing so a pending tick does not keep the
                // timer or the control alive.
                animationTimer.Elapsed -= new ElapsedEventHandler(AnimateEx);
                animationTimer.Dispose();
                animationTimer = null;
            }
        } // EndEndlessAnimation

        /// <summary>
        /// Gets the animation data.
        /// </summary>
        /// <param name="sender">(unused)</param>
        /// <param name="e">
        /// An ElapsedEventArgs that contains the event data.
        /// </param>
        private void AnimateEx(object sender, ElapsedEventArgs e)
        {
            // A tick queued before the animation ended or the control was disposed is ignored.
            if (null == animationTimer || this.IsDisposed)
            {
                return;
            }

            // Direction flips at both ends, so the value always stays between 7 and 30.
            if (ProgressBar.animationMaximumValue == this.animationCurrentValue)
            {
                animationDirection = -1;
            }
            else if (ProgressBar.animationStartValue == this.animationCurrentValue)
            {
                animationDirection = 1;
            }

            this.animationCurrentValue += animationDirection;
            Refresh();
        } // AnimateEx
        #endregion
    } // ProgressBar
} // namespace
