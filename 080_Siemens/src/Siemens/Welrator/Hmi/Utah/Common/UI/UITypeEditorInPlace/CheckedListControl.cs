/*
 * Shows one check box entry per control of a collection, labelled with the control's Text, and
 * edits a property whose value is the set of checked entries as 1-based Int16 positions. Start
 * copies the incoming collection into propValue and checks the matching entries; startFlag keeps
 * ItemCheck from changing the value meanwhile. After that, each user check or uncheck adds or
 * removes a position and raises the value-changed event only when the set changes. Value returns
 * the positions as a short array in insertion order, and each check change also refreshes the
 * autotest string on the list box.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UI control for checking items of a list of controls.
	/// </summary>
	public class CheckedListControl : TemplateUIEditorControl
	{
		private System.ComponentModel.Container components = null;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox checkedListBox;

        /// <summary>
        /// Positions held as boxed Int16 values; Contains and Remove compare with Equals, so
        /// elements of another integer type never match.
        /// </summary>
        ArrayList propValue = new ArrayList();
        /// <summary>
        /// True only while Start runs, so ItemCheck raised by InitilizeValue neither edits
        /// propValue nor raises the change event.
        /// </summary>
        private bool startFlag;
		/// <summary>
		/// ListControl for a list of controls.
		/// </summary>
		/// <param name="controlCollection">list of controls</param>
		public CheckedListControl(System.Collections.ICollection controlCollection)
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent(controlCollection);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if ( checkedListBox != null )
                {
                    // Unhooks the ItemCheck handler attached in InitializeComponent.
                    checkedListBox.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);
                }
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// <see cref="Common.UI.UITypeEditorLibrary.TemplateUIEditorControl">TemplateUIEditorControl</see>
		/// Gets the new value and initializes internal values according.
		/// </summary>
		/// <param name="typeContext">typeDescriptorContext of the property to edit</param>
		/// <param name="context">context of the property to edit</param>
		/// <param name="value">value of the property to edit</param>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
            this.startFlag = true;
            try
            {
                // A null or non-collection value keeps propValue and the check states from the
                // previous Start.
                if (value != null && value is ICollection)
                {
                    this.propValue = new ArrayList((ICollection)value);
                    this.InitilizeValue();
                }
                base.Start(typeContext, context, value);
                this.UpdateAutoTestInfo();
            }
            finally
            {
                // Reset even if the base Start throws, so later user clicks are not ignored.
                this.startFlag = false;
            }
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		/// <param name="controlCollection">list of controls</param>
		private void InitializeComponent(ICollection controlCollection)
		{
            this.checkedListBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox();
			this.SuspendLayout();
			// 
			// checkedListBox
			// 
			this.checkedListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.checkedListBox.Name = "checkedListBox";
            this.checkedListBox.Size = new System.Drawing.Size(152, 214);
			this.checkedListBox.CheckOnClick = true;
			this.checkedListBox.TabIndex = 0;
			this.checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);
			// 
			// CheckedListControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.checkedListBox});
			this.Name = "CheckedListControl";
            this.Size = new System.Drawing.Size(152, 216);

			if ( controlCollection != null )
			{
				foreach ( System.Windows.Forms.Control item in controlCollection )
				{
					this.checkedListBox.Items.Add(item.Text, false);
				}
			}
			this.ResumeLayout(false);
		}

        private void InitilizeValue()
        {
            // Example: propValue {1, 3} with four items checks items 0 and 2 and unchecks 1 and 3;
            // positions above the item count stay in propValue without a matching item.
            for (short i = 0; i < checkedListBox.Items.Count; i++)
            {
                if(propValue.Contains(Convert.ToInt16(i+1)))
                {
                    checkedListBox.SetItemChecked(i, true);
                }
                else
                { 
                    checkedListBox.SetItemChecked(i, false);
                }
                    
            }
        }

		#endregion
		/// <summary>
		/// an Int16 array indicating all checked items
		/// </summary>
		public override object Value
		{
			get
			{
                // Builds a new short array on each read; it throws if propValue holds elements
                // that are not Int16.
                return propValue.ToArray(typeof(short));
			}
			set
			{
				base.Value = value;
			}
		}

        private void OnRaiseValueChangedEvent()
        {
            this.RaiseValueChangedEvent(this, new System.EventArgs());
        }

		private void checkedListBox_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
            if (!this.startFlag)
            {
                // propValue is replaced by a copy before it changes. Item e.Index maps to position
                // e.Index + 1, so the third item is position 3.
                this.propValue = new ArrayList(this.propValue);
                bool check = (e.NewValue == System.Windows.Forms.CheckState.Checked);
                short index = Convert.ToInt16(e.Index + 1);
                if (check)
                {
                    if (!propValue.Contains(index))
                    {
                        propValue.Add(index);
                        OnRaiseValueChangedEvent();
                    }
                }
                else
                {
                    if (propValue.Contains(index))
                    {
                        propValue.Remove(index);
                        OnRaiseValueChangedEvent();
                    }
                }
                // Refreshes the autotest string with the new check state.
                UpdateAutoTestInfo(index - 1, check);
            }
		}

		/// <summary>
		/// Uses the current selection and its check state; with no selection the index is -1 and
		/// only the property name is written.
		/// </summary>
		private void UpdateAutoTestInfo()
		{
            if (this.checkedListBox != null)
            {
                bool itemChecked = false;
                if (this.checkedListBox.SelectedIndex >= 0)
                {
                    itemChecked = (this.checkedListBox.GetItemCheckState(this.checkedListBox.SelectedIndex) == CheckState.Checked);
                }
                this.UpdateAutoTestInfo(this.checkedListBox.SelectedIndex, itemChecked);
            }
		}

		/// <summary>
		/// Writes "LIST_" + property name + "#" + the list box's selected index + "|" + checked
		/// flag, such as "LIST_Items#2|True", or only "LIST_" + name for a negative index. Nothing
		/// is written without a named property descriptor.
		/// </summary>
		private void UpdateAutoTestInfo(int index, bool itemChecked)
		{
            if ((this.PropertyDescriptor != null) && (this.PropertyDescriptor.Name != null) && (this.checkedListBox != null))
            {
                if (index >= 0)
                {
                    this.checkedListBox.SetAutotestInfo("LIST_" + this.PropertyDescriptor.Name + "#"
                                                        + this.checkedListBox.SelectedIndex.ToString() + "|" + itemChecked.ToString());
                }
                else
                {
                    this.checkedListBox.SetAutotestInfo("LIST_" + this.PropertyDescriptor.Name);
                }
            }
		}
	}
}
