using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    #region PictureBox
    /// <summary>
    /// This control extends the normal PictureBox control of the Framework library.
    /// </summary>
    [System.ComponentModel.DesignerCategory("None")]
    public class PictureBox : System.Windows.Forms.PictureBox, IAutotestSupport
    {
        #region Variables

        /// <summary>
        /// Holds the paint and other rendering methods of the control.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Theme.IPictureBoxRenderer Renderer = null;

        /// <summary>
        /// If true a forced single frame is used.
        /// </summary>
        private bool bFlat3DBorderMode = false;

        private TestInfoHolder testInfoHolder = new TestInfoHolder();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public PictureBox()
            : base()
        {
            try
            {

                // Reading the theme manager here only triggers its access; any exception is logged
                // so construction still succeeds.
                Siemens.Welrator.Hmi.Utah.Common.UI.Theme.IThemeManager themeManager = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.ThemeManager.IThemeManager;
            }
            catch (System.Exception e)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, e);
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Paints the control background
        /// </summary>
        /// <param name="pevent">The event information</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Renderer is only ever null in the shown code, so painting always falls through to
            // the base control.
            if (null != Renderer)
            {
                Renderer.OnPaintBackground(pevent);
            }
            else
            {
                base.OnPaintBackground(pevent);
            }
        } // OnPaintBackground

        /// <summary>
        /// Renders the control content.
        /// </summary>
        /// <param name="pevent">The event information</param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (null != Renderer)
            {
                Renderer.OnPaint(pevent);
            }
            else
            {
                base.OnPaint(pevent);
            }

        } // OnPaint

        /// <summary>
        /// Overriden OnResize method
        /// </summary>
        /// <param name="e">The events arguments.</param>
        protected override void OnResize(EventArgs e)
        {

            base.OnResize(e);
            // Forces a full repaint after a size change so the frame is redrawn at the new bounds.
            Invalidate();
        }

        protected override void Dispose(bool fDisposing)
        {
            base.Dispose(fDisposing);
        }
        #endregion

        #region Properties
        public System.Windows.Forms.BorderStyle BorderStyleFlat
        {
            get
            {
                // In flat mode the real BorderStyle is None, so the getter reports FixedSingle to
                // match what was set.
                if (true == bFlat3DBorderMode)
                {
                    return BorderStyle.FixedSingle;
                }
                return this.BorderStyle;
            }
            set
            {
                // FixedSingle is never passed to the base control; it is stored as None plus the
                // flat flag.
                if (BorderStyle.FixedSingle == value)
                {
                    this.BorderStyle = BorderStyle.None;
                    bFlat3DBorderMode = true;
                }
                else
                {
                    // Any other style is applied directly and the flat flag is cleared.
                    this.BorderStyle = value;
                    bFlat3DBorderMode = false;
                }
            }
        }
        #endregion

        #region IFxTestSupport Members

        public void SetAutotestInfo(string info)
        {
            testInfoHolder.TestInfoText = info;
        }

        public void SetAutotestId(string id)
        {
            testInfoHolder.AutotestId = id;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The test holder gets the window handle only after the base has created it.
            testInfoHolder.Handle = Handle;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Cleared before the base destroys the handle so the holder never keeps a stale
            // handle.
            testInfoHolder.Handle = IntPtr.Zero;
            base.OnHandleDestroyed(e);
        }


        #endregion
    } // class PictureBox
    #endregion
} // namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
