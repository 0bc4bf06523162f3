namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.UI.TypeEditors;
    using Siemens.Welrator.Hmi.Utah.Text;

    /// <summary>
    /// Type editor control for passwords
    /// </summary>
    public class PasswordControl : TemplateUIEditorControl, IKeyPressed, IInPlaceUICues
    {
        #region fields

        /// <summary>
        /// Internal text box
        /// </summary>
        private PasswordTextBox textBox = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Initial value of password
        /// </summary>
        private string oldValue = null;

        /// <summary>
        /// Specifies whether or not undo process is in progress.
        /// </summary>
        private bool inUndoChanges = false;

        /// <summary>
        /// Specifies whether or not changes were committed.
        /// </summary>
        private bool inCommitChanges = false;

        /// <summary>
        /// Whether or not the ProcessDialogKey has been entered
        /// </summary>
        private bool inProcessDialogKey = false;

        /// <summary>
        /// Input language handler
        /// </summary>
        private InputLanguageHandler inputLanguageHandler = null;

        /// <summary>
        /// Specifies the keyboard input language
        /// </summary>
        private string inputLanguage = null;

        #endregion

        #region events

        /// <summary>
        /// This event gets used if you get into edit mode on a control and
        /// either return or move to the next or previous control.
        /// </summary>
        public event KeyEventHandler KeyPressed;

        #endregion

        #region construction / destruction

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PasswordControl"/> class.
        /// </summary>
        public PasswordControl()
        {
            InitializeComponent();

            if (this.textBox != null && !this.textBox.IsDisposed)
            {
                // Got focus starts the keyboard layout handler; lost focus ends it and commits any
                // change.
                this.textBox.GotFocus += new EventHandler(this.textBox_GotFocus);
                this.textBox.LostFocus += new EventHandler(this.textBox_LostFocus);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    components.Dispose();
                }

                if (this.textBox != null)
                {
                    // Only the lost focus handler is removed here; the got focus handler stays
                    // attached.
                    this.textBox.LostFocus -= new EventHandler(this.textBox_LostFocus);
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region extended generated code

        /// <summary>
        /// Initializes control
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox = new PasswordTextBox();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.Name = "textBox";
            this.textBox.TabIndex = 1;
            // 
            // PasswordControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.textBox });
            this.Name = "PasswordControl";
            this.ResumeLayout(false);
        }

        #endregion

        #region callbacks

        /// <summary>
        /// Called on lost focus event of internal text box
        /// </summary>
        /// <param name="sender">Sender object's reference</param>
        /// <param name="e">EventArgs object's reference</param>
        private void textBox_LostFocus(object sender, EventArgs e)
        {
            if (this.inputLanguageHandler != null)
            {
                // The handler applies the required keyboard layout only while the box has focus,
                // so it is disposed as soon as focus leaves.
                this.inputLanguageHandler.Dispose();
                this.inputLanguageHandler = null;
            }

            // Leaving the box commits as if F2 were pressed, but only when the text differs from
            // the last committed value.
            if (this.textBox != null && this.oldValue != this.textBox.PasswordValue)
            {
                this.CommitChanges(Keys.F2);
            }
        }

        /// <summary>
        /// Called on got focus event of internal text box
        /// </summary>
        /// <param name="sender">Sender object's reference</param>
        /// <param name="e">EventArgs Object's reference</param>
        private void textBox_GotFocus(object sender, EventArgs e)
        {
            if (this.inputLanguage != null)
            {
                if (this.inputLanguageHandler == null)
                {
                    this.inputLanguageHandler = new InputLanguageHandler(
                                                    this.inputLanguage);
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Commits the changes that happened to the ITypeDescriptorContext and
        /// notifies the listeners
        /// </summary>
        /// <param name="keyData">keyboard data of pressed key</param>
        private void CommitChanges(Keys keyData)
        {
            // to avoid any recursion...
            if (this.inCommitChanges)
            {
                return;
            }

            // The flag stops a commit that sets off another commit, such as a focus loss raised by
            // a KeyPressed listener, from committing twice.
            this.inCommitChanges = true;
            
            this.Value = this.textBox.PasswordValue;

            // notify listeneres of key pressed event
            if (this.KeyPressed != null)
            {
                // A KeyPressed listener takes over the notification; the value changed event is
                // raised only when none is attached.
                this.KeyPressed(this, new KeyEventArgs(keyData));
            }

            // only one listener can get it...
            else
            {
                // call  RaiseValueChangedEvent to notify the core that the value of
                // the property has changed.
                this.RaiseValueChangedEvent(this, new EventArgs());
            }

            if (this.SelectedObject is String)
            {
                // The committed value becomes the new base for Escape and for the lost focus
                // comparison.
                this.oldValue = (this.SelectedObject as String);
            }

            // The flag is not reset in a finally block, so an exception from a listener leaves
            // later commits blocked.
            this.inCommitChanges = false;
        }

        /// <summary>
        /// Reverts any user changes
        /// </summary>
        /// <param name="keyData">keyboard data of pressed key</param>
        private void UndoChanges(Keys keyData)
        {
            if (this.inUndoChanges)
            {
                return;
            }

            this.inUndoChanges = true;

            // Escape restores the value that was last set on the control or seen at the last
            // commit.
            this.Value = this.oldValue;

            if (this.KeyPressed != null)
            {
                this.KeyPressed(this, new KeyEventArgs(keyData));
            }

            this.inUndoChanges = false;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Preprocesses keyboard or input messages.
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to process.</param>
        /// <returns>true if the character was processed by the control; 
        /// otherwise, false</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool isKeyProcessed = false;

            // The guard drops a nested call made while a key is being handled, so that key is
            // reported as not processed.
            if (!this.inProcessDialogKey)
            {
                this.inProcessDialogKey = true;
                Keys keycode = keyData & Keys.KeyCode;
                Keys modifiers = keyData & Keys.Modifiers;
                try
                {
                    if ((keyData == Keys.Enter) 
                        || (keyData == Keys.F2))
                    {
                        // Enter and F2 are taken as commit keys only without modifiers, because
                        // keyData is compared whole.
                        this.CommitChanges(keyData);
                        isKeyProcessed = true;
                    }
                    else if (keycode == Keys.Tab)
                    {
                        if (modifiers == Keys.None ||
                            modifiers == Keys.Shift)
                        {
                            // Tab and Shift+Tab commit first and then let the base move focus; Tab
                            // with other modifiers does not commit.
                            this.CommitChanges(keyData);
                            isKeyProcessed = base.ProcessDialogKey(keyData);
                        }
                        else
                        {
                            isKeyProcessed = base.ProcessDialogKey(keyData);
                        }
                    }
                    else if (keyData == Keys.Escape)
                    {
                        this.UndoChanges(keyData);
                        isKeyProcessed = true;
                    }
                    else
                    {
                        isKeyProcessed = base.ProcessDialogKey(keyData);
                    }
                }
                finally
                {
                    this.inProcessDialogKey = false;
                }
            }

            return isKeyProcessed;
        }

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="args">EventArgs object's reference</param>
        protected override void OnResize(EventArgs args)
        {
            base.OnResize(args);

            // adapt the control size of the internal text box when the control
            // is resized by the type editor UI
            Rectangle clientRect = this.ClientRectangle;
            // The box is centred on the font height, shifted up by one pixel and in by one, to
            // line up with the grid cell.
            this.textBox.SetBounds(
                            clientRect.Left + 1,
                            (clientRect.Top + (clientRect.Height - this.Font.Height) / 2) - 1,
                            clientRect.Width - 1,
                            clientRect.Height);

            // In a tall cell the box is put at the top instead, so one line of text does not float
            // in the middle.
            if (this.textBox.Top > 10)
            {
                this.textBox.Top = 1;
            }
        }

        /// <summary>
        /// Ends an edit session
        /// </summary>
        public override void End()
        {
            if (this.textBox != null)
            {
                // The value is taken from the box when the session ends, so typing that was never
                // committed still reaches Value.
                this.Value = this.textBox.PasswordValue;
            }
            
            base.End();
        }

        #endregion

        #region public methods and callbacks

        /// <summary>
        /// Gets or sets current value for password
        /// </summary>
        public override object Value
        {
            get
            {
                return this.textBox.PasswordValue;
            }
            set
            {
                if (value != null)
                {
                    this.SelectedObject = value;
                    this.textBox.PasswordValue = value.ToString();
                    if (!this.inCommitChanges)
                    {
                        this.oldValue = value.ToString();
                    }
                }
                    
                // The keyboard layout and IME mode come from the property's attribute, so each
                // password property can demand its own input mode.
                if (this.typeContext != null)
               {
                    PropertyDescriptor descriptor = this.typeContext.PropertyDescriptor;
                    if (descriptor != null)
                    {
                        Attribute imeAttribute = descriptor.Attributes[typeof(RequiredKeyboardAndImeModeAttribute)];
                        if (imeAttribute != null)
                        {
                            RequiredKeyboardAndImeModeAttribute attribute = imeAttribute as RequiredKeyboardAndImeModeAttribute;
                            if (attribute != null)
                            {
                                this.textBox.ImeMode = attribute.RequiredImeMode;
                                this.inputLanguage = attribute.RequiredKeyboardLayoutName;
                            }
                        }
                    }
                    IUserInputConstraints uic = null;

                    // Constraints come from the object itself, or else from the HmiObject of its
                    // site.
                    IPropertyValid valid = this.ObjectInstance as IPropertyValid;
                    if (valid == null)
                    {
                        System.ComponentModel.IComponent component = this.ObjectInstance as System.ComponentModel.IComponent;
                        if (component != null)
                        {
                            if (component.Site != null)
                            {
                                IUtahSite site = component.Site as IUtahSite;
                                if (site != null)
                                {
                                    valid = site.HmiObject as IPropertyValid;
                                }
                            }
                        }
                    }
                    if (valid != null)
                    {
                        // descriptor is not checked for null here, so a constraint source with no
                        // property descriptor throws.
                        uic = valid.GetUserInputConstraints(descriptor.Name);
                    }

                    if (uic != null)
                    {
                        IUserInputConstraints[] uics = { uic };
                        this.textBox.UserInputConstraints = uics; 
                    }
                 }
            }
        }

        /// <summary>
        /// Defaults focus method
        /// </summary>
        public override void FocusInternal()
        {
            this.textBox.Focus();
        }

        /// <summary>
        /// Gets or sets current PropertyDescriptor
        /// </summary>
        public override PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return this.propertyDescriptor;
            }
            set
            {
                this.propertyDescriptor = value;

                // create autotest ID
                if (value != null)
                {
                    if (this.textBox != null)
                    {
                        this.textBox.SetAutotestInfo(this.CreateAutotestInfo("EDIT_"));
                    }
                }
            }
        }
        #endregion

        #region IInPlaceUICues implementation

        /// <summary>
        /// Gets or sets the BackColor property.  Sets the BackColor
        /// of the control or an inner control.
        /// </summary>
        /// <value>The property back color.</value>
        Color IInPlaceUICues.PropertyBackColor
        {
            set
            {
                BackColor = value;
                textBox.BackColor = value;
            }
        }

        /// <summary>
        /// Shows the invalid reason.
        /// </summary>
        /// <param name="invalidReason">The invalid reason.</param>
        void IInPlaceUICues.ShowInvalidReason(string invalidReason)
        {
            textBox.ShowBalloon(invalidReason);
        }

        /// <summary>
        /// Sets the user input constraints.
        /// </summary>
        /// <value>The user input constraints.</value>
        IUserInputConstraints[] IInPlaceUICues.UserInputConstraints
        {
            // The setter ignores the value; constraints are set only through the Value setter.
            set
            {
            }
        }

        #endregion
    }
}
