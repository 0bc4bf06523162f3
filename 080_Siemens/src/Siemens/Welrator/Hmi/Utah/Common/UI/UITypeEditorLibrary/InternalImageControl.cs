/*
 * Edits how an internal image is rendered: two radio buttons choose between error-scatter
 * dithering and no dithering, and a check box sets smoothing. Start stores the image handle,
 * widens the layout for long localized labels and may disable the editor. The Value setter loads
 * the image's current settings into the controls. Reading Value writes the controls back to the
 * image inside an edit-property transaction and returns the same handle, not a new object.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Resources;
using System.Diagnostics;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	public class InternalImageControl : TemplateUIEditorControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// The two radio buttons stand for DitherMode.ErrorScatter and DitherMode.None, and the
        /// check box mirrors the image's Smoothness flag.
        /// </summary>
        private Common.UI.Controls.RadioButton radioErrorScatter;
        private Common.UI.Controls.RadioButton radioSimilarColor;
        private Common.UI.Controls.CheckBox checkSmoothing;

		private System.ComponentModel.Container components = null;

        private SafeResourceManager safeResourceManager;
        /// <summary>
        /// Stays Empty until Start or the Value setter receives an HmiObjectHandle; the Value
        /// getter returns it unchanged.
        /// </summary>
        private HmiObjectHandle handleInternalImage = HmiObjectHandle.Empty;

        /// <summary>
        /// Created on first use, which happens in InitializeComponent during construction, since
        /// every label text is loaded through it.
        /// </summary>
        private SafeResourceManager SafeResourceManager
        {
            get
            {
                if ( safeResourceManager == null ) 
                {
                    safeResourceManager = new SafeResourceManager( typeof( InternalImageControl ) );
                }

                return safeResourceManager;
            }
        }
		
		public InternalImageControl()
		{
			this.advancedButtonSupport = true;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            base.Start(typeContext, context, value);
            // Runs after the constructor has loaded the localized texts, so their lengths are
            // known here.
            SetControlSize();
            if (value is HmiObjectHandle)
            {
                this.handleInternalImage = (HmiObjectHandle)value;
            }

            // A handle equal to the owning image's DefaultInternalImage disables the editor for
            // every other property; OnVisibleChanged later passes that state to the parent.
            if ((base.PropertyName != "DefaultInternalImage") && (typeContext != null))
            {
                // the defaultBackgroundImage can be changed only in parent image
                IHmiImage image = typeContext.Instance as IHmiImage;
                if ((image != null) && (this.handleInternalImage == image.DefaultInternalImage))
                {
                    base.Enabled = false;
                }
            }
        }


        public override object Value
        {
            set
            {
                if (value is HmiObjectHandle)
                {
                    handleInternalImage = (HmiObjectHandle)value;
                    // If the handle resolves to no internal image, the controls keep their
                    // previous state, but the handle and base value are still stored.
                    IHmiInternalImage editInternalImage = ((HmiObjectHandle)value).GetHmiObject(context) as IHmiInternalImage;
                    if (editInternalImage != null)
                    {
                        checkSmoothing.Checked = editInternalImage.Smoothness;
                        switch (editInternalImage.DitherMode)
                        {
                            case Siemens.Welrator.Hmi.Utah.Text.DitherMode.None: // similar colors
                                radioSimilarColor.Checked = true;
                                break;

                            case Siemens.Welrator.Hmi.Utah.Text.DitherMode.ErrorScatter:
                                radioErrorScatter.Checked = true;
                                break;

                            // Any other dither mode trips the assertion in debug builds and leaves
                            // both radio buttons as they were.
                            default:
                                Debug.Assert(false);
                                break;
                        }
                    }

                    base.Value = value;
                }
            }

            get
            {
                // Writes back only when the context is a type adapter; otherwise nothing changes
                // and the handle is simply returned.
                IUITypeAdapter uiTypeAdapter = this.typeContext as IUITypeAdapter;
                if (uiTypeAdapter != null)
                {
                    // The using block below disposes the adapter's current transaction when it
                    // ends, whether or not it was finished.
                    uiTypeAdapter.CreateEditPropertyTransaction(false, true);

                    using (((UITypeAdapter.UITypeAdapter)uiTypeAdapter).CurrentTransaction)
                    {
                        IHmiInternalImage handleObject = handleInternalImage.GetHmiObject(context) as IHmiInternalImage;

                        if(handleObject != null)
                        {
                            if (checkSmoothing.Checked)
                            {
                                handleObject.Smoothness = true;
                            }
                            else
                            {
                                handleObject.Smoothness = false;
                            }

                            if (radioErrorScatter.Checked)
                            {
                                handleObject.DitherMode = Siemens.Welrator.Hmi.Utah.Text.DitherMode.ErrorScatter;
                            }
                            else if (radioSimilarColor.Checked)
                            {
                                handleObject.DitherMode = Siemens.Welrator.Hmi.Utah.Text.DitherMode.None;
                            }

                            // Reached only when the handle resolved to an internal image; if
                            // neither radio button is checked, the existing DitherMode is kept.
                            uiTypeAdapter.FinishUtahTransaction(true);
                        }
                    }
                }

                return handleInternalImage;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Copies this control's Enabled state to its host when shown, so an editor disabled in
            // Start also disables its container.
            if (this.Visible && this.Parent != null)
            {
                this.Parent.Enabled = this.Enabled;
            }
        }

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioErrorScatter = new Common.UI.Controls.RadioButton();
            this.radioSimilarColor = new Common.UI.Controls.RadioButton();
            this.checkSmoothing = new Common.UI.Controls.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.radioErrorScatter,
            this.radioSimilarColor});
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(152, 64);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // radioErrorScatter
            // 
            this.radioErrorScatter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioErrorScatter.Location = new System.Drawing.Point(8, 32);
            this.radioErrorScatter.Name = "radioErrorScatter";
            this.radioErrorScatter.Size = new System.Drawing.Size(136, 24);
            this.radioErrorScatter.TabIndex = 1;
            this.radioErrorScatter.Tag = "DitherMode";
            this.radioErrorScatter.Text = this.SafeResourceManager.GetString("ErrorScatter", "resource not foound");
            // 
            // radioSimilarColor
            // 
            this.radioSimilarColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioSimilarColor.Location = new System.Drawing.Point(8, 16);
            this.radioSimilarColor.Name = "radioSimilarColor";
            this.radioSimilarColor.Size = new System.Drawing.Size(120, 16);
            this.radioSimilarColor.TabIndex = 0;
            this.radioSimilarColor.Tag = "DitherMode";
            this.radioSimilarColor.Text = this.SafeResourceManager.GetString("SimilarColor", "resource not foound");
            // 
            // checkSmoothing
            // 
            this.checkSmoothing.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkSmoothing.Location = new System.Drawing.Point(16, 80);
            this.checkSmoothing.Name = "checkSmoothing";
            this.checkSmoothing.Size = new System.Drawing.Size(152, 16);
            this.checkSmoothing.TabIndex = 1;
            this.checkSmoothing.Tag = "Smoothness";
            this.checkSmoothing.Text = this.SafeResourceManager.GetString("smoothness", "resource not foound");
            // 
            // InternalImageControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.checkSmoothing,
            this.groupBox1});
            this.Name = "InternalImageControl";
            this.Size = new System.Drawing.Size(168, 104);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion

        private void SetControlSize()
        {
           int radioErrorScatterLength = this.radioErrorScatter.Text.Length;
           int radioSimilarColorLength =  this.radioSimilarColor.Text.Length;
           int checkSmoothingLength = this.checkSmoothing.Text.Length;

           // Once any text exceeds its threshold, sizes grow by one pixel per character: with
           // lengths 20, 15 and 10, the 15 triggers it, the control, group box and check box grow
           // by 10, and the error-scatter button grows by 20.
           if (radioErrorScatterLength > 23 || radioSimilarColorLength > 13 || checkSmoothingLength > 26 )
           {
                 this.Width += checkSmoothingLength;
                 this.groupBox1.Width += checkSmoothingLength;
                 this.checkSmoothing.Width += checkSmoothingLength;
                radioErrorScatter.Width+= radioErrorScatterLength;
           }
        }
       
    }
}
