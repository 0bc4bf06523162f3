/*
 * Hosts a SingleLineTextBox as an in-place property editor, inset by BorderMargin and placed by
 * the chosen content alignment. Start gives the box the type context and the property's converter.
 * Assigning Value stores the object, renders it into the box through the converter and records
 * that text as oldValue. Enter, F2, Tab, loss of focus or End commit the box text back through
 * Value and raise KeyPressed, while Escape restores oldValue. Three flags keep ProcessDialogKey,
 * CommitChanges and UndoChanges from re-entering themselves.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using System;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
	using System.Windows.Forms;

    public class SingleLineTextControl : UITypeEditorLibrary.TemplateUIEditorControl, IKeyPressed, Controls.IPropagateKeyAndMouseEvents, Siemens.Welrator.Hmi.Utah.Common.Base.IInPlaceUICues, Controls.IControlDisplayLabel
    {
        /// <summary>The inset of the text box on each side (the masked edit box cannot go without a border).</summary>
        private const int BorderMargin = 2;

        private SingleLineTextBox textBox; 
        /// <summary>
        /// Text shown right after the last Value assignment with a non-null object, and what Escape
        /// restores. Because a commit also assigns Value, after a commit this is the committed
        /// text, not the text from when editing began.
        /// </summary>
        private string oldValue;
        private bool propertyPage;		// indicates if the control is used in a property page or a grid control, for easier AutoPosition

        // number control mod
        private bool isNumberControl;         // allow this SingleLineTextControl to be a usable box for large integer values
		
        private ContentAlignment textAlignment = ContentAlignment.MiddleLeft;

        /// <summary>
        /// Each flag is set for the length of its call and cleared in a finally block, so a nested
        /// call returns at once.
        /// </summary>
        private bool inProcessDialogKey = false;
        private bool inUndoChanges = false;
        private bool inCommitChanges = false;

        /// <summary>
        /// isNumberControl must be stored before InitializeComponent, which passes it to the
        /// SingleLineTextBox constructor. PerformTextAlignment then places the box with the default
        /// MiddleLeft alignment.
        /// </summary>
        public SingleLineTextControl(bool isNumberControl)
        {
            this.isNumberControl = isNumberControl;

            oldValue = null;
            propertyPage = false;

            InitializeComponent();
            PerformTextAlignment();
        }

        public bool PropertyPage
        {
            get
            {
                return propertyPage;
            }
            set
            {
                propertyPage = value;
            }
        }



        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // Control specific
        //
        /////////////////////////////////////////////////////////////////////////////////////////
		
        // we need this to provide a Text for displaying outside this control

        string IControlDisplayLabel.Text
        {
            // Returns this control's own Text, not the contents of the box.
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }
        ContentAlignment IControlDisplayLabel.TextAlign
        {
            get
            {
                return textAlignment;
            }
            set
            {
                textAlignment = value;
                PerformTextAlignment();
            }
        }

        ContentAlignment IControlDisplayLabel.ControlAlign
            {
                // Always MiddleLeft; assigned values are discarded.
                get
                {
                    return ContentAlignment.MiddleLeft;
                }
                set
                {
                }
            }

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // Base class defined virtuals
        //
        /////////////////////////////////////////////////////////////////////////////////////////

        public override void Start(System.ComponentModel.ITypeDescriptorContext typeContext, Base.IContext utahContext, Object value)
        {
            // Both typeContext and its PropertyDescriptor must be non-null here. The box gets
            // context and converter before base.Start, so any validation triggered while the base
            // starts already uses them.
            textBox.TypeContext = typeContext;
            textBox.TypeConverter = typeContext.PropertyDescriptor.Converter;

            base.Start(typeContext, utahContext, value);
        }

        public override object Value
        {
            // Re-renders SelectedObject into the box before returning it, so text typed since the
            // last commit is replaced and the stored object is returned, not the box text.
            get
            {
                // Validate is performed only in the textBox. This control derived from UITypeEditor cannot do validation 

                ConvertsObjectToString();
                return SelectedObject;
            }
            set
            {
                // A null object is stored but leaves the box text, oldValue and constraints
                // unchanged. Constraints are looked up only when the inherited typeContext is set.
                SelectedObject = value;
                
                // initialize the "oldValue" with the current value of (converted) Value
                if (SelectedObject != null)
                {
                    ConvertsObjectToString();

                    oldValue = textBox.Text;

                    if (typeContext != null )
                    {
                        SetInputContraints();
                    }
                }
            }
        }

        public override void FocusInternal()
        {
            textBox.Focus();
        }

        public override void End()
        {
            // Pending text is committed as if F2 were pressed before the base ends the session.
            CommitChanges(Keys.F2);
            base.End ();
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // IInPlaceUICues implementation
        //
        /////////////////////////////////////////////////////////////////////////////////////////

        Color IInPlaceUICues.PropertyBackColor
        {
            set
            {
                // Both are set so the BorderMargin strip around the box shows the same color.
                BackColor = value;
                textBox.BackColor = value;
            }
        }

        void IInPlaceUICues.ShowInvalidReason(string invalidReason)
        {
            textBox.ShowBalloon(invalidReason);
        }

        IUserInputConstraints[] IInPlaceUICues.UserInputConstraints
        {
            // Assigned constraints are ignored; the box gets constraints only through
            // SetInputContraints.
            set
            {
            }
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // IKeyPressed implementation
        //
        /////////////////////////////////////////////////////////////////////////////////////////
        // provide an event that others can subscribe to
        public event KeyEventHandler KeyPressed;

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // IPropagateKeyAndMouseEvents implementation
        //
        /////////////////////////////////////////////////////////////////////////////////////////
        void IPropagateKeyAndMouseEvents.PropagateKey(KeyPressEventArgs args)
        {
            // forward keystroke to the embedded text box
            textBox.SelectedText = args.KeyChar.ToString();
            // Marked modified so CommitChanges, which acts only on modified text, stores the
            // forwarded character.
            textBox.Modified = true;
        }

        void IPropagateKeyAndMouseEvents.PropagateMouseClick(MouseEventArgs args)
        {
            // we do not need this feature in this project
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // Control overridden methods
        //
        /////////////////////////////////////////////////////////////////////////////////////////

        protected override void Dispose( bool disposing )
        {
            // The LostFocus handler is detached before the box is disposed, so focus lost during
            // disposal no longer reaches CommitChanges.
            if( disposing )
            {
                // unhook our event handler
                textBox.LostFocus -= new System.EventHandler(textBoxLostFocus);
                textBox.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnFontChanged(EventArgs args)
        {
            base.OnFontChanged(args);
            // A font change can change the box height, which the vertical placement depends on.
            PerformTextAlignment();
        }
		
        /// <summary>
        /// Returns true when the key was handled here. A nested call made while one is running
        /// returns false and does nothing.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool ret = false;

            if (!inProcessDialogKey)
            {
                this.inProcessDialogKey = true;
                // Shift+Tab splits into Tab and Shift and is treated like Tab. Ctrl+Tab has
                // Control as modifier and goes to the base class.
                Keys keyCode = ((Keys)((int)keyData)) & Keys.KeyCode;
                Keys modifiers = ((Keys)((int)keyData)) & Keys.Modifiers;

                try
                {
                    // Exact comparison, so Enter and F2 match only with no modifier held; both are
                    // always swallowed, even when nothing changed.
                    if (Keys.Enter == keyData || Keys.F2 == keyData)
                    {
                        // swallow Enter key
                        CommitChanges(keyData);
                        ret = true;
                    }
                    else if (Keys.Tab == keyCode && ((int)modifiers == 0 || Keys.Shift == modifiers))
                    {
                        // commit the changes and allow tabbing if necessary
                        ret = CommitChanges(keyData);
                        // If the commit raised KeyPressed the Tab is swallowed; otherwise the base
                        // class moves focus as usual.
                        if (!ret)
                        {
                            ret = base.ProcessDialogKey(keyData);
                        }
                    }
                    else if (Keys.Escape == keyData)
                    {
                        // Escape is swallowed whether or not the text changed.
                        UndoChanges(keyData);
                        ret = true;
                    }
                    else
                    {
                        ret = base.ProcessDialogKey(keyData);
                    }
                }
                finally
                {
                    this.inProcessDialogKey = false;
                }
            }

            return ret;
        }

        protected override void OnResize(EventArgs args)
        {
            base.OnResize(args);
            // Width and vertical position both depend on ClientSize, so every resize places the
            // box again.
            PerformTextAlignment();
        }

        public override System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return propertyDescriptor;
            }
            set
            {
                propertyDescriptor = value;
                // A null descriptor is stored and leaves the previous autotest id in place.
                if (value != null)
                {
                    textBox.SetAutotestInfo(CreateAutotestInfo("EDIT_"));
                }
            }
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // Component Designer generated code
        //
        /////////////////////////////////////////////////////////////////////////////////////////
        private void InitializeComponent()
        {
            textBox = new SingleLineTextBox(isNumberControl);

            SuspendLayout();

            textBox.LostFocus += new System.EventHandler(textBoxLostFocus);

            Controls.Add( textBox );
            Name = "SingleLineTextControl";

            // match the color of this control to the embedded text box
            this.BackColor = this.textBox.BackColor;

            ResumeLayout (false);
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // Events
        //
        /////////////////////////////////////////////////////////////////////////////////////////
        private void textBoxLostFocus(Object sender, EventArgs e)
        {
            // Losing focus commits like F2, so clicking elsewhere keeps the typed text.
            CommitChanges(Keys.F2);
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // Internal functions
        //
        /////////////////////////////////////////////////////////////////////////////////////////
        private void ConvertsObjectToString()
        {
            // With a context the property's own converter renders the value. Without one
            // Convert.ToString is used, which gives an empty string for null.
            if (typeContext != null)
            {
                textBox.Text = typeContext.PropertyDescriptor.Converter.ConvertToString(typeContext, SelectedObject);
            }
            else
            {
                textBox.Text = Convert.ToString(SelectedObject);
            }
        }

        private void SetInputContraints()
        {
            // Constraints come from the edited object when it implements IPropertyValid, otherwise
            // from the HmiObject of its site when that site is an IUtahSite. If neither yields an
            // IPropertyValid, or it returns null for this property name, the box keeps the
            // constraints it had.
            PropertyDescriptor propertyDescriptor = typeContext.PropertyDescriptor;
            if (null != propertyDescriptor)
            {
                // try to obtain input range constraints from Hmi object
                IPropertyValid hmiObjectValid = ObjectInstance as IPropertyValid;

                // try obtain input range constraints from the Hmi object's container hmi site
                if (null == hmiObjectValid)
                {
                    IComponent component = ObjectInstance as IComponent;
                    if (component != null && component.Site != null)
                    {
                        IUtahSite utahSite = component.Site as IUtahSite;
                        if (utahSite != null)
                        {
                            hmiObjectValid = utahSite.HmiObject as IPropertyValid;
                        }
                    }
                }

                // apply input range constraints
                if (null != hmiObjectValid)
                {
                    IUserInputConstraints str = hmiObjectValid.GetUserInputConstraints(propertyDescriptor.Name);
                    if(str != null)
                    {
                        textBox.UserInputConstraints = new IUserInputConstraints[] { str };
                    }
                }
            }
        }

        private void PerformTextAlignment()
        {
            // Example: with a ClientSize of 100 by 20 and a box 14 high, the box is 96 wide at
            // Left 2, with Top 0 for top, 3 for middle and 6 for bottom alignments. Any value
            // other than the nine single alignments, such as combined flags, throws
            // InvalidOperationException.
            this.SuspendLayout();

            textBox.Width = ClientSize.Width - BorderMargin * 2;
            textBox.Left = BorderMargin;      // BorderMargin=2, MaskedEditBox has bug that BorderStyle cannot be BorderStyle.None

            switch (textAlignment)
            {
                case ContentAlignment.BottomRight:
                    textBox.Top = ClientSize.Height - textBox.Height;
                    textBox.TextAlign = HorizontalAlignment.Right;
                    break;
                case ContentAlignment.BottomLeft:
                    textBox.Top = ClientSize.Height - textBox.Height;
                    textBox.TextAlign = HorizontalAlignment.Left;
                    break;
                case ContentAlignment.BottomCenter:
                    textBox.Top = ClientSize.Height - textBox.Height;
                    textBox.TextAlign = HorizontalAlignment.Center;
                    break;
                case ContentAlignment.MiddleRight:
                    textBox.Top = (ClientSize.Height - textBox.Height) / 2;
                    textBox.TextAlign = HorizontalAlignment.Right;
                    break;
                case ContentAlignment.MiddleLeft:
                    textBox.Top = (ClientSize.Height - textBox.Height) / 2;
                    textBox.TextAlign = HorizontalAlignment.Left;
                    break;
                case ContentAlignment.MiddleCenter:
                    textBox.Top = (ClientSize.Height - textBox.Height) / 2;
                    textBox.TextAlign = HorizontalAlignment.Center;
                    break;
                case ContentAlignment.TopRight:
                    textBox.Top = 0;
                    textBox.TextAlign = HorizontalAlignment.Right;
                    break;
                case ContentAlignment.TopLeft:
                    textBox.Top = 0;
                    textBox.TextAlign = HorizontalAlignment.Left;
                    break;
                case ContentAlignment.TopCenter:
                    textBox.Top = 0;
                    textBox.TextAlign = HorizontalAlignment.Center;
                    break;
                default:
                    throw new InvalidOperationException("invalid alignment");
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// returns true if event was swallowed
        /// </summary>
        private bool CommitChanges(Keys keyData)
        {
            // Acts only when the box was modified since the last commit. The raw text is stored
            // through Value, which renders it back through the converter and resets oldValue. The
            // result is true exactly when KeyPressed has subscribers, whatever they do. If Value
            // throws, Modified stays set and the flag is still cleared.
            bool ret = false;

            if (!inCommitChanges)
            {
                this.inCommitChanges = true;

                try
                {
                    if (textBox.Modified)
                    {
                        Value = textBox.Text;

                        // we got here due to a required event.  if the subscriber handled the event, 
                        // we need to swallow the event
                        if (KeyPressed != null)
                        {
                            KeyPressed(this, new KeyEventArgs(keyData));
                            ret = true;
                        }

                        // clear any modification info
                        textBox.Modified = false;
                    }
                }
                finally
                {
                    this.inCommitChanges = false;
                }
            }
            return ret;
        }

        // if the text box is modified, remove the changes and re-display the text
        private void UndoChanges(Keys keyData)
        {
            // Unlike CommitChanges, this raises KeyPressed even when nothing was modified.
            // Assigning the string oldValue replaces SelectedObject with that text. When oldValue
            // is null, as before any non-null Value, the box is left unchanged.
            if (inUndoChanges)
            {
                return;
            }

            inUndoChanges = true;
            try
            {
                Value = oldValue;

                if (KeyPressed != null)
                {
                    KeyPressed(this, new KeyEventArgs(keyData));
                }
            }
            finally
            {
                inUndoChanges = false;
            }
        }

    } // end of public class
}
