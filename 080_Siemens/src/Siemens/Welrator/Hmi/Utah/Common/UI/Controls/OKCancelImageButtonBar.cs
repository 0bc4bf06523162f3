/*
 * A small WinForms bar with two flat image buttons, OK and Cancel, whose clicks are raised again
 * as OKClicked and CancelClicked with the bar as sender. The static constructor loads both images
 * once from the type's resources and makes the colour of each one's top-left pixel transparent.
 * The instance constructor builds the buttons, then sizes them and the bar from those shared
 * images. Dispose releases the per-instance images and unhooks the click handlers, leaving the
 * shared images alive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// Summary for a OkCancelButton-ToolBar.
    /// </summary>
    public class OKCancelImageButtonBar : UserControl
    {
        /// <summary>
        /// The OK click event.
        /// </summary>
        public event EventHandler OKClicked;

        /// <summary>
        /// The cancel click event.
        /// </summary>
        public event EventHandler CancelClicked;

        /// <summary>
        /// Common size of both buttons. It starts at 10x10 and is replaced by a size based on the
        /// images only when both shared images have loaded.
        /// </summary>
        private Size szMaxButton;
        /// <summary>
        /// Shared by every bar and never disposed here; it stays null if loading failed.
        /// </summary>
        private static Bitmap OKButtonBitmap = null;
        private static Bitmap CancelButtonBitmap = null;
        private Button btnCancel;
        private Button btnOK;
        private Bitmap imgOKButton, imgCancelButton;
        private System.ComponentModel.Container components = null;

    
        /// <summary>
        /// Each image is loaded in its own try, so a failure on one still lets the other load.
        /// Errors are logged and never rethrown, so a missing resource does not make the type fail
        /// to initialise.
        /// </summary>
        static OKCancelImageButtonBar()
        {
            ResourceManager rm = null;
            try
            {
                rm = new ResourceManager(typeof(OKCancelImageButtonBar));
                if (rm != null)
                {
                    try
                    {
                        OKButtonBitmap = (Bitmap)rm.GetObject("btnOK.Image");
                    }
                    catch (Exception ex)
                    {
                        SystemDiagnosis.ErrorService.AddMessageToLogFile(System.Reflection.Assembly.GetExecutingAssembly(), ex);
                    }
                    try
                    {
                        CancelButtonBitmap = (Bitmap)rm.GetObject("btnCancel.Image");
                    }
                    catch (Exception ex)
                    {
                        SystemDiagnosis.ErrorService.AddMessageToLogFile(System.Reflection.Assembly.GetExecutingAssembly(), ex);
                    }
                    if (OKButtonBitmap != null)
                    {
                        // The colour at pixel (0,0) becomes transparent everywhere, so the image
                        // background must be drawn in that colour.
                        OKButtonBitmap.MakeTransparent(OKButtonBitmap.GetPixel(0, 0));
                    }
                    if (CancelButtonBitmap != null)
                    {
                        CancelButtonBitmap.MakeTransparent(CancelButtonBitmap.GetPixel(0, 0));
                    }
                }
            }
            catch (Exception ex)
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile(System.Reflection.Assembly.GetExecutingAssembly(), ex);
            }
            finally
            {
                if (rm != null)
                {
                    // Runs whether or not loading failed, releasing the resource sets opened by
                    // the lookups.
                    rm.ReleaseAllResources();
                }
            }
        }

        public OKCancelImageButtonBar()
        {
            // This call is required by the Windows.Forms Designer.
            PreInitializeComponent();
            // Order matters, because PostInitializeComponent assigns images and sizes to the
            // buttons that InitializeComponent creates.
            InitializeComponent();
            PostInitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The button references to the images are cleared. The static bitmaps are not disposed,
            // because they are shared by every bar; only this bar's own bitmaps are disposed.
            if (disposing)
            {
                // These are the per-instance copies from PreInitializeComponent; nulling them
                // makes a second Dispose(true) skip them.
                if (imgOKButton != null)
                {
                    imgOKButton.Dispose();
                    imgOKButton = null;
                }
                if (imgCancelButton != null)
                {
                    imgCancelButton.Dispose();
                    imgCancelButton = null;
                }
                if (btnCancel != null)
                {
                    // Removing a newly created delegate works because delegate equality compares
                    // target and method.
                    btnCancel.Click -= new EventHandler(OnCancelClicked);
                    btnCancel.Image = null;
                }
                if (btnOK != null)
                {
                    btnOK.Click -= new EventHandler(OnOKClicked);
                    btnOK.Image = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.szMaxButton = new System.Drawing.Size(10, 10);
            this.SuspendLayout();

            // btnOK
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(1, 1);
            this.btnOK.Name = "btnOK";
            this.btnOK.AccessibleName = "btnOK";
            this.btnOK.Size = szMaxButton;
            this.btnOK.TabIndex = 0;
            this.btnOK.Click += new EventHandler(OnOKClicked);

            // btnCancel
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(szMaxButton.Width + 3, 1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.AccessibleName = "btnCancel";
            this.btnCancel.Size = szMaxButton;
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Click += new EventHandler(OnCancelClicked);
            
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                                  this.btnOK,
                                                                                                  this.btnCancel});
            this.Name = "OKCancelImageButtonBar";

            // this
            this.BackColor = System.Drawing.Color.LightGray;
            this.TabStop = false;
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        /// <summary>
        /// Loads a per-instance copy of both images from the same resources. Only SystemException
        /// is caught, and a failure on the first image leaves the second unloaded.
        /// </summary>
        private void PreInitializeComponent()
        {
            System.Type type = this.GetType();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("Siemens.Welrator.Hmi.Utah.Common.UI.Controls.OKCancelImageButtonBar", type.Assembly);

            try
            {
                imgOKButton = (Bitmap)resources.GetObject("btnOK.Image");
                imgCancelButton = (Bitmap)resources.GetObject("btnCancel.Image");
            }
            catch (System.SystemException ex)
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
            finally
            {
                resources.ReleaseAllResources();
            }

            if (imgOKButton != null)
            {
                imgOKButton.MakeTransparent(imgOKButton.GetPixel(0, 0));
            }
            if (imgCancelButton != null)
            {
                imgCancelButton.MakeTransparent(imgCancelButton.GetPixel(0, 0));
            }
        }

        /// <summary>
        /// Button size is the larger image dimension plus a 1+1 border and 4 padding. With 16x16
        /// images that gives 22x22, Cancel sits at x=25, OK moves from x=1 to x=0, and the bar is
        /// 2*22+4 = 48 by 22+2 = 24. Without both images, the 10x10 default gives a 24x12 bar.
        /// </summary>
        private void PostInitializeComponent()
        {
            this.SuspendLayout();

            if ((OKButtonBitmap != null) && (CancelButtonBitmap != null))
            {
                this.btnOK.Image = OKButtonBitmap;
                this.btnCancel.Image = CancelButtonBitmap;
                szMaxButton = new Size(1 + Math.Max(this.btnOK.Image.Size.Width, this.btnCancel.Image.Size.Width) + 1 + 4, 1 + Math.Max(this.btnOK.Image.Size.Height, this.btnCancel.Image.Size.Height) + 1 + 4);
            }
            this.btnOK.Size = szMaxButton;       
            this.btnOK.Location = new Point(this.btnOK.Location.X - 1, this.btnOK.Location.Y);
            this.btnCancel.Location = new Point(szMaxButton.Width + 3, 1);
            this.btnCancel.Size = szMaxButton;

            this.Size = new System.Drawing.Size(2 * szMaxButton.Width + 2 * 2, szMaxButton.Height + 2);

            this.SetStyle(ControlStyles.Selectable, true);
            this.ResumeLayout(false);
        }

        protected virtual void OnOKClicked(object sender, EventArgs e)
        {
            // The bar replaces the inner button as sender, so handlers see the bar; nothing
            // happens when no handler is attached.
            if (OKClicked != null)
                OKClicked(this, e);
        }

        protected virtual void OnCancelClicked(object sender, EventArgs e)
        {
            if (CancelClicked != null)
                CancelClicked(this, e);
        }
        
        /// <summary>
        /// Passes autotest info and id to the inner buttons, which exist from construction, so
        /// these can be called right after new.
        /// </summary>
        public void SetAutotestInfoCancelButton( string info )
		{
			 btnCancel.SetAutotestInfo( info );
		}

		public void SetAutotestIdCancelButton( string id ) 
		{
			btnCancel.SetAutotestId( id );
		}

		public void SetAutotestInfoOkButton ( string info ) 
		{
			btnOK.SetAutotestInfo( info );
		}

		public void SetAutotestIdOkButton ( string id ) 
		{
			btnOK.SetAutotestId( id );
		}

		#region Properties

        /// <summary>
        /// Exposes the inner buttons themselves, so callers can change them directly; their Click
        /// is already wired to raise the bar's events.
        /// </summary>
        public Button OKButton
        {
            get
            {
                return btnOK;
            }
        }

        public Button CancelButton
        {
            get
            {
                return btnCancel;
            }
        }

        #endregion Properties
    }
}
