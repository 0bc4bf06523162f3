using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
	/// <summary>
	/// Steps through a set of page controls that share one position and size, showing exactly one
	/// at a time; the Next and Previous buttons move between them.
	/// </summary>
	public class WizardDialog : DialogBase, IWizardDialog
	{
	    #region member

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// controls for step-by-step wizarding
        /// </summary>
        private Control[] dlgControls;

        #endregion

        #region construction, destruction and initialisation

        /// <summary>
        /// Creates a new WizardDialog.
        /// </summary>
        public WizardDialog()
		{
            // Required designer method.
            InitializeComponent();
		}

 
        #endregion construction and destruction

        #region public members

        /// <summary>
        /// implement of IWizardDialog
        /// </summary>
        /// <param name="dlgControls"></param>
        void IWizardDialog.Add(Control[] dlgControls)
        {
            // prevent wrong invocation
            if (this.Visible == false)
            {
                // Pages are taken only while the dialog is hidden, because they are placed and
                // sized in LayoutDialog; a call on a visible dialog is ignored.
                this.dlgControls = dlgControls;
            }
        }

        #endregion

        #region overridden methods

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">True to dispose managed and unmanaged resources, otherwise false to dispose unmanaged resources only.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ( components != null )
                {
                    components.Dispose();
                }

				this.Controls.Clear();
                // dlgControl is the page currently shown; clearing it together with the array
                // drops the last references to the pages after Controls.Clear().
                dlgControl = null;
                dlgControls = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// arrange controls in dialog
        /// </summary>
		protected override void LayoutDialog()
		{
            SuspendLayout();

            // initialize dock padding and compute default client size
            DockPadding.All = 5;
            // The client size starts as padding only; each side is 5, so the start is 10 by 10 and
            // the largest page size is added later.
            ClientSize = new Size(DockPadding.Left + DockPadding.Right, DockPadding.Top + DockPadding.Bottom);
	
            // resize dialog's control
			if (dlgControls != null && 0 < dlgControls.Length)
			{
				// Every page gets the size of the largest width and the largest height across all
				// pages, taken separately; pages of 200x100 and 150x180 both become 200x180.
				Size maxSize = dlgControls[0].Size;
                for (int i=1; i < dlgControls.Length; i++)
				{
					if (maxSize.Width < dlgControls[i].Width)
					{
						maxSize.Width = dlgControls[i].Width;
					}
					if (maxSize.Height < dlgControls[i].Height)
					{
						maxSize.Height = dlgControls[i].Height;
					}
				}

				for (int i=0; i < dlgControls.Length; i++)
				{
					// check if control supports IDecorator interface
					IDecorator ic = dlgControls[i] as IDecorator;
					// set decoration for wizard page panels
					if (ic != null)
					{
						// Decorated pages are set to an outside item-separator border before they
						// are added, so a decorator host that reads these values sees the wizard
						// style.
						ic.DecorationType	= DecoratorType.Outside;
						ic.DecorationStyle	= DecoratorStyle.ItemSeparator;
					}

					// resize control
					if (i == 0)
					{
                        // set location
                        dlgControls[i].Location = new Point(DockPadding.Left, DockPadding.Top);
						// Anchoring on all four sides lets the page grow and shrink with the
						// dialog; later pages copy this anchor and size from the first.
						dlgControls[i].Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
						dlgControls[i].Size = maxSize;
						// Only the first page starts visible and becomes the current page; all
						// others start hidden at the same location.
						dlgControls[i].Visible = true;
						dlgControl = dlgControls[i];
					}
					else
					{
                        // set location
                        dlgControls[i].Location = dlgControls[0].Location;
						dlgControls[i].Anchor = dlgControls[0].Anchor;
						dlgControls[i].Size = dlgControls[0].Size;
						dlgControls[i].Visible = false;
					}
					// add control to container dialog
					Controls.Add(dlgControls[i]);
				}
				// compute client size
				ClientSize += maxSize;
			}

            // Layout resumes without an immediate pass; base.LayoutDialog is then given the final
            // client size.
            ResumeLayout(false);
            // compute client size - hand over to base
            base.LayoutDialog();
            
            // enable / disable dedicated buttons
			if (dlgControls != null && 0 < dlgControls.Length)
			{
                // Next is enabled only when a second page exists; Previous is always off on the
                // first page.
                EnableDisableButton(DialogButtons.Next, (1 < dlgControls.Length));
                EnableDisableButton(DialogButtons.Previous, false);
			}
        }

        /// <summary>
        /// handling events
        /// especially: overwriting this method is necessary
        /// </summary>
        /// <param name="dlgBtn">which button was clicked</param>
        protected override void OnDialogButtonClicked(DialogButtons dlgBtn)
        {
            // call base method
            try
            {
                // The base handler runs first for every button; paging logic below only reacts to
                // Next and Previous.
                base.OnDialogButtonClicked(dlgBtn);

                // initialize local variables
                Control previousControl = null;
                Control nextControl = null;

                // set pointer (dlgControl) to next control depending on wanted direction
                if (dlgBtn == DialogButtons.Next ||
                    dlgBtn == DialogButtons.Previous)
                {
                    // Neighbours are found by reference against the current page, so the same
                    // control listed twice would yield the neighbours of its last position.
                    for (int i=0; i < dlgControls.Length; i++)
                    {
					    if (dlgControl == dlgControls[i])
					    {
                            if (0 < i)
                            {
                                previousControl = dlgControls[i-1];
                            }
                            if (i < (dlgControls.Length - 1))
                            {
                                nextControl = dlgControls[i+1];
                            }
                        }
                    }
                }

                // set visibility for currently shown control and increment pointer (dlgControl)
                if (dlgBtn == DialogButtons.Next ||
                    dlgBtn == DialogButtons.Previous)
                {
                    // notification
                    IWizardPageNotification wpnControl = dlgControl as IWizardPageNotification;
                    // The old page is told it is being deactivated before it is hidden and again
                    // once it is hidden.
                    if (wpnControl != null)
                    {
                        wpnControl.WizardPageActivating(false);
                    }

                    // hide control (prev/next dialog)
                    dlgControl.Visible = false;

                    // notification
                    if (wpnControl != null)
                    {
                        wpnControl.WizardPageActivated(false);
                    }

                    if (dlgBtn == DialogButtons.Next)
                    {
                        dlgControl = nextControl;
                    }
                    else
                    {
                        // Moving past either end gives null; the old page then stays hidden and no
                        // new page is shown.
                        dlgControl = previousControl;
                    }

                    // enable / disable dedicated buttons depending on visibility
                    if (dlgControl != null)
                    {
                        // Next is off on the last page and Previous off on the first, so stepping
                        // past either end cannot happen through enabled buttons.
                        EnableDisableButton(DialogButtons.Next, (dlgControl != dlgControls[dlgControls.Length-1]));
                        EnableDisableButton(DialogButtons.Previous, (dlgControl != dlgControls[0]));

                        // notification
                        wpnControl = dlgControl as IWizardPageNotification;
                        if (wpnControl != null)
                        {
                            // The new page hears the activating notice before it is shown and the
                            // activated notice after.
                            wpnControl.WizardPageActivating(true);
                        }

                        // show control (prev/next dialog)
                        dlgControl.Visible = true;

                        // notification
                        if (wpnControl != null)
                        {
                            wpnControl.WizardPageActivated(true);
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                // Any failure while paging is logged and not rethrown, so the dialog stays open in
                // whatever state it reached.
                ErrorService.AddMessageToLogFile(this, eX);
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.Size = new Size(300, 300);
            this.Text = "WizardDialog";
        }

        #endregion
    }
}
