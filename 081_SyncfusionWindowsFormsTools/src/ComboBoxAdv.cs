using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Syncfusion.Documentation;


namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Represents a ComboBox control for the current Syncfusion implementation.
    /// </summary>
    [ToolboxBitmap(typeof(ComboBoxAdv), "ToolboxIcons.ComboBoxAdv.bmp")]
    public class ComboBoxAdv : ComboBoxBaseDataBound
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxAdv"/> class.
        /// </summary>
        public ComboBoxAdv() : base()
        {
        }

        #region overriden

        /// <summary>
        /// Creates the new instance of <see cref="ComboListBox"/>.
        /// </summary>
        /// <returns>Return <see cref="ComboListBox"/> instance.</returns>
        protected override ListControl CreateListControl()
        {
            // ListBox casts the list control with as, so the control created here must derive from
            // ListBox or every ListBox access in this class gets null.
            return new ComboListBox();
        }

        /// <summary>
        /// Initializes the specified list control.
        /// </summary>
		/// <param name="listControl">List of controls.</param>
        protected override void InitListControl(ListControl listControl)
        {
            // TabStop is off so tabbing skips the embedded list; OnDropDownStyleChanged later
            // replaces this border.
            ListBox.BorderStyle = BorderStyle.FixedSingle;
            ListBox.TabStop = false;
        }

        /// <summary>
        /// Occurs when the manager position of data manager is changed. By overriding this method you can get the position and other properties of the control from the sender parameter.
        /// </summary>
        protected override void OnDataManagerPositionChanged()
        {
            // DataManager is null while no data source is bound.
            if (DataManager != null)
            {
                // The position is copied only while the list holds that row; position 5 with 3
                // items leaves the selection alone.
                if (ListBox.Items.Count > DataManager.Position)
                {
                    this.SelectedIndex = DataManager.Position;
                }
            }
        }

        /// <summary>
        /// Gets the item collection.
        /// </summary>
        /// <value></value>
        /// <returns>The object collection.</returns>
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public override ComboBoxBaseDataBound.ObjectCollection Items
        {
            get
            {
                return base.Items;
            }
        }

        /// <summary>
        /// Gets the list control of the combobox.
        /// </summary>
        /// <value></value>
        /// <returns>The list box.</returns>
        [Browsable(false)]
        public virtual ListBox ListBox
        {
            get
            {
                return ListControl as ListBox;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the height of the control should be adjusted so that the item in the drop-down list is displayed completely.
        /// </summary>
        /// <value></value>
        /// <returns>true if the <see cref="IntegralHeight"/> property is set to true; otherwise, false.</returns>
        public override bool IntegralHeight
        {
            get
            {
                return base.IntegralHeight;
            }
            set
            {
                // Unchanged values are skipped. The list's own IntegralHeight is kept equal to the
                // combo's, which OnPopupClosed relies on when restoring it.
                if (this.IntegralHeight != value)
                {
                    base.IntegralHeight = value;
                    this.ListBox.IntegralHeight = value;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.FontChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data</param>
        protected override void OnFontChanged(EventArgs e)
        {
            // The list takes the new font before base raises FontChanged, so handlers already see
            // the list in the new font.
            this.ListBox.Font = this.Font;
            base.OnFontChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="ComboBoxBaseDataBound.DropDownStyleChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnDropDownStyleChanged(EventArgs e)
        {
            // A Simple combo shows the list inline under the edit box with no border of its own;
            // the drop-down styles give it a 3D border.
            if (DropDownStyle == ComboBoxStyle.Simple)
            {
                this.ListBox.BorderStyle = BorderStyle.None;
            }
            else
            {
                this.ListBox.BorderStyle = BorderStyle.Fixed3D;
            }

            base.OnDropDownStyleChanged(e);
        }

        /// <summary>
        /// Finds the specified string.
        /// </summary>
        /// <param name="s">The item to be checked.</param>
        /// <returns>The integer result.</returns>
        public override int FindString(string s)
        {
            // -1 makes the list search from its first item.
            return FindString(s, -1);
        }

        /// <summary>
        /// Finds the specified string.
        /// </summary>
        /// <param name="s">The item to be checked.</param>
        /// <param name="startIndex">The start index.</param> 
        /// <returns>The integer result.</returns>
        public override int FindString(string s, int startIndex)
        {
            // A null search string counts as no match.
            if (s == null)
            {
                return -1;
            }

            return this.ListBox.FindString(s, startIndex);
        }

        /// <summary>
        /// Finds the position of exact value.
        /// </summary>
        /// <param name="s">The item to be checked.</param>
        /// <returns>The integer result.</returns>
        public override int FindStringExact(string s)
        {
            return FindStringExact(s, -1);
        }

        /// <summary>
        /// Finds the position of exact value.
        /// </summary>
        /// <param name="s">The item to be checked.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>The integer result.</returns>
        public override int FindStringExact(string s, int startIndex)
        {
            if (s == null)
            {
                return -1;
            }

            return this.ListBox.FindStringExact(s, startIndex);
        }

        /// <summary>
        /// Handles the <see cref="Control.SetBoundsCore"/> event and updates the <see cref="BoundsSpecified"/> bitwise values.
        /// </summary>
        /// <param name="x">The new Left property value of Control.</param>
        /// <param name="y">The new Top property value of Control.</param>
        /// <param name="width">New Width property value of Control.</param>
        /// <param name="height">New Height property value of Control.</param>
        /// <param name="specified">A bitwise combination of the <see cref="BoundsSpecified"/> values.</param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Only a Simple combo with IntegralHeight that is taller than its edit box is
            // adjusted; every other height passes through unchanged.
            if (DropDownStyle == ComboBoxStyle.Simple && IntegralHeight && height > EditPortionHeight)
            {
                // in order for this to work, we have to account for certain scenarios where the size of
                // the combobox's embedded lb matters, ie. when the lb is integral sized so the combo
                // can be integral sized.
                //
                // To do this we:
                // 1) find the size of the embedded lb portion:
                //           find the space outside of the lb -
                //           find the hight of the edit box +/- space between edit box and lb

                Rectangle r = this.GetEmbeddedChildBounds(height);                
                int sizeOutsideOfListControl = GetListNCHeight();
                
                // 2) find how many items will fit, displayed completely
                int numOfItems = (r.Height-sizeOutsideOfListControl) / ListBox.ItemHeight;
                
                // 3) calc the new height based on the integral list box size
                int newHeight = numOfItems * ListBox.ItemHeight + sizeOutsideOfListControl;
                
                // 4) add that ultimate difference to re-calc the correct height of the combo     
                int diff = newHeight - r.Height;
                // Example: r.Height 100, outside size 4 and ItemHeight 15 give 96/15 = 6 rows,
                // newHeight 94 and diff -6, so the control ends 6 pixels shorter. When the list
                // has room, rounding down means the height only shrinks.
                height += diff;
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Called before the drop-down ListBox is shown in order to let the implemented combobox do any size-related initialization or checking.
        /// </summary>
        protected override void OnBeforePopup()
        {
            // The popup is sized to whole rows whatever IntegralHeight is set to; OnPopupClosed
            // puts the user's setting back.
            ListBox.IntegralHeight = true;
            // The row count is capped by MaxDropDownItems, e.g. 30 items with a maximum of 8 show
            // 8 rows.
            int numOfItems = ListBox.Items.Count > MaxDropDownItems ? MaxDropDownItems : ListBox.Items.Count;
            // An empty list still gets one row of height rather than a zero-height popup.
            if (numOfItems == 0)
            {
                numOfItems = 1;
            }

            // Need to invoke handle creation - otherwise ClientSize is not set.
            IntPtr h = this.ListBox.Handle;
            // Only the height changes: 8 rows of 15 pixels give a client height of 120.
            ListBox.ClientSize = new Size(ListBox.ClientSize.Width, numOfItems * ListBox.ItemHeight);
            
            // Sizing is done before base so the base sees the final list size.
            base.OnBeforePopup();
        }
        
        /// <summary>
        /// Called when the control is closed - enables you to restore the IntegralHeight to the required configuration 
        /// </summary>
        protected override void OnPopupClosed()
        {            
            base.OnPopupClosed();
            // This is restored after base closes the popup, so the forced integral setting lasts
            // for the whole time the popup is open.
            ListBox.IntegralHeight = this.IntegralHeight;
        }
        #endregion
    }//end class

    /// <summary>
    /// COMBO list box
    /// </summary>
    [DocumentationExcludeAttribute, ToolboxItem(false)]
    public class ComboListBox : ListBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboListBox"/> class.
        /// </summary>
        public ComboListBox() : base()
        {
           // Not selectable, so the list does not take focus away from the combo that owns it.
           this.SetStyle(ControlStyles.Selectable, false); 
        }
         
        #region overriden methods

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">The Windows <see cref="Message"/> to process.</param>
		protected override void WndProc(ref Message m) 
		{
            if (m.Msg == 0x201) //WM_LBUTTONDOWN
            {
                //this prevents focus-ing a list item (if clicked), and select the whole text in the edit box
                if (this.FindForm() is PopupHost)
                {
                    // Returning without base.WndProc means the list never handles this press
                    // itself.
                    return;
                }
                // Focus goes to the parent before the list processes the click, and only when
                // nothing inside the parent has it.
                if (Parent.ContainsFocus == false)
                {
                    Parent.Focus(); //to make sure the edit place will be selected (if no other control is focused)
                }
            }
                            
			base.WndProc(ref m);
		}
        #endregion
    }//end class ComboListBox
}
