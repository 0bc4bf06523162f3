/*
 * Edits a list of toolbar buttons in a checked list box: each entry's check state becomes the
 * button's visibility, and the entry order becomes the button order. Up and down buttons move the
 * selected entry, and two more buttons insert or delete separator entries. ButtonListControl keeps
 * the list box and a ButtonInfos model in step by applying each move, insertion or removal to both
 * at the same index. Start refills the list box from the model when it sees a different parent
 * screen item or a different element count and has a context with a parent. Check changes, moves
 * that swap two checked entries and separator deletions reach the edited property through
 * SetValue, which pushes the model's SortedButtonList through the type descriptor context.
 * ButtonInfos holds ButtonInfo entries seeded with one separator (Id -1) and nine buttons (Ids 1
 * to 9), and looks up display text by entry name in the control's resource manager.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.GraphX;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UI control for the VisButtons property of the print preview screen.
	/// </summary>
	public class ButtonListControl : TemplateUIEditorControl
	{
		private System.ComponentModel.Container components;

        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox checkedListBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button buttonUp;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button buttonDown;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button buttonAddSep;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button buttonDelSep;
        
        /// <summary>
        /// Model behind the list box: entry i is kept matching list box item i, so the handlers
        /// below change both at the same index.
        /// </summary>
        private ButtonInfos buttonInfos;

        /// <summary>
        /// Element count and parent screen item handle of the value Start last rebuilt from; -1 and
        /// Empty make sure the first Start rebuilds.
        /// </summary>
        int oldValueCount = -1;
        HmiObjectHandle oldHandle = HmiObjectHandle.Empty;
        
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ButtonListControl));
        IList internalValue = null;
        /// <summary>
        /// Set while an up, down or separator button handler runs, so SelectedIndexChanged raised
        /// by that handler's own list box changes does not refresh the buttons mid-operation.
        /// </summary>
        bool buttonClick;

        /// <summary>
        /// constructor.
        /// </summary>
        public ButtonListControl()
		{
            InitializeComponent();
            buttonInfos = new ButtonInfos(this.resources);
            buttonClick = false;
        }
        
        /// <summary>
        /// property for supplying the edited property.
        /// </summary>
        public IList Value
        {
            get
            {
                return this.internalValue;
            }
            set
            {
                // A null assignment is ignored and keeps the previous list; a non-null one also
                // records its count for the change check in Start.
                if ( value != null )
                {
                    oldValueCount = value.Count;
                    internalValue = value;
                }

            }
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
            if ( value is IList )
            {

                IList valueList = (IList) value;
                Int32 count = valueList.Count;
                ToolbarButton[] newValue = new ToolbarButton[count];
                // An array is taken over as it is and must be a ToolbarButton[] or the cast
                // throws; any other IList is copied element by element.
                if ( value is Array )
                {
                    newValue = (ToolbarButton[]) value;
                }
                else
                {
                    int index = 0;
                    foreach ( object item in valueList )
                    {
                        // Null elements are skipped, so with nulls in the source the trailing
                        // slots of newValue stay unassigned while count still includes them.
                        if ( item != null )
                        {
                            newValue[index] = (ToolbarButton) item;
                            index++;
                        }
                    }

                }

                HmiObjectHandle handle = GetParentScreenItemHandle(typeContext);
                // Rebuild only when the edited screen item or the element count changed; a new
                // Start on the same item with the same count keeps the current order, selection
                // and check states.
                if ( !oldHandle.Equals(handle) || oldValueCount != count )
                {
                    oldHandle = handle;
                    oldValueCount = count;
                    if ( context != null && context.Parent != null )
                    {
                        // Handlers are detached during the refill so any ItemCheck or
                        // SelectedIndexChanged raised while items are added does not reach them
                        // and write a half-built list back.
                        SetEventHandler(false);
                        InitializeInfoList(newValue);
                        SetEventHandler(true);
                    }
                }
            }
            // Runs for every value, including values that are not lists.
            base.Start (typeContext, context, value);
        }

        /// <summary>
        /// overwrite dispose to get rid of event handler.
        /// </summary>
        /// <param name="disposing"><b>true</b> if managed and unmanaged resources are
        /// to be released, <b>false</b> if only unmanaged resources are to be
        /// released.</param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing )
            {
                // Unhooks the handlers attached in InitializeComponent before the child controls
                // are released.
                SetEventHandler(false);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates the list box and the four buttons and reads their position, size, image, tab
        /// order and text from the resource manager; only the list box is placed at the origin
        /// directly. The handlers are attached before the controls are added.
        /// </summary>
        private void InitializeComponent()
        {          
            this.checkedListBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox();
            this.buttonUp = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.buttonDown = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.buttonAddSep = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.buttonDelSep = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();

            // 
            // buttonUp
            // 
            this.buttonUp.Location = ((System.Drawing.Point)(resources.GetObject("buttonUp.Location")));
            this.buttonUp.Image = ((System.Drawing.Image)(resources.GetObject("buttonUp.Image")));
            this.buttonUp.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonUp.ImageAlign")));
            this.buttonUp.Size = ((System.Drawing.Size)(resources.GetObject("buttonUp.Size")));
            this.buttonUp.TabIndex = ((int)(resources.GetObject("buttonUp.TabIndex")));
            this.buttonUp.Text = resources.GetString("buttonUp.Text");
            this.buttonUp.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonUp.TextAlign")));
            
            // 
            // buttonDown
            // 
            this.buttonDown.Location = ((System.Drawing.Point)(resources.GetObject("buttonDown.Location")));
            this.buttonDown.Image = ((System.Drawing.Image)(resources.GetObject("buttonDown.Image")));
            this.buttonDown.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDown.ImageAlign")));
            this.buttonDown.Size = ((System.Drawing.Size)(resources.GetObject("buttonDown.Size")));
            this.buttonDown.TabIndex = ((int)(resources.GetObject("buttonDown.TabIndex")));
            this.buttonDown.Text = resources.GetString("buttonDown.Text");
            this.buttonDown.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDown.TextAlign")));
             // 
            // buttonAddSep
            // 
            this.buttonAddSep.Location = ((System.Drawing.Point)(resources.GetObject("buttonAddSep.Location")));
            this.buttonAddSep.Size = ((System.Drawing.Size)(resources.GetObject("buttonAddSep.Size")));
            this.buttonAddSep.TabIndex = ((int)(resources.GetObject("buttonAddSep.TabIndex")));
            this.buttonAddSep.Text = resources.GetString("buttonAddSep.Text");
            this.buttonAddSep.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAddSep.TextAlign")));

            // 
            // buttonDelSep
            // 
            this.buttonDelSep.Location = ((System.Drawing.Point)(resources.GetObject("buttonDelSep.Location")));
            this.buttonDelSep.Size = ((System.Drawing.Size)(resources.GetObject("buttonDelSep.Size")));
            this.buttonDelSep.TabIndex = ((int)(resources.GetObject("buttonDelSep.TabIndex")));
            this.buttonDelSep.Text = resources.GetString("buttonDelSep.Text");
            this.buttonDelSep.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonDelSep.TextAlign")));
               

            //
            // checkedListBox
            // 
            this.checkedListBox.Location = new System.Drawing.Point(0, 0);
            this.checkedListBox.CheckOnClick = true;
            this.checkedListBox.Size = ((System.Drawing.Size)(resources.GetObject("checkedListBox.Size")));
            this.checkedListBox.TabIndex = ((int)(resources.GetObject("checkedListBox.TabIndex")));
         

            // 
            // eventhandler
            // 
            SetEventHandler(true);

            this.Controls.AddRange(new Control[] {this.checkedListBox
                                                  ,this.buttonDown
                                                  ,this.buttonDelSep
                                                  ,this.buttonAddSep
                                                  ,this.buttonUp
                                                  }
                                   );
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        void CheckListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while a button handler runs; those handlers refresh the button states
            // themselves once their list changes are done.
            if ( !buttonClick )
            {
                EnableButtons();
            }
        }

        void CheckedListBox_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            bool setCheck = false;
            // e.NewValue is the state the item is about to take; any state other than Checked,
            // including Indeterminate, counts as unchecked. The model is updated before SetValue
            // pushes the whole list.
            if ( e.NewValue == CheckState.Checked )
            {
                setCheck = true;
            }
            if ( buttonInfos != null )
            {
                buttonInfos.SetCheckState(e.Index, setCheck);
            }
            SetValue();
        }

        void ButtonUp_Click(object sender, EventArgs e)
        {
            buttonClick = true;

            Int32 selectedIndex = checkedListBox.SelectedIndex;
            Int32 newPos = -1;
            bool positionHasChanged = false;
            // The first entry cannot move up; for index 0 nothing moves and only the button states
            // are refreshed.
            if ( selectedIndex > 0 )
            {
                newPos = selectedIndex-1;
                positionHasChanged = SortList(selectedIndex, newPos);
            }

            EnableUpDownButtons();
            // The property is rewritten only when SortList reports that two checked entries
            // swapped, since an adjacent swap involving an unchecked entry leaves the order of the
            // checked entries unchanged.
            if ( positionHasChanged )
            {
                SetValue();
            }
            buttonClick = false;
        }

        void ButtonDown_Click(object sender, EventArgs e)
        {
            buttonClick = true;

            Int32 selectedIndex  = checkedListBox.SelectedIndex;
            Int32 newPos = -1;
            bool positionHasChanged = false;

            // Any selected entry is passed on; SortList rejects the last one because newPos would
            // equal the item count.
            if ( selectedIndex >= 0 )
            {
                newPos = selectedIndex+1;
                positionHasChanged = SortList(selectedIndex, newPos);
            }
            EnableUpDownButtons();
            if ( positionHasChanged )
            {
                SetValue();
            }

            buttonClick = false;
        }

        void ButtonAddSep_Click(object sender, EventArgs e)
        {
            buttonClick = true;

            Int32 selectedIndex  = checkedListBox.SelectedIndex;
            // The separator goes before the selected entry in both the model and the list box, so
            // the selected entry shifts down by one. The item text comes from the model entry now
            // at that index, which is the new separator.
            if ( selectedIndex >= 0 )
            {
                buttonInfos.AddSeperator(selectedIndex);
                string name = buttonInfos.Text(selectedIndex);
                checkedListBox.Items.Insert(selectedIndex, name);
                EnableButtons();
            }
            buttonClick = false;
        }

        void ButtonDelSep_Click(object sender, EventArgs e)
        {
            buttonClick = true;

            Int32 selectedIndex  = checkedListBox.SelectedIndex;
            if ( selectedIndex >= 0 )
            {
                
                // DelSeperator removes only entries with Id -1 while its separator count is
                // positive; for any other entry the model and the list box stay unchanged.
                if ( buttonInfos.DelSeperator(selectedIndex) )
                {
                    checkedListBox.Items.RemoveAt(selectedIndex);
                    EnableButtons();
                    SetValue();
                }
            }
            buttonClick = false;
        }

        void InitializeInfoList(ToolbarButton[] newValue)
        {
            // Value is assigned first, so the model is filled from the stored list and
            // oldValueCount equals its length; the list box is then rebuilt from the model.
            Value = newValue;
			buttonInfos.FillButtonInfoList(Value);
            FillCheckListBox();
        }

		/// <summary>
		/// Finds the site of the edited component, taken from the type descriptor context's
		/// instance or, without a context, from ObjectInstance, and returns the handle of that
		/// site's HmiObject. ObjectInstance and the site are cast directly, so other types throw; a
		/// missing component or site yields HmiObjectHandle.Empty.
		/// </summary>
		HmiObjectHandle GetParentScreenItemHandle(ITypeDescriptorContext typeDescContext)
		{
			ISite site = null;
			if (typeDescContext == null)
			{
				if (this.ObjectInstance != null)
				{
					site = ((System.ComponentModel.IComponent)this.ObjectInstance).Site;
				}
			}
			else
			{
				IComponent component = typeDescContext.Instance as IComponent;
				if (component != null)
				{
					site = component.Site;
				}
			}
			if (site != null)
			{
				return ((IUtahSite)site).HmiObject.Handle;
			}
			return HmiObjectHandle.Empty;
		}

		bool SortList(Int32 selectedItem, int newPos)
		{
            // Out-of-range targets or a negative source return false with nothing moved.
            if ( newPos < 0 || newPos >= checkedListBox.Items.Count || selectedItem < 0 )
            {
                return false;
            }

            // The model is moved first because the check states re-applied below are read from the
            // already reordered model.
            bool overlayChanged = buttonInfos.SortButtonInfo(selectedItem, newPos);
            object np =  checkedListBox.Items[selectedItem];
            checkedListBox.Items.RemoveAt(selectedItem);
            checkedListBox.Items.Insert(newPos, np);

            // The list box item is re-inserted as a plain object, so both affected positions take
            // their state from the model. Example: moving 3 up to 2 puts the moved entry at 2 and
            // the passed entry at 3; these are the only two positions whose content changed.
            bool itemchecked = buttonInfos.Checked(selectedItem);
            checkedListBox.SetItemChecked(selectedItem, itemchecked);

            itemchecked = buttonInfos.Checked(newPos);
            checkedListBox.SetItemChecked(newPos, itemchecked);
            // Selection follows the moved entry, so repeated clicks keep moving it.
            checkedListBox.SelectedIndex = newPos;

            return overlayChanged;
		}
        
        private void SetValue()
        {
            // Replaces Value with a fresh list built from the model and writes it to the edited
            // instance through the context's property descriptor; this is where an edit takes
            // effect.
            Value = buttonInfos.SortedButtonList;
            typeContext.PropertyDescriptor.SetValue(typeContext.Instance, Value);
        }

        private void EnableButtons()
        {
            // Delete-separator is enabled only when the model counts at least one separator and
            // the selected entry is one.
            EnableDelSepButton(buttonInfos.CountSeperator);
            EnableUpDownButtons();
        }

        private void EnableUpDownButtons()
        {

            Int32 selectedIndex = checkedListBox.SelectedIndex;
            // No selection disables both directions.
            if ( selectedIndex < 0 )
            {
                buttonUp.Enabled = false;
                buttonDown.Enabled = false;
                return;
            }

            // Example with 10 items: index 9 disables Down, index 0 disables Up, and any index
            // from 1 to 8 enables both.
            if ( selectedIndex >= checkedListBox.Items.Count-1 )
            {
                buttonDown.Enabled = false;
            }
            else
            {
                buttonDown.Enabled = true;
            }

            if ( selectedIndex <= 0 )
            {
                buttonUp.Enabled = false;
            }
            else
            {
                buttonUp.Enabled = true;
            }
        }

        private void EnableDelSepButton(int numberOfSeperators)
        {
            // With no selection the index is -1, and IsSeperator returns false for it because Name
            // gives an empty string for an out-of-range index.
            buttonDelSep.Enabled = ( numberOfSeperators > 0) && buttonInfos.IsSeperator(checkedListBox.SelectedIndex);
        }

        private void SetSelectedIndexEventHandler(bool add)
        {
            if ( checkedListBox != null )
            {
                if ( add )
                {
                    checkedListBox.SelectedIndexChanged += new EventHandler(CheckListBox_SelectedIndexChanged);
                }
                else
                {
                    checkedListBox.SelectedIndexChanged -= new EventHandler(CheckListBox_SelectedIndexChanged);
                }
            }
        }

        /// <summary>
        /// Adds or removes the click, ItemCheck and SelectedIndexChanged handlers as one set.
        /// Removing with a new delegate instance works because delegates of the same method and
        /// target compare equal. Calls must pair, or each handler would run once per extra add.
        /// </summary>
        private void SetEventHandler(bool add)
        {
            if ( add )
            {
                this.buttonUp.Click += new EventHandler(ButtonUp_Click);
                this.buttonDown.Click += new EventHandler(ButtonDown_Click);
                this.buttonAddSep.Click += new EventHandler(ButtonAddSep_Click);
                this.buttonDelSep.Click += new EventHandler(ButtonDelSep_Click);

                checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(CheckedListBox_ItemCheck);


            }
            else
            {
                this.buttonUp.Click -= new EventHandler(ButtonUp_Click);
                this.buttonDown.Click -= new EventHandler(ButtonDown_Click);
                this.buttonAddSep.Click -= new EventHandler(ButtonAddSep_Click);
                this.buttonDelSep.Click -= new EventHandler(ButtonDelSep_Click);

                checkedListBox.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(CheckedListBox_ItemCheck);
            }
            SetSelectedIndexEventHandler(add);
        }

        /// <summary>
        /// Rebuilds every list box item from the model with its check state. Separators get a
        /// running number appended in list order; for example, separators at 0 and 4 show their
        /// text followed by 1 and by 2.
        /// </summary>
        private void FillCheckListBox()
        {
            if ( buttonInfos != null )
            {
                checkedListBox.Items.Clear();
                int seperatorIndex = 0;
                for ( int i = 0 ; i < buttonInfos.Count ; i++ )
                {
                    string name = buttonInfos.Text(i);
                    if ( buttonInfos.IsSeperator(i) )
                    {
                        seperatorIndex++;
                        name += seperatorIndex.ToString();
                    }
                    checkedListBox.Items.Add(name, buttonInfos.Checked(i));
                }
            }
        }
    }

    public partial class ButtonInfos
    {
        /// <summary>
        /// Seeds the model with the ten default entries and starts the separator count at zero;
        /// with null resources, Text falls back to the stored entry text.
        /// </summary>
        public ButtonInfos(System.Resources.ResourceManager resources)
        {
            this.resources = resources;
            this.buttons = this.InitializeButtonList();
            buttonList1 = this.buttons;
            buttonList2 = this.buttons;
            this.cntSeperator = 0;
        }

        public int Count
        {
            get{ return buttons.Count; }
        }

        public int CountSeperator
        {
            get{return cntSeperator;}
        }

        public bool IsSeperator(int index)
        {
            // An entry counts as a separator when its name contains seperatorName; an out-of-range
            // index gives an empty name and so false. DelSeperator tests Id -1 instead.
            bool retValue = (Name(index).IndexOf(seperatorName) != -1) ? true : false;
            return retValue;
        }

        public bool DelSeperator(int index)
        {
            bool retValue = false;
            // Removes only entries with Id -1, and only while the counter is positive, so the
            // count never goes below zero.
            if ( ((ButtonInfo) buttons[index]).Id == -1 && cntSeperator > 0 )
            {
                buttons.RemoveAt(index);
                cntSeperator--;
                retValue = true;
            }
            return retValue;
        }

        public void AddSeperator(int index)
        {
            // The counter is incremented before naming, so with no separators counted the new one
            // is named seperatorName followed by 1.
            cntSeperator++;
            ButtonInfo bInfo = new ButtonInfo();
            String bName = seperatorName + cntSeperator.ToString();
            bInfo.Name = bName;
            bInfo.Id = -1;
            bInfo.Text = bName;

            // Negative indices insert at the front; an index above Count makes ArrayList.Insert
            // throw.
            if ( index <= 0 )
            {
                index = 0;
            }
            buttons.Insert(index, bInfo);
        }


        public void SetCheckState(int index, bool isChecked)
        {
            if ( buttons != null )
            {
                // Out-of-range indices are ignored.
                if ( index < buttons.Count && index >= 0 )
                {
                    ((ButtonInfo) buttons[index]).Checked = isChecked;
                }
            }
        }

	    public IList SortedButtonList
	    {
		    // Builds the property value in the model's current order: for each entry, tmpButton
		    // gets IsVisible from Checked and Id from the entry (-1 for separators) and is added
		    // to the new list.
		    get
		    {
                IList newButtonList = new ArrayList();
                ToolbarButton tmpButton = new ToolbarButton();
			    for ( int i = 0 ; i < this.buttons.Count ; i++ )
			    {
                    tmpButton.IsVisible = ((ButtonInfo) buttons[i]).Checked;
                    tmpButton.Id = ((ButtonInfo) buttons[i]).Id;
                    newButtonList.Add(tmpButton);
                }
                return newButtonList;
            }
        }
	

	    public String Name(int index)
        {
            // Returns an empty string for an out-of-range index or a missing list.
            string retValue = String.Empty;
            if ( buttons != null )
            {
                if ( index < buttons.Count && index >= 0 )
                {
                    retValue = ((ButtonInfo) buttons[index]).Name;
                }
            }
            return retValue;
        }

        public bool Checked(int index)
        {
            // Returns false for an out-of-range index or a missing list.
            bool retValue = false;
            if ( buttons != null )
            {
                if ( index < buttons.Count && index >= 0 )
                {
                    retValue = ((ButtonInfo) buttons[index]).Checked;
                }
            }
            return retValue;
        }

	    /// <summary>
	    /// For code -1, returns the resource text for seperatorName + "_Text", or seperatorName if
	    /// the lookup throws. For any other code, returns Text of the first entry with that Id, or
	    /// an empty string if none matches.
	    /// </summary>
	    public string LocalizedText(int code)
	    {
			string retValue = String.Empty;
			if ( code == -1 )
			{
				try
				{
                    retValue = resources.GetString(seperatorName + "_Text");
				}
				catch ( Exception )
				{
                    retValue = seperatorName;
				}
			}
			else
			{
			    for ( int i = 0 ; i < buttons.Count ; i++ )
			    {
				    if ( ((ButtonInfo) buttons[i]).Id == code )
				    {
					    retValue = this.Text(i);
					    break;
				    }
			    }
			}
			return retValue;
	    }
        
        public String Text(int index)
        {
            string retValue = String.Empty;
            if ( resources != null )
            {
                // A resource string keyed by the entry's Name plus "_Text" wins over the stored
                // Text; the stored Text is used when the lookup returns null.
                string checkValue = resources.GetString(((ButtonInfo) buttons[index]).Name + "_Text");

                if ( checkValue != null )
                {
                    retValue = checkValue;
                }
                else
                {
                    if ( index < buttons.Count && index >= 0 )
                    {
                        retValue = ((ButtonInfo) buttons[index]).Text;
                    }
                }
            }
            else
            {
                if ( buttons != null )
                {
                    if ( index < buttons.Count && index >= 0 )
                    {
                        retValue = ((ButtonInfo) buttons[index]).Text;
                    }
                }

            }
            return retValue;
        }


        /// <summary>
        /// Moves the entry at oldPos to newPos; in an adjacent move the entry that was at newPos
        /// ends at oldPos. Returns true only if both entries are checked, so moving a checked entry
        /// past an unchecked one returns false.
        /// </summary>
        public bool SortButtonInfo(int oldPos, int newPos)
        {
            ButtonInfo tmpInfo = buttons[oldPos] as ButtonInfo;
            ButtonInfo tmpInfoNewPos = buttons[newPos] as ButtonInfo;
            buttons.RemoveAt(oldPos);
            buttons.Insert(newPos, tmpInfo);
            return ( tmpInfo.Checked && tmpInfoNewPos.Checked );
        }



        /// <summary>
        /// One model entry: Name is the stem of its resource key, Text the fallback display text,
        /// Id the button id written to the property (-1 marks a separator), and Checked becomes
        /// IsVisible.
        /// </summary>
        private class ButtonInfo
        {
            public ButtonInfo()
            {
                this.id = 0;
                this.check = false;
                this.text = String.Empty;
                this.name = String.Empty;
            }
            public string Name
            {
                get{return this.name;}
                set{this.name = value;}
            }
            public string Text
            {
                get{return this.text;}
                set{this.text = value;}
            }
            public short Id
            {
                get{return this.id;}
                set{this.id = value;}
            }
            public bool Checked
            {
                get{return this.check;}
                set{this.check = value;}
            }
            private string name;
            private string text;
            private short id;
            private bool check;
        }


        /// <summary>
        /// Builds ten entries: a separator with Id -1 at index 0, then nine buttons whose Id equals
        /// their position. Keeps them in buttonList and returns a shallow clone, so buttons is a
        /// separate list sharing the same ButtonInfo objects.
        /// </summary>
        private ArrayList InitializeButtonList()
        {
            buttonList = new ArrayList();
            for ( short i = 0 ; i < 10 ; i++ )
            {
                ButtonInfo tmpButtonInfo = new ButtonInfo();
                switch ( i )
                {
                    case 0:
                        tmpButtonInfo.Name = "Seperator";
                        tmpButtonInfo.Text = "Seperator";
                        tmpButtonInfo.Id = -1;
                        break;
                    case 1:
                        tmpButtonInfo.Name = "StartStop";
                        tmpButtonInfo.Text = "Start/Stop";
                        tmpButtonInfo.Id = 1;
                        break;
                    case 2:
                        tmpButtonInfo.Name = "ScrollStart";
                        tmpButtonInfo.Text = "Go to Start";
                        tmpButtonInfo.Id = 2;
                        break;
                    case 3:
                        tmpButtonInfo.Name = "ScrollBack";
                        tmpButtonInfo.Text = "Scroll backward";
                        tmpButtonInfo.Id = 3;
                        break;
                    case 4:
                        tmpButtonInfo.Name = "ScrollFore";
                        tmpButtonInfo.Text = "Scroll foreward";
                        tmpButtonInfo.Id = 4;
                        break;
                    case 5:
                        tmpButtonInfo.Name = "ZoomIn";
                        tmpButtonInfo.Text = "Zoom in";
                        tmpButtonInfo.Id = 5;
                        break;
                    case 6:
                        tmpButtonInfo.Name = "ZoomOut";
                        tmpButtonInfo.Text = "Zoom out";
                        tmpButtonInfo.Id = 6;
                        break;
                    case 7:
                        tmpButtonInfo.Name = "ReadOnOff";
                        tmpButtonInfo.Text = "Read mark on/off";
                        tmpButtonInfo.Id = 7;
                        break;
                    case 8:
                        tmpButtonInfo.Name = "ReadBack";
                        tmpButtonInfo.Text = "Read mark backward";
                        tmpButtonInfo.Id = 8;
                        break;
                    case 9:
                        tmpButtonInfo.Name = "ReadFore";
                        tmpButtonInfo.Text = "Read mark foreward";
                        tmpButtonInfo.Id = 9;
                        break;
                    default:
                        break;
                }
                buttonList.Add(tmpButtonInfo);
            }
            return buttonList.Clone() as ArrayList;
        }

        /// <summary>
        /// Name stem of all separator entries, used by IsSeperator, AddSeperator and LocalizedText.
        /// </summary>
        private string seperatorName = "Seperator";
        private ArrayList buttonList;
        private static ArrayList buttonList1;
        private ArrayList buttonList2;
        private ArrayList buttons;
	    private int cntSeperator;
	    private System.Resources.ResourceManager resources;
    }
}
