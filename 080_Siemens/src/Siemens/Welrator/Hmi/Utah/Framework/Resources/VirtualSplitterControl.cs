/*
 * A small splitter handle filled with the active caption colour. Its cursor and size follow its
 * Dock side. SetSize must be called after Dock is set, because nothing in the control resizes it
 * on its own.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    [DesignerCategory("None")]
    public class VirtualSplitterControl : UserControl
    {
        #region members
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Thickness of the handle across its dock edge, and also both sides when the control is
        /// not docked to an edge.
        /// </summary>
        private const int constDefaultImageHight = 5;
        #endregion

        #region Constructor
        public VirtualSplitterControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the correct size of the splitter control dependent on the dock position.
        /// </summary>
        public void SetSize()
        {
            // Docking to the left or right gives 5x30, and docking to the top or bottom gives
            // 30x5. Fill or None keeps 5x5.
            int width = constDefaultImageHight;
            int height = constDefaultImageHight;

            switch (Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    height = 30;
                    break;
                case DockStyle.Top:
                case DockStyle.Bottom:
                    width = 30;
                    break;
            }
            this.Size = new Size(width, height);
        }
        #endregion

		#region Overridden Windows Methods

        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                // A GDI+ failure while clearing is logged and not rethrown. Because base.OnPaint
                // is not called, Paint event subscribers are never raised.
                pe.Graphics.Clear(Colors.WindowCaptionActive);
            }
            catch (ExternalException extEx)
            {
                ErrorService.AddMessageToLogFile(this, extEx);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter (e);
            // The cursor is chosen each time the mouse enters, so a Dock change takes effect on
            // the next entry.
            switch (Dock)
            {
                case DockStyle.Bottom: this.Cursor = Cursors.HSplit;
                    break;
                case DockStyle.Top: this.Cursor = Cursors.HSplit;
                    break;
                case DockStyle.Left: this.Cursor = Cursors.VSplit;
                    break;
                case DockStyle.Right: this.Cursor = Cursors.VSplit;
                    break;
                default: this.Cursor = Cursors.Default;
                    break;
            }
        }

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
    }
}
