using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Data;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Text = Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for ImageControlInplace.
	/// </summary>
	public class TextImageListControlInplace : TemplateUIEditorControl
	{
		/// <summary>
		/// Row i of this list box always shows the name of list[i]; EnumerateValues keeps both
		/// filled in the same order.
		/// </summary>
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox listBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private object oldValue = null;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button setIcon;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button clearIcon;
		private HmiObject actObj = null;
		/// <summary>
		/// Holds the text lists loaded by EnumerateValues; empty until a context is available.
		/// </summary>
		private ArrayList list = new ArrayList();
		Text.ListType listType = Siemens.Welrator.Hmi.Utah.Text.ListType.TextList;

		public TextImageListControlInplace() : 
			this(Siemens.Welrator.Hmi.Utah.Text.ListType.TextList)
		{
		}

		public TextImageListControlInplace(Text.ListType localType)
        {
            // The list type is stored before EnumerateValues runs, though the lookup below always
            // asks for text lists.
            this.listType = localType;

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Add any constructor code after InitializeComponent call
			EnumerateValues();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unsubscribe
				this.listBox1.DoubleClick -= new EventHandler(this.listBox1_DoubleClick);
				this.listBox1.SelectedIndexChanged -= new System.EventHandler(this.listBox1_SelectedIndexChanged);
				this.setIcon.Click -= new EventHandler(this.SetIcon_Click);
				this.clearIcon.Click -= new EventHandler(this.ClearIcon_Click);
			}
			base.Dispose( disposing );
		}

		#region IUTahUITypeEditor
		/// <summary>
		/// Starts the usage of an UITypeEditor and passes the actual value and context.
		/// </summary>
		/// <param name="typeContext"> Object owying the editet object.</param>
		/// <param name="context"> Utah edit context.</param>
		/// <param name="value"> Value to be edited.</param>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			// Null is passed to the base instead of the value, so the starting selection comes
			// from the screen item's property table.
			base.Start (typeContext, context, null);
			// Enumerates again because the constructor ran with no context, and the project's
			// lists may have changed since then.
			EnumerateValues();
			IHmiObject tmpObj = GetValueFromScreenItem(); 
			if (null != tmpObj)
				SelectObjectInListBox(tmpObj.Handle);
			// Kept so RaiseEvent can tell whether the user actually changed the value.
			oldValue = value;
		}

		/// <summary>
		/// Identifies the property which should be edited.
		/// </summary>
		public override PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return propertyDescriptor;
			}
			set
			{
				propertyDescriptor = value;
				if(value != null)
				{
					if(this.listBox1!=null)				
						this.listBox1.SetAutotestInfo ("LIST_"+this.propertyDescriptor.Name);
					if(this.setIcon!=null)				
						this.setIcon.SetAutotestInfo ("BUTTON_"+this.propertyDescriptor.Name+"_Set");
					if(this.clearIcon!=null)				
						this.clearIcon.SetAutotestInfo ("BUTTON_"+this.propertyDescriptor.Name+"_Clear");
				}
			}
		}

		#endregion

		#region Privates & Gueding

		/// <summary>
		/// Select the item in the listbox which appropriate to the given hmicObject.
		/// </summary>
		/// <param name="hmiHandle"> handle of hmiObject.</param>
		private void SelectObjectInListBox(HmiObjectHandle hmiHandle)
		{
			// An empty handle means nothing is attached, so the list keeps no selection.
			if(hmiHandle.Equals(HmiObjectHandle.Empty)) return;
			for(int i=0; i<list.Count; i++)
			{
				IHmiObject curr = (IHmiObject)list[i];
				// Compares handles, not references, because the loaded objects are new instances.
				// If a handle appears twice, the last match wins.
				if(null != curr && curr.Handle == hmiHandle)
				{
					listBox1.SelectedIndex = i;
					actObj = (HmiObject)list[i];
				}
			}
		}

		/// <summary>
		/// Writes the current Value to the propertyTable of the handled object 
		/// if the UITypeeditor is activated by the use of a ScreenItem
		/// </summary>
		private void SetValueToScreenItem()
		{
			IComponent comp = typeContext.Instance as IComponent;
			
			if(null != comp)
			{
				IUtahSite site = comp.Site as IUtahSite;
				if(site != null)
				{
					IPropertyTable pTable = site.HmiObject as IPropertyTable;
					if(pTable != null)
					{
						// Clearing writes null, so the element ends up with no text list attached.
						if(null == actObj)
							pTable[propertyDescriptor.Name] = null;
						else
							pTable[propertyDescriptor.Name] = actObj as HmiObject;
					}
				}
			}
		}

		/// <summary>
		/// Read the actual value from the screenItem
		/// </summary>
		private IHmiObject GetValueFromScreenItem()
		{
			IHmiObject returnValue = null;

			IComponent comp = typeContext.Instance as IComponent;
			
			if(null != comp)
			{
				IUtahSite site = comp.Site as IUtahSite;
				if(site != null)
				{
					IPropertyTable pTable = site.HmiObject as IPropertyTable;
					if(pTable != null)
					{
						string propName = this.propertyDescriptor.Name;
						// Anything in the table that is not an IHmiObject, including null, is
						// treated as no value.
						if(pTable[propName] is IHmiObject)
							returnValue = (IHmiObject) pTable[propName];
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Enumerate the manager for available values and pass them to the listbox
		/// </summary>
		private void EnumerateValues()
		{
			// A context is needed to reach the manager host, and the constructor runs without one.
			if (null == context)
			{
				return;
			}

			IManagerHost managerHost = Context.GetService(typeof(IManagerHost)) as IManagerHost;
			HmiObjectManager manager = managerHost[".Text.HmiTextList"] as HmiObjectManager;

            if (manager != null)
			{
				IList objects= DAHelper.LoadObjects(manager, MemberSelector.NoDeleted);
                // The result is reused directly if it is already an ArrayList; otherwise it is
                // copied. A null result becomes an empty list, so the loop below never fails.
                list = objects as ArrayList;
                if(list == null)
                {
                    list = objects!=null ? new ArrayList(objects):new ArrayList();
                }
								
				this.listBox1.Items.Clear();
				for (int i=0; i < list.Count; i++)
				{
					this.listBox1.Items.Add(((IHmiObject)list[i]).Name);
				}
			}
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			this.listBox1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.setIcon = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
			this.clearIcon = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.Location = new System.Drawing.Point(8, 24);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(144, 81);
			this.listBox1.TabIndex = 8;
			this.listBox1.DoubleClick += new System.EventHandler(this.listBox1_DoubleClick);
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.listBox1});
			this.groupBox2.Location = new System.Drawing.Point(8, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(160, 112);
			this.groupBox2.TabIndex = 10;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "";
			// 
			// setIcon
			// 
			this.setIcon.Location = new System.Drawing.Point(174, 32);
			this.setIcon.Name = "SetIcon";
			this.setIcon.Size = new System.Drawing.Size(80, 32);
			this.setIcon.TabIndex = 11;
			this.setIcon.Text = "Set Icon";
			this.setIcon.Click += new EventHandler(this.SetIcon_Click);
			// 
			// clearIcon
			// 
			this.clearIcon.Location = new System.Drawing.Point(174, 80);
			this.clearIcon.Name = "ClearIcon";
			this.clearIcon.Size = new System.Drawing.Size(80, 32);
			this.clearIcon.TabIndex = 11;
			this.clearIcon.Text = "Clear Icon";
			this.clearIcon.Click += new EventHandler(this.ClearIcon_Click);
			// 
			// ImageControlInplace
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.setIcon,
                                                                          this.groupBox2,
                                                                          this.clearIcon});
			this.Name = "ImageControlInplace";
			this.Size = new System.Drawing.Size(232, 168);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Raise a valueChangedEvent depending on the changed value.
		/// </summary>
		private void RaiseEvent()
		{					
			//neuen Wert an die eventuelle Screenitem reichen
			SetValueToScreenItem();
			
			// This separate branch for null makes it explicit that clearing a value raises the
			// event.
			if (null == Value && null != oldValue)
			{
				RaiseValueChangedEvent(this, new EventArgs());
			}
			else if (oldValue != Value)
			{
				RaiseValueChangedEvent(this, new EventArgs());
			}

			//der alte Wert ist der aktuelle Wert
			oldValue = Value;

		}
		#endregion

		#region EventHandling
		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListBox tmpBox = sender as ListBox;
			IHmiObject aktObj = null;
			// SelectedIndex is -1 when nothing is selected, which leaves actObj unchanged.
			if (tmpBox.SelectedIndex >= 0)
			{
				
				if(list[tmpBox.SelectedIndex] is IHmiObject)
					aktObj = (IHmiObject)list[tmpBox.SelectedIndex];
				else 
					actObj = null;
			} 

			if (aktObj != null)
				actObj = (HmiObject)aktObj;
		}

        /// <summary>
        /// A double click commits the selection just like the Set button does.
        /// </summary>
        private void listBox1_DoubleClick(object sender, System.EventArgs e)
        {
            //Wenn eine Valuechanged Event an die PropertyGridView gesendet wird, dann wird der zur??sgebene
            //Wert von der PGV wieder bernommen.
            RaiseEvent();
        }

		private void ClearIcon_Click(object sender, System.EventArgs e)
		{
			// Clearing the selection sets SelectedIndex to -1, which leaves actObj unchanged.
			this.listBox1.ClearSelected();
			RaiseEvent();
		}

		private void SetIcon_Click(object sender, System.EventArgs e)
		{
			RaiseEvent();
		}

		#endregion
    
	}
}
