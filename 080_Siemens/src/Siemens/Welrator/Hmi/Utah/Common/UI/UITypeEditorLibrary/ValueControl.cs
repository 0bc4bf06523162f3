/*
 * A single-line numeric editor that parses the typed text into the property's own type and clamps
 * it to a range supplied by the device proxy, when there is one. It then writes the result
 * straight to the property. Validate runs when Enter is pressed (through KeyDown) and when the box
 * loses focus. If parsing or validation throws, the text is reset from Value. Each text change
 * also stores the raw text in SelectedObject, which Value returns. Start clears the box's Modified
 * flag, and ProcessDialogKey sets it on Enter.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Threading;
    using System.Reflection;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Device;

    /// <summary>
    /// Type editor control for numeric shortcuts, on types: Byte, UShort, UInteger
    /// </summary>
    public class ValueControl : TemplateUIEditorControl, IModifiable
    {
        #region fields

        /// <summary>
        /// A borderless single-line box, sized to the control when it is created, that holds the
        /// typed text.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox textBox1;

        #endregion

        #region constructors, destructor creatiors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ValueControl"/>.
        /// </summary>
        public ValueControl()
        {
            this.InitializeComponent();

            // This must follow InitializeComponent, which creates textBox1.
            this.SetAutotestID();
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets a value indicating whether this <see
        /// cref="T:Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ValueControl"/>
        /// has been modified.
        /// </summary>
        /// <value><c>true</c> if modified; otherwise, <c>false</c>.</value>
        public bool Modified
        {
            get
            {
                return this.textBox1.Modified;
            }
        }

        #endregion

        #region Members of Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditor.TypeEditorControl

        /// <summary>
        /// Starts the specified type context.
        /// </summary>
        /// <param name="typeContext">The type context.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            // Clears the flag first, so a Modified state left over from an earlier session does
            // not carry into this one.
            this.textBox1.Modified = false;

            base.Start(typeContext, context, value);
        }

        #endregion


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.textBox1 != null)
                {
                    // Detaches the three handlers attached in InitializeComponent.
                    this.textBox1.LostFocus -= new EventHandler(this.textBox1_LostFocus);
                    this.textBox1.KeyDown -= new KeyEventHandler(textBox1_KeyDown);
                    this.textBox1.TextChanged -= new EventHandler(textBox1_TextChanged);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Use to check out the Range properties
        /// </summary>
        private void Validate()
        {
            // Validate needs an active edit session, because typeContext and propertyDescriptor
            // are used without null checks. The bounds stay null unless the instance is a sited
            // component whose IUtahSite has an HMI object with an IHmiDeviceProxy. Clamping only
            // happens when both bounds are found.
            object min = null;
            object max = null;
            IComponent comp = this.typeContext.Instance as IComponent;
            if (comp != null)
            {
                IUtahSite site = comp.Site as IUtahSite;
                if (site != null)
                {

                    IHmiObject hmiObject = site.HmiObject;

                    if (hmiObject != null)
                    {
                        IHmiDeviceProxy m_proxy = null;
                        m_proxy = hmiObject.Proxy as IHmiDeviceProxy;
                        if (m_proxy != null)
                        {
                            // Range values are looked up by the property's name, with one
                            // GetRangeValues call for each bound.
                            max = m_proxy.GetRangeValues(this.typeContext.PropertyDescriptor.Name).MaxValue;
                            min = m_proxy.GetRangeValues(this.typeContext.PropertyDescriptor.Name).MinValue;

                        }
                    }
                }
            }

            object newValue = null;
            // Looks for a Parse(string, NumberStyles) overload on the property type, as numeric
            // types like Int32 and Double provide. For a type without this overload newValue stays
            // null, and Validate writes nothing.
            Type[] types = { typeof(String), typeof(System.Globalization.NumberStyles) };
            MethodInfo mi = this.PropertyDescriptor.PropertyType.GetMethod("Parse", types);
            if (mi != null)
            {
                // The value read here is only the invoke target; reflection ignores the target
                // when Parse is static.
                object o = this.propertyDescriptor.GetValue(this.typeContext.Instance);
                // The styles allow a sign, a decimal point and an exponent, but not surrounding
                // whitespace or group separators. No format provider is passed, so the current
                // culture applies. With '.' as the separator, "-1.5e2" parses for Double, "1.0"
                // parses for Int32, and "1.5" or " 5" throws.
                Object[] paramArray = { this.textBox1.Text,
                                      System.Globalization.NumberStyles.AllowLeadingSign|
                                      System.Globalization.NumberStyles.AllowDecimalPoint|
                                      System.Globalization.NumberStyles.AllowExponent};
                try
                {
                    newValue = mi.Invoke(o, paramArray);
                }
                catch
                {
                    // A parse failure arrives wrapped by reflection. The text is restored from the
                    // property's current value, and newValue stays null, so nothing is written.
                    this.textBox1.Text = this.propertyDescriptor.GetValue(this.typeContext.Instance).ToString();
                }
            }

            if (newValue != null)
            {
                if (max != null && min != null)
                {
                    int maxValue = 0;
                    int minValue = 0;
                    // CompareTo(object) returns a negative number, zero or a positive number. So
                    // maxValue > 0 means newValue is above max, and minValue < 0 means it is below
                    // min.
                    mi = this.PropertyDescriptor.PropertyType.GetMethod("CompareTo", new Type[] { typeof(object) });
                    if (mi != null)
                    {
                        Object[] paramArray = { max };
                        Object[] paramArray1 = { min };
                        try
                        {
                            // If the result cannot be cast to int, maxValue stays 0 and the upper
                            // bound counts as not exceeded.
                            maxValue = (int)mi.Invoke(newValue, paramArray);
                        }
                        catch (InvalidCastException e)
                        {
                            Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, e);
                        }

                        try
                        {
                            // The same applies to the lower bound: a failed cast leaves minValue
                            // at 0.
                            minValue = (int)mi.Invoke(newValue, paramArray1);
                        }
                        catch (InvalidCastException e)
                        {
                            Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, e);
                        }
                    }

                    // Example with range 0..100: typing 150 gives CompareTo(max) = 1, so newValue
                    // becomes max (100). Typing -5 gives CompareTo(min) = -1, so it becomes min
                    // (0). The min check runs second, so it wins if both fire.
                    if (maxValue > 0)
                    {
                        newValue = max;
                    }

                    if (minValue < 0)
                    {
                        newValue = min;
                    }

                    // The clamped value is written to the property immediately, and the box shows
                    // its string form.
                    propertyDescriptor.SetValue(typeContext.Instance, newValue);
                    this.textBox1.Text = newValue.ToString();
                }
                else
                {
                    // Without both bounds, the parsed value is written unclamped.
                    propertyDescriptor.SetValue(typeContext.Instance, newValue);
                    this.textBox1.Text = newValue.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets current value for value control editor
        /// </summary>
        public override Object Value
        {
            get
            {
                // After typing this holds the raw string, not a parsed number; the parsed value
                // only reaches the property through Validate.
                return this.SelectedObject;
            }

            set
            {
                // A null value is ignored.
                if (value != null)
                {
                    // Set value as selected object
                    this.SelectedObject = value;

                    System.Globalization.NumberFormatInfo numberFormat = Thread.CurrentThread.CurrentUICulture.NumberFormat;

                    if (value is System.IFormattable)
                    {
                        // Formattable values use the default format with the current UI culture's
                        // number format, so the decimal separator shown follows the UI culture.
                        this.textBox1.Text = ((System.IFormattable)value).ToString(null, System.Globalization.CultureInfo.CurrentUICulture.NumberFormat);
                    }
                    else
                    {
                        // Strings take this path, including the raw text stored by
                        // textBox1_TextChanged.
                        this.textBox1.Text = value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Processes a dialog key.
        /// </summary>
        /// <param name="keyData">The key to process.</param>
        /// <returns>
        /// <c>true</c> if the key was processed by the control,; otherwise, <c>false</c>.
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                // On Enter the box is marked modified even if no character was typed, so Modified
                // reports true for a confirmed entry.
                this.textBox1.Modified = true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Default focus method
        /// </summary>
        public override void FocusInternal()
        {
            this.textBox1.Focus();
        }

        /// <summary>
        /// Gets or sets current PropertyDescriptor
        /// </summary>
        public override System.ComponentModel.PropertyDescriptor PropertyDescriptor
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
                    if (this.textBox1 != null)
                    {
                        // Replaces the autotest info with one built from the prefix EDIT_; a null
                        // descriptor leaves it as it was.
                        this.textBox1.SetAutotestInfo(this.CreateAutotestInfo("EDIT_"));
                    }
                }
            }
        }

        #region extended generated code

        /// <summary>
        /// Initializes control
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = System.Drawing.Point.Empty;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = this.Size;
            this.textBox1.TabIndex = 0;
            this.textBox1.AutoSize = false;
            this.textBox1.TextAlign = HorizontalAlignment.Left;
            this.textBox1.Text = "";
            this.textBox1.Multiline = false;
            this.textBox1.WordWrap = false;
            this.textBox1.AcceptsTab = false;
            this.textBox1.AcceptsReturn = false;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.LostFocus += new EventHandler(this.textBox1_LostFocus);
            this.textBox1.KeyDown += new KeyEventHandler(textBox1_KeyDown);
            this.textBox1.TextChanged += new EventHandler(textBox1_TextChanged);
            // 
            // ValueControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.textBox1});
            this.Name = "TextUserControl";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Text box text changed
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Stores the raw text through the Value setter. A SystemException makes the box
                // fall back to Value's text, while stack overflow and out-of-memory are rethrown
                // unchanged.
                Value = this.textBox1.Text;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (SystemException)
            {
                this.textBox1.Text = Value.ToString();
            }
        }

        /// <summary>
        /// textbox lost focus
        /// </summary>
        /// <param name="sender">Object that is sided the event</param>
        /// <param name="e">EventArgs normal Event Args</param>
        private void textBox1_LostFocus(object sender, EventArgs e)
        {
            try
            {
                // Leaving the box commits the entry the same way Enter does. Any exception,
                // including ones that are not system exceptions, resets the text from Value.
                Validate();
            }
            catch
            {
                this.textBox1.Text = Value.ToString();
            }
        }

        /// <summary>
        /// Catch the Return from the keyboard
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter triggers validation here; other keys pass through untouched.
                if (e.KeyCode == Keys.Enter)
                {
                    Validate();
                }
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (SystemException)
            {
                this.textBox1.Text = Value.ToString();
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Set autotest ID to inner buttons
        /// </summary>
        private void SetAutotestID()
        {
            // A fixed identifier for automated tests, set once at construction and separate from
            // the EDIT_ info applied when PropertyDescriptor is assigned.
            this.textBox1.SetAutotestId("28252213-f580-4908-ad6a-281489a926b4");
        }

        #endregion


    }
}
