/*
 * Lets the user pick one image from the image objects loaded through the ".Text.HmiImage" manager,
 * shows a preview of it, and writes its handle into the edited property of the screen item. Start
 * reloads the list, reads the handle stored in the screen item's property table and selects the
 * matching entry. Picking an entry only changes the preview and actImg. Double-click or Set Icon
 * commits through RaiseEvent, and Clear Icon first clears the selection so that null is committed.
 * The ArrayList list and listBox1.Items are filled in the same order, so a list box index
 * addresses the matching image object.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// In-place editor control for selecting an image.
	/// </summary>
	public class ImageControlInplace : Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.TemplateUIEditorControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox listBox1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Last committed value, first set from the value passed to Start; RaiseEvent compares the
		/// preview image against it by reference to decide whether a change event is due.
		/// </summary>
		private object oldValue = null;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button SetIcon;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button ClearIcon;
		/// <summary>
		/// Rebuilt by EnumerateValues only when a manager is found; otherwise it keeps its previous
		/// contents.
		/// </summary>
		private ArrayList list = new ArrayList();
		/// <summary>
		/// Image object that the next commit writes; null means the property is cleared.
		/// </summary>
		private IHmiImage actImg;

		public ImageControlInplace()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// If context is still null at this point, EnumerateValues returns at once and the list
			// is only filled during Start.
			EnumerateValues();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Handlers are detached only on explicit disposal, not when called from a finalizer.
			if( disposing )
			{
                if (listBox1 != null)
                {
                    listBox1.DoubleClick -= new System.EventHandler(this.listBox1_DoubleClick);
                    listBox1.SelectedIndexChanged -= new System.EventHandler(this.listBox1_SelectedIndexChanged);
                }
                if (SetIcon != null)
                {
                    SetIcon.Click -= new System.EventHandler(this.SetIcon_Click);
                }
                if (ClearIcon != null)
                {
                    ClearIcon.Click -= new System.EventHandler(this.ClearIcon_Click);
                }

                if (components != null) 
				{
					components.Dispose();
				}
			}

            base.Dispose(disposing);
		}

		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			// The base receives null instead of value; the incoming value survives only in
			// oldValue.
			base.Start(typeContext, context, null);
			
			// Must run before SelectObjectInListBox, which searches list for the stored handle.
			EnumerateValues();
			HmiObjectHandle hmiImap = GetValueFromScreenItem();
			SelectObjectInListBox(hmiImap);
			oldValue = value;
		}

		// Die Methode gibt die Stelle in der ArrayList zurück, die das übergebene Image enthält
		// Sind keine Eröffnung festgestellt worden , so soll -1 zurückgegeben werden.
		private int IndexFromImage(Image img)
		{
			// Compares Image references, so an equal copy of a listed image yields -1.
			for(int i=0 ; i < list.Count; i++)
			{
				if (((IHmiImage) list[i]).Image == img)
				{
					return i;
				}
			}
			return -1;
		}

		// Die Methode sucht sich in der ArrayList das übergebene (passende) Image raus und
		// markiert das in der Liste.
		// Sollte kein passendes Image in der Liste sein, so wird nichts getan.
		private void SelectObjectInListBox(HmiObjectHandle hmiImg)
		{
			// An empty handle leaves any earlier selection and actImg untouched.
			if (hmiImg.Equals( HmiObjectHandle.Empty
				) )
			{
				return;
			}

			// The loop does not stop at a match, so with duplicate handles the last matching entry
			// ends up selected.
			for(int i = 0; i < list.Count; i++)
			{
				IHmiObject objFromList = (IHmiObject)list[i];
				if (objFromList.Handle == hmiImg)
				{
					listBox1.SelectedIndex = i;
					actImg = (IHmiImage)objFromList;
				}
			}
		}

		// Die Methode setzt den Wert der markierten Eigenschaft auf das über den Event ausgewählte Bild
		private void SetValueToScreenItem()
		{
			// Each cast in this chain must succeed; if the instance is not a component, its site
			// is not an IUtahSite, or the object is not an IPropertyTable, nothing is written.
			IComponent component = typeContext.Instance as IComponent;
			if (component != null)
			{
				IUtahSite utahSite = component.Site as IUtahSite;
				if (utahSite != null)
				{                    
                    IPropertyTable prop = utahSite.HmiObject as IPropertyTable;
                    if (prop != null)
                    {
						// A cleared choice stores null in the property, not HmiObjectHandle.Empty.
						if (actImg == null)
						{
							prop[propertyDescriptor.Name] = null;
						}
						else
						{
                            prop[propertyDescriptor.Name] = ((IHmiObject)actImg).Handle;
						}
                    }
				}
			}
		}

		// Die Methode liest aus der zu bearbeitenden Eigenschaft die Referenz auf das Bild aus und
		// liefert sie zurück. Sollte kein Bild referenziert sein, oder kein entsprechendes Bild
		// vorhanden sein so wird HmiObjectHandle.Empty zurückgegeben.
		private HmiObjectHandle GetValueFromScreenItem()
		{
			HmiObjectHandle handle = HmiObjectHandle.Empty;
			IComponent component = typeContext.Instance as IComponent;
			if (component != null)
			{
				IUtahSite utahSite = component.Site as IUtahSite;
				if (utahSite != null)
				{                    
                    IPropertyTable prop = utahSite.HmiObject as IPropertyTable;
                    if (prop != null)
                    {
						object pro = prop[propertyDescriptor.Name];
                        // A stored value of any other type is treated like no reference and yields
                        // Empty.
                        if ((pro != null) && (pro is HmiObjectHandle))
                        {
                            handle = (HmiObjectHandle)pro;
                        }                        
					}
				}
			}
			return handle;
		}
		
		// Die Methode fragt bei der Instanz aller IHmiImage ab und
		// trägt sie in die Listbox ein.
		void EnumerateValues()
		{
			// Without a context no IManagerHost can be requested, so the list and list box stay as
			// they were.
			if (context == null ) 
			{
				return;
			}

			IManagerHost imh = Context.GetService( typeof(IManagerHost) ) as IManagerHost;

            HmiObjectManager manager = imh != null ? imh[".Text.HmiImage"] as HmiObjectManager : null;
            if (manager != null)
            {
                MemberSelector selector = Selector.Create();
                IList listDAHelper = DAHelper.LoadObjects(manager, selector);
                // An ArrayList result is used as is; any other IList is copied, and a null result
                // gives an empty list.
                list = listDAHelper as ArrayList;
                if (list == null)
                {
                    list = listDAHelper != null ? new ArrayList(listDAHelper) : new ArrayList();
                }

                // Names are added in list order so that listBox1 index i shows the name of
                // list[i].
                this.listBox1.Items.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    this.listBox1.Items.Add(((IHmiObject)list[i]).Name);
                }
            }

		}

		#region Vom Designer generierter Code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureBox1     = new System.Windows.Forms.PictureBox();
            this.listBox1        = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox();
            this.groupBox1       = new System.Windows.Forms.GroupBox();
            this.groupBox2       = new System.Windows.Forms.GroupBox();
            this.SetIcon         = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.ClearIcon       = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            //
            // pictureBox1
            //
            this.pictureBox1.Location = new System.Drawing.Point(16, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(128, 120);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            //
            // listBox1
            //
            this.listBox1.Location = new System.Drawing.Point(8, 24);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(144, 121);
            this.listBox1.TabIndex = 8;
            this.listBox1.DoubleClick += new System.EventHandler(this.listBox1_DoubleClick);
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            //
            // groupBox1
            //
            this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {this.pictureBox1});
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(152, 152);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview";
            //
            // groupBox2
            //
            this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {this.listBox1});
            this.groupBox2.Location = new System.Drawing.Point(168, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(160, 152);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Images";
            //
            // SetIcon
            //
            this.SetIcon.Location = new System.Drawing.Point(336, 32);
            this.SetIcon.Name = "SetIcon";
            this.SetIcon.Size = new System.Drawing.Size(80, 32);
            this.SetIcon.TabIndex = 11;
            this.SetIcon.Text = "Set Icon";
            this.SetIcon.Click += new System.EventHandler(this.SetIcon_Click);
            //
            // ClearIcon
            //
            this.ClearIcon.Location = new System.Drawing.Point(336, 80);
            this.ClearIcon.Name = "ClearIcon";
            this.ClearIcon.Size = new System.Drawing.Size(80, 32);
            this.ClearIcon.TabIndex = 11;
            this.ClearIcon.Text = "Clear Icon";
            this.ClearIcon.Click += new System.EventHandler(this.ClearIcon_Click);
            //
            // ImageControlInplace
            //
            this.Controls.AddRange(new System.Windows.Forms.Control[] {this.SetIcon,
                                                                       this.groupBox2,
                                                                       this.groupBox1,
                                                                       this.ClearIcon});
            this.Name = "ImageControlInplace";
            this.Size = new System.Drawing.Size(432, 168);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion

        #region Properties

        /// <summary>
        /// Getter resolves the object from the current list box index, so it returns null when
        /// nothing is selected.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (listBox1.SelectedIndex >= 0)
                {
                    selectedObject = list[listBox1.SelectedIndex] as IHmiImage;
                }
                else
                {
                    selectedObject = null;
                }

                return selectedObject;
            }
            set
            {
                selectedObject = value;
                if (value != null)
                {
                    // Value is an Image or an image list entry; the list box selection follows only
                    // when that exact image instance is in the list.
                    IHmiImage hmiImage = value as IHmiImage;
                    // Any value that is neither an IHmiImage nor an Image makes this cast throw
                    // InvalidCastException.
                    Image img = hmiImage != null ? hmiImage.Image : (Image)value;
                    pictureBox1.Image = img;
                    int index = IndexFromImage(img);
                    if (index >= 0)
                    {
                        listBox1.SelectedIndex = index;
                    }
                }
                else
                {
                    pictureBox1.Image = null;
                    listBox1.SelectedItem = null;                    
                }
            }
        }

        /// <summary>
        /// Value is the preview image, not the handle that is written to the property.
        /// </summary>
        public override object Value
        {
            get
            {
                return pictureBox1.Image;
            }
            set
            {
                pictureBox1.Image = (Image)value;
            }
        }
        #endregion

        #region Internal methods

        private void RaiseEvent()
        {
            SetValueToScreenItem();
            // The property is written before the comparison, whether or not an event follows. For
            // example, after Clear Icon the preview is null and oldValue holds an image, so the
            // event fires; a second Clear Icon finds both null and raises nothing.
            if (Value == null && oldValue != null)
            {
                this.RaiseValueChangedEvent(this, new System.EventArgs());
            }
            else
            {
                if (oldValue != Value)
                {
                    this.RaiseValueChangedEvent(this, new System.EventArgs());
                }
            }
            // Remembers the committed image so that a repeated commit of the same image raises no
            // event.
            oldValue = Value;
        }
        #endregion

        # region EventHandler

        private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox lb = sender as Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;
            // Without an IManagerHost, selection changes are ignored, and neither the preview nor
            // actImg follows the list box.
            if ( Context.GetService( typeof( IManagerHost ) ) as IManagerHost == null)
            {
                return;
            }
            else
            {
                IHmiImage item = null;
                if (lb.SelectedIndex >= 0)
                {
                    // An entry that is not an IHmiImage leaves item null, so the preview and
                    // actImg keep their earlier values.
                    item = list[lb.SelectedIndex] as IHmiImage;
                }
                else
                {
                    // Index -1 means the selection was cleared, so the preview and actImg are
                    // reset and the next commit stores null.
                    pictureBox1.Image = null;
                    Value = null;
                    actImg = null;
                }

                if (item != null)
                {
                    pictureBox1.Image = item.Image;
                    actImg = item;
                }
            }
        }
        override public PropertyDescriptor PropertyDescriptor
        {        
            get { return propertyDescriptor; }
            set
            {
                // Setting a non-null descriptor also tags the child controls with autotest names
                // built from the property name; for a property named Icon these are
                // "LISTBOX_Icon", "BUTTON_Icon_SetIcon" and "BUTTON_Icon_ClearIcon".
                propertyDescriptor = value;
                if (value != null)
                {
                    SetAutotestInformation();
                }
			}
		}

		protected void SetAutotestInformation()
		{
			if ( propertyDescriptor != null )
			{
                if (this.listBox1 != null)
                {
                    this.listBox1.SetAutotestInfo("LISTBOX_" + propertyDescriptor.Name);
                }
                if (this.SetIcon != null)
                {
                    this.SetIcon.SetAutotestInfo("BUTTON_" + propertyDescriptor.Name + "_SetIcon");
                }
                if (this.ClearIcon != null)
                {
                    this.ClearIcon.SetAutotestInfo("BUTTON_" + propertyDescriptor.Name + "_ClearIcon");
                }
			}
		}
        private void listBox1_DoubleClick(object sender, System.EventArgs e)
        {
            RaiseEvent();
        }

        private void ClearIcon_Click(object sender, System.EventArgs e)
        {
            // Clearing a selection raises SelectedIndexChanged, which resets actImg and the
            // preview when an IManagerHost is available, so RaiseEvent then writes null.
            listBox1.ClearSelected();
            RaiseEvent();
        }

        private void SetIcon_Click(object sender, System.EventArgs e)
        {
            // Commits whatever image the last list selection placed in actImg.
            RaiseEvent();
        }
        #endregion

    } // End of ImageControlInplace
}
