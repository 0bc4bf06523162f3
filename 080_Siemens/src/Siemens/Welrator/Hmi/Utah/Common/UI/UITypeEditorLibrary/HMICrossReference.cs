/*
 * Provides editor controls for HMI property editing: a multiline text control, an attribute
 * holding a numeric minimum and maximum, an object picker filled from object managers, and a data
 * log picker editor. The text control shows and returns text through one inner textbox; Escape
 * restores the starting value and Enter adds a line break instead of ending the edit. The cycle
 * picker gets an IManagerHost from the editing context and, for each supported type, lists that
 * manager's objects as picker nodes. The data log editor installs a picker limited to the data log
 * type as its editor control.
 */
using System;
using System.Collections;
using System.ComponentModel;

using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;

using Siemens.Welrator.Hmi.Utah.Common.CrossReference;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    #region Custom Text Control

    /// <summary>
    /// Multiline text editor control.
    /// </summary>
    public class CultureTextControl : TemplateUIEditorControl
    {
        #region private fields

        /// <summary>
        /// Created in IntializeComponent from the constructor, so Value, FocusInternal and
        /// ProcessDialogKey can use it without a null check.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox textbox;
        #endregion //private fields

        /// <summary>
        /// ctor
        /// </summary>
        public CultureTextControl()
        {
            advancedButtonSupport = true;
            // Must run before Value is read or set, since both go straight to the textbox.
            IntializeComponent();
        }
        #region Overrides
        /// <summary>
        /// Value property
        /// </summary>
        public override Object Value
        {
            // Returns the edited text, not SelectedObject, so edits made in the box are what the
            // editor reports.
            get
            {
                // returns the value of a textbox
                return textbox.Text;
            }
            set
            {
                // SelectedObject keeps the raw value even if it is not a string; the textbox only
                // gets it through "as string", so a non-string value gives it null text.
                SelectedObject = value;
                // sets the value of a textbox
                textbox.Text = value as string;
            }
        }

        // sets the focus to the textbox
        public override void FocusInternal()
        {
            textbox.Focus();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(textbox != null)
                    textbox.Dispose();
            }
            base.Dispose( disposing );
        }
        // handles keydown events sent over to the editor
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Resetting to startPropertyValue before closing discards the typed edits; the key
                // then still goes on to base.ProcessDialogKey.
                Value = startPropertyValue;
                CloseEditor();
            }
            else if (keyData == Keys.Enter)
            {
                try
                {
                    // AppendText adds the line break at the end of the text, not at the caret.
                    textbox.AppendText(Environment.NewLine);

                }
                catch (SystemException ex)
                {
                    // A failure is only logged; Enter is still reported as handled.
                    ErrorService.AddMessageToLogFile(this,ex);
                }

                // Returning true consumes Enter, so the dialog base never gets it as an accept
                // key.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        #endregion //Overrides

        #region private methods
        /// <summary>
        /// Method containing InitializeComponent code
        /// </summary>
        private void IntializeComponent()
        {
            // Intialize the textbox
            textbox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
            // Needed so appended line breaks show as separate lines.
            textbox.Multiline = true;
            textbox.Dock = DockStyle.Fill;
            textbox.BorderStyle = BorderStyle.None; 
            this.Controls.Add(textbox);		
        }
        #endregion // private methods

    }
    #endregion // Custom Text Control

    #region ValueRanges Attribute

    /// <summary>
    /// AllowMultiple lets one target carry several ranges; nothing checks that Minimum is not above
    /// Maximum.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ValueRanges : Attribute
    {
        public ValueRanges()
        {
            
        }
        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        /// <summary>
        /// Both bounds stay 0.0 unless set through named attribute arguments.
        /// </summary>
        private double minimum;
        private double maximum;
    }

    #endregion // ValueRanges Attribute

    #region CycleControl

    /// <summary>
    /// Object picker listing the objects of the supported types.
    /// </summary>
    public class CycleControl : ObjectPicker.ObjectPicker
    {

        public CycleControl(System.Type[] supportedTypes): base(supportedTypes)
        {

        }

        /// <summary>
        /// Returns an empty list when the context, the IManagerHost service or supportedTypes is
        /// missing; types with no manager are skipped.
        /// </summary>
        protected override ArrayList InitList()
        {
            ArrayList list = new System.Collections.ArrayList();
            if (context != null)
            {
                IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
                if (managerHost != null)
                {
                    if (supportedTypes != null)
                    {
                        foreach (Type type in supportedTypes)
                        {
                            // get object manager by type
                            IHmiObjects manager = managerHost[type];
                            if (manager != null)
                            {
                                // recognize all sub items for pickup list
                                MemberSelector selector = Selector.Create(null, "Name ASC, Undeletable DESC");
                                // Items are sorted by Name ascending, then Undeletable descending,
                                // within each type; the list keeps the order of supportedTypes, so
                                // for two types all nodes of the first come before the second.
                                HmiObjectQueryEnumerator items = new HmiObjectQueryEnumerator(manager, selector);
                                if (items != null)
                                {
                                    foreach (IHmiObject item in items)
                                    {
                                        PickerNode node = new PickerNode(item);
                                        if (node != null)
                                        {
                                            // add to collection
                                            list.Add(node);
                                        }
                                    }
                                    // The enumerator is released once every item of this manager
                                    // has been read.
                                    items.Dispose();
                                    items = null;
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

    }
    #endregion //CycleControl
    #region DataLogEditor
    /// <summary>
    /// Editor picking a data log.
    /// </summary>
    public class DataLogEditor : HmiUITypeEditor
    {
        public DataLogEditor() : base()
        {
            // The picker only offers objects of TypeResolver.DataLog.
            ObjectPicker.ObjectPicker objPicker = new ObjectPicker.ObjectPicker(new Type[] { TypeResolver.DataLog });
            // Adds an empty entry, so no data log can be chosen.
            objPicker.AllowEmptyItem = true;
            EditorControl = objPicker;
        }
    }
    #endregion //DataLogEditor
}
