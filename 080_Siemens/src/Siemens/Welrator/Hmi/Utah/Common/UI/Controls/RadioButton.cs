/*
 * Extends the Windows Forms radio button with the theme's default font, autotest identification
 * and help registration. The constructor applies the theme font and logs any failure instead of
 * throwing it. A TestInfoHolder stores the autotest info and id and follows the window handle.
 * Help info lives in at most one HelpInfoHolder at a time: registering again unregisters the old
 * one first, and disposing unregisters it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    #region RadioButton class
    /// <summary>
    /// Represents a RadioButton control.
    /// </summary>

    [System.ComponentModel.DesignerCategory("None")]
    public class RadioButton : System.Windows.Forms.RadioButton, IAutotestSupport
    {
        /// <summary>
        /// Holds the paint and other rendering methods of the control.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Theme.IRadioButtonRenderer Renderer = null;
        /// <summary>
        /// Null until RegisterHelpInfo is called and null again after UnRegisterHelpInfo; Dispose
        /// checks it to decide whether unregistering is needed.
        /// </summary>
        private HelpInfoHolder helpInfoHolder = null;
        private TestInfoHolder testInfoHolder = new TestInfoHolder();

        /// <summary>Constructor.</summary>
        public RadioButton()
            : base()
        {
            // An exception while reading the theme or setting the font is logged, so construction
            // still completes and the control keeps whatever font it had.
            try
            {
                Siemens.Welrator.Hmi.Utah.Common.UI.Theme.IThemeManager themeManager = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.ThemeManager.IThemeManager;
                this.Font = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.FontMetrics.DefaultFont;
                this.UseCompatibleTextRendering = false;
            }
            catch (System.Exception e)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, e);
            }
        } // Constructor

        #region Properties.

        /// <summary>
        /// Free-form value carried along with the button; no code in this class reads or writes it.
        /// </summary>
        public object Value { get; set; }

        #endregion


        #region Overrides

        /// <summary>Paints the background.</summary>
        /// <param name="pevent">The PaintEventArgs for the event.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Without a renderer, painting falls back to the standard radio button drawing.
            if (null != Renderer)
            {
                Renderer.OnPaintBackground(pevent);
            }
            else
            {
                base.OnPaintBackground(pevent);
            }
        } // OnPaintBackground

        /// <summary>Paints the control.</summary>
        /// <param name="pevent">The PaintEventArgs for the event.</param>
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

        #endregion

        #region Dispose
        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                if (this.helpInfoHolder != null)
                    this.UnRegisterHelpInfo();
            }

            base.Dispose(fDisposing);
        } // Dispose
        #endregion

        #region IAutotestSupport Members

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
            // The holder gets the handle only once the window exists and is reset to IntPtr.Zero
            // before the window is destroyed.
            testInfoHolder.Handle = Handle;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            testInfoHolder.Handle = IntPtr.Zero;
            base.OnHandleDestroyed(e);
        }


        #endregion

        #region HelpInterface
        /// <summary>
        /// The existing registration is dropped before the new holder is built, so a failed new
        /// registration leaves no help info registered; the result is the new holder's Registered
        /// flag.
        /// </summary>
        public bool RegisterHelpInfo(string key, string text, string file)
        {
            if (this.helpInfoHolder != null)
                UnRegisterHelpInfo();
            this.helpInfoHolder = new HelpInfoHolder(this, key, text, file);

            return this.helpInfoHolder.Registered;
        }

        /// <summary>
        /// Clearing the field after unregistering makes a second call do nothing.
        /// </summary>
        public void UnRegisterHelpInfo()
        {
            if (this.helpInfoHolder != null)
            {
                this.helpInfoHolder.UnRegisterHelpSystem();
                this.helpInfoHolder = null;
            }
        }
        #endregion

    }//class
    #endregion
}
