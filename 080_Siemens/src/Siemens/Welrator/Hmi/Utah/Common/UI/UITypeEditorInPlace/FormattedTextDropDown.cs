using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.Support;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    #region FormattedTextDropDown

    /// <summary>
    /// Summary description for FormattedTextDropDown.
    /// </summary>
    public class FormattedTextDropDown : TemplateUIEditorControl, IAdvancedDropDownHolderSupport
    {

        /// <summary>
        /// Normal keeps the designer height of 148 and uses TagEditDataNormal; both pattern modes
        /// use TagEditDataFormatted, with FormatPattern growing to 188 high and
        /// FormatPatternControlTag to 210 and also showing the control-tag checkbox for tag
        /// entries.
        /// </summary>
        public enum FormatType { Normal, FormatPattern, FormatPatternControlTag };
        /// <summary>
        /// Coarse buckets of a tag's internal data type, produced by GetHandleType and compared to
        /// decide whether a format pattern must be rechecked or which decimal default applies.
        /// </summary>
        private enum TagDataType { Undefined, String, UInt, Int, Date, DateTime, Time, Float };
        private FormatType formatType;
        /// <summary>
        /// Panel holding the field controls; its SelectedObject is the edit-data object being shown
        /// and is exactly what Value returns.
        /// </summary>
        FormattedTextControlEditorHost templateUIEditorHost;

        /// <summary>
        /// Flag set read once in InitializeCustom to decide which edit-data kinds are offered in
        /// the combo.
        /// </summary>
        FieldTypes supportedFields;
        /// <summary>
        /// Object being edited; passed to each edit-data constructor and used to find the manager
        /// that builds member filters, so when it is null GetMemberFilter returns null and
        /// ValidateTagHandle returns false.
        /// </summary>
        protected IHmiObject iHmiObject;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox editTypeCombo;
        private Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl lengthControl;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lengthLabel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl indexControl;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label indexLabel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label displayTypeLabel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label tagLabel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl displayTypeControl;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label editTypeLabel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl textListControl;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label textListLabel;
        private UITypeControl.UITypeControl tagControl;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox checkboxControlTagActive;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label labelFormatPattern;
        private UITypeControl.UITypeControl formattedTextControl;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label labelStringFieldLength;
        private Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl stringFieldLengthControl;
        /// <summary>
        /// Copied into the Minimum of the edit data each time it is initialized, so a new value
        /// only takes effect at the next selection or Value assignment.
        /// </summary>
        private int minFieldLength = 0;
        /// <summary>
        /// Copied into the Maximum of the edit data on each initialization, like minFieldLength.
        /// </summary>
        private int maxFieldLength = 65535;
        /// <summary>
        /// True only while SetEditObject runs; UpdateVisibility then sets the checkbox state, which
        /// can raise CheckedChanged, and the flag keeps that handler from resetting the loaded
        /// display type and pattern.
        /// </summary>
        private bool inSetEditObject;

        /// <summary>
        /// Uses FormatType.Normal, so the control keeps its designer size and offers
        /// TagEditDataNormal for tags.
        /// </summary>
        public FormattedTextDropDown( IContext context, IHmiObject obj, FieldTypes fields )
            : this( context, obj, fields, FormatType.Normal )
        {
        }

        public FormattedTextDropDown( IContext context, IHmiObject obj, FieldTypes fields, FormatType formatType )
        {
            // These fields are set before InitializeComponent because PostInitializeComponent
            // reads formatType and InitializeCustom reads supportedFields, iHmiObject and context.
            this.formatType = formatType;
            // Starts false and is switched to true at the start of InitializeCustom's try block.
            advancedButtonSupport = false;
            bResizeSupported = false;
            advancedButtonSupportCancelPressed = false;
            this.context = context;
            supportedFields = fields;
            iHmiObject = obj;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Must follow InitializeComponent because it overrides the size set there.
            PostInitializeComponent();

            // Runs last so every child control already exists when its events are hooked and the
            // combo is filled.
            this.InitializeCustom();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only on explicit disposal are help registrations and event subscriptions on child
            // controls removed, before the base class disposes those controls.
            if( disposing )
            {
                // Counterpart of RegisterHelp for the combo and the checkbox.
                UnregisterHelp();

                if( editTypeCombo != null )
                {
                    editTypeCombo.SelectedIndexChanged -= new EventHandler( editTypeCombo_SelectedIndexChanged );
                }
                if( displayTypeControl != null )
                {
                    displayTypeControl.UIPropertyChanged -= new UIPropertyChangedEventHandler( this.OnDisplayTypePropertyChanged );
                }
                if( formattedTextControl != null )
                {
                    formattedTextControl.UIPropertyChanged -= new UIPropertyChangedEventHandler( this.OnFormatPatternPropertyChanged );
                }
                if( checkboxControlTagActive != null )
                {
                    checkboxControlTagActive.CheckedChanged -= new EventHandler( this.checkboxControlTagActive_CheckedChanged );
                }
            }

            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        // do not remove, designer generated code!
        private void InitializeComponent()
        {
            //
            // templateUIEditorHost
            //
            this.templateUIEditorHost = new FormattedTextControlEditorHost();
            this.templateUIEditorHost.SuspendLayout();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( FormattedTextDropDown ) );
            this.SuspendLayout();
            //
            // editTypeLabel
            // 
            this.editTypeLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.editTypeLabel.AutoSize = true;
            this.editTypeLabel.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont( "Tahoma", 8.25f );
            this.editTypeLabel.Image = null;
            this.editTypeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.editTypeLabel.ImageIndex = 0;
            this.editTypeLabel.Location = new System.Drawing.Point( 22, 16 );
            this.editTypeLabel.Name = "editTypeLabel";
            this.editTypeLabel.Size = new System.Drawing.Size( 80, 24 );
            this.editTypeLabel.TabIndex = 1;
            this.editTypeLabel.Tag = "TypeChoice";
            this.editTypeLabel.Text = resources.GetString( "editTypeLabel.Text" );
            this.editTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.editTypeLabel.Visible = true;
            // 
            // editTypeCombo
            // 
            this.editTypeCombo = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox();
            this.editTypeCombo.Location = new System.Drawing.Point( 108, 16 );
            this.editTypeCombo.Name = "editTypeCombo";
            this.editTypeCombo.Size = new System.Drawing.Size( 140, 20 );
            this.editTypeCombo.TabIndex = 2;
            this.editTypeCombo.Tag = "TypeChoice";
            this.editTypeCombo.Visible = true;
            this.editTypeCombo.SelectedIndexChanged += new EventHandler( this.editTypeCombo_SelectedIndexChanged );
            this.editTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;

            //
            // displayTypeLabel
            // 
            this.displayTypeLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.displayTypeLabel.AutoSize = true;
            this.displayTypeLabel.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont( "Tahoma", 8.25f );
            this.displayTypeLabel.Image = null;
            this.displayTypeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.displayTypeLabel.ImageIndex = 0;
            this.displayTypeLabel.Location = new System.Drawing.Point( 22, 48 );
            this.displayTypeLabel.Name = "displayTypeLabel";
            this.displayTypeLabel.Size = new System.Drawing.Size( 80, 24 );
            this.displayTypeLabel.TabIndex = 3;
            this.displayTypeLabel.Tag = "DisplayType";
            this.displayTypeLabel.Text = resources.GetString( "displayTypeLabel.Text" );
            this.displayTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // displayTypeControl
            // 
            this.displayTypeControl = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
            this.displayTypeControl.AutoHeight = false;
            this.displayTypeControl.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.displayTypeControl.CustomUITypeEditor = "";
            this.displayTypeControl.EditEnabled = true;
            this.displayTypeControl.Location = new System.Drawing.Point( 108, 48 );
            this.displayTypeControl.Name = "displayTypeControl";
            this.displayTypeControl.ShowValue = true;
            this.displayTypeControl.Size = new System.Drawing.Size( 138, 20 );
            this.displayTypeControl.TabIndex = 4;
            this.displayTypeControl.Tag = "DisplayType";

            // 
            // textListLabel
            // 
            this.textListLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.textListLabel.AutoSize = true;
            this.textListLabel.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont( "Tahoma", 8.25f );
            this.textListLabel.Image = null;
            this.textListLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.textListLabel.ImageIndex = 0;
            this.textListLabel.Location = new System.Drawing.Point( 22, 48 );
            this.textListLabel.Name = "textListLabel";
            this.textListLabel.Size = new System.Drawing.Size( 80, 24 );
            this.textListLabel.TabIndex = 5;
            this.textListLabel.Tag = "TextListHandle";
            this.textListLabel.Text = resources.GetString( "textListLabel.Text" );
            this.textListLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textListControl
            // 
            this.textListControl = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
            this.textListControl.AutoHeight = false;
            this.textListControl.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.textListControl.CustomUITypeEditor = "";
            this.textListControl.EditEnabled = true;
            this.textListControl.Location = new System.Drawing.Point( 108, 48 );
            this.textListControl.Name = "textListControl";
            this.textListControl.ShowValue = false;
            this.textListControl.Size = new System.Drawing.Size( 138, 20 );
            this.textListControl.TabIndex = 6;
            this.textListControl.Tag = "TextListHandle";

            // 
            // lengthLabel
            // 
            this.lengthLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.lengthLabel.AutoSize = true;
            this.lengthLabel.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont( "Tahoma", 8.25f );
            this.lengthLabel.Image = null;
            this.lengthLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lengthLabel.ImageIndex = 0;
            this.lengthLabel.Location = new System.Drawing.Point( 22, 80 );
            this.lengthLabel.Name = "lengthLabel";
            this.lengthLabel.Size = new System.Drawing.Size( 80, 24 );
            this.lengthLabel.TabIndex = 7;
            this.lengthLabel.Tag = "Length";
            this.lengthLabel.Text = resources.GetString( "lengthLabel.Text" );
            this.lengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lengthControl
            // 
            this.lengthControl = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
            this.lengthControl.AutoHeight = false;
            this.lengthControl.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.lengthControl.CustomUITypeEditor = "";
            this.lengthControl.EditEnabled = true;
            this.lengthControl.Location = new System.Drawing.Point( 198, 80 );
            this.lengthControl.Name = "lengthControl";
            this.lengthControl.ShowValue = true;
            this.lengthControl.Size = new System.Drawing.Size( 48, 20 );
            this.lengthControl.TabIndex = 8;
            this.lengthControl.Tag = "Length";

            // 
            // indexLabel
            // 
            this.indexLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.indexLabel.AutoSize = true;
            this.indexLabel.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont( "Tahoma", 8.25f );
            this.indexLabel.Image = null;
            this.indexLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.indexLabel.ImageIndex = 0;
            this.indexLabel.Location = new System.Drawing.Point( 22, 80 );
            this.indexLabel.Name = "indexLabel";
            this.indexLabel.Size = new System.Drawing.Size( 80, 24 );
            this.indexLabel.TabIndex = 9;
            this.indexLabel.Tag = "Index";
            this.indexLabel.Text = resources.GetString( "indexLabel.Text" );
            this.indexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // indexControl
            // 
            this.indexControl = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
            this.indexControl.AutoHeight = false;
            this.indexControl.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.indexControl.CustomUITypeEditor = "";
            this.indexControl.EditEnabled = true;
            this.indexControl.Location = new System.Drawing.Point( 198, 80 );
            this.indexControl.Name = "indexControl";
            this.indexControl.ShowValue = true;
            this.indexControl.Size = new System.Drawing.Size( 48, 20 );
            this.indexControl.TabIndex = 10;
            this.indexControl.Tag = "Index";

            //
            // labelFormatPattern
            //
            this.labelFormatPattern = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.labelFormatPattern.AutoSize = true;
            this.labelFormatPattern.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont( "Tahoma", 8.25f );
            this.labelFormatPattern.Image = null;
            this.labelFormatPattern.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelFormatPattern.ImageIndex = 0;
            this.labelFormatPattern.Location = new System.Drawing.Point( 22, 75 );
            this.labelFormatPattern.Name = "labelFormatPattern";
            this.labelFormatPattern.Size = new System.Drawing.Size( 150, 24 );
            this.labelFormatPattern.TabIndex = 11;
            this.labelFormatPattern.Tag = "FormatPattern";
            this.labelFormatPattern.Text = resources.GetString( "labelFormatPattern.Text" );
            this.labelFormatPattern.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // 
            // formattedTextControl
            // 
            this.formattedTextControl = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
            this.formattedTextControl.AutoHeight = false;
            this.formattedTextControl.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.formattedTextControl.CustomUITypeEditor = "";
            this.formattedTextControl.EditEnabled = true;
            this.formattedTextControl.Location = new System.Drawing.Point( 25, 103 );
            this.formattedTextControl.Name = "formattedTextControl";
            this.formattedTextControl.ShowValue = true;
            this.formattedTextControl.Size = new System.Drawing.Size( 218, 20 );
            this.formattedTextControl.TabIndex = 12;
            this.formattedTextControl.Tag = "FormatPattern";
            //
            //labelStringFieldLength
            //
            this.labelStringFieldLength = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.labelStringFieldLength.AutoSize = true;
            this.labelStringFieldLength.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont( "Tahoma", 8.25f );
            this.labelStringFieldLength.Image = null;
            this.labelStringFieldLength.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelStringFieldLength.ImageIndex = 0;
            this.labelStringFieldLength.Location = new System.Drawing.Point( 22, 132 );
            this.labelStringFieldLength.Name = "StringFieldLength";
            this.labelStringFieldLength.Size = new System.Drawing.Size( 120, 24 );
            this.labelStringFieldLength.TabIndex = 13;
            this.labelStringFieldLength.Tag = "StringFieldLength";
            this.labelStringFieldLength.Text = resources.GetString( "labelStringFieldLength.Text" );
            this.labelStringFieldLength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // stringFieldLengthControl
            // 
            this.stringFieldLengthControl = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
            this.stringFieldLengthControl.AutoHeight = false;
            this.stringFieldLengthControl.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.stringFieldLengthControl.CustomUITypeEditor = "";
            this.stringFieldLengthControl.EditEnabled = true;
            this.stringFieldLengthControl.Location = new System.Drawing.Point( 200, 132 );
            this.stringFieldLengthControl.Name = "StringFieldLengthControl";
            this.stringFieldLengthControl.ShowValue = true;
            this.stringFieldLengthControl.Size = new System.Drawing.Size( 45, 20 );
            this.stringFieldLengthControl.TabIndex = 14;
            this.stringFieldLengthControl.Tag = "StringFieldLength";


            // 
            // tagLabel
            // 
            this.tagLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.tagLabel.AutoSize = true;
            this.tagLabel.Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont("Tahoma", 8.25f);
            this.tagLabel.Image = null;
            this.tagLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tagLabel.ImageIndex = 0;
            this.tagLabel.Location = new System.Drawing.Point(22, 112);
            this.tagLabel.Name = "tagLabel";
            this.tagLabel.Size = new System.Drawing.Size(80, 24);
            this.tagLabel.TabIndex = 15;
            this.tagLabel.Tag = "TagHandle";
            this.tagLabel.Text = resources.GetString("tagLabel.Text");
            this.tagLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tagControl
            // 
            this.tagControl = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
            this.tagControl.AutoHeight = false;
            this.tagControl.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.tagControl.CustomUITypeEditor = "";
            this.tagControl.EditEnabled = true;
            this.tagControl.Location = new System.Drawing.Point(108, 112);
            this.tagControl.Name = "tagControl";
            this.tagControl.ShowValue = true;
            this.tagControl.Size = new System.Drawing.Size(138, 20);
            this.tagControl.TabIndex = 16;
            this.tagControl.Tag = "TagHandle";
            // 
            // checkboxControlTagActive
            // 
            this.checkboxControlTagActive = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            this.checkboxControlTagActive.Location = new System.Drawing.Point(80, 137);
            this.checkboxControlTagActive.Name = "ControlTagActive";
            this.checkboxControlTagActive.Size = new System.Drawing.Size(138, 20);
            this.checkboxControlTagActive.TabIndex = 17;
            this.checkboxControlTagActive.Visible = false;
            this.checkboxControlTagActive.Text = resources.GetString("checkboxControlTagActive.Text");

            //
            //templateUIEditorHost
            //
            this.templateUIEditorHost.AnimationIndex = 0;
            this.templateUIEditorHost.SnapInContext = null;
            this.templateUIEditorHost.Controls.AddRange( new Control[] {
            this.displayTypeLabel,
            this.displayTypeControl,
            this.lengthLabel,
            this.lengthControl,
            this.indexLabel,
            this.indexControl,
            this.tagControl,
            this.tagLabel,
            this.textListLabel,
            this.textListControl,
            this.labelFormatPattern,
            this.formattedTextControl,
            this.labelStringFieldLength,
            this.stringFieldLengthControl,
            this.checkboxControlTagActive} );

            this.templateUIEditorHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateUIEditorHost.Name = "templateUIEditorHost";
            this.templateUIEditorHost.Location = new System.Drawing.Point( 3, 30 );
            this.templateUIEditorHost.BackColor = Colors.DialogBackgroundDefault;
            this.templateUIEditorHost.TabIndex = 0;
            this.templateUIEditorHost.TextDisplay = null;
            
            // FormattedTextDropDown
            // 
            this.Controls.AddRange( new Control[] { this.editTypeLabel, this.editTypeCombo, this.templateUIEditorHost } );
            this.Name = "FormattedTextDropDown";
            this.BackColor = Colors.DialogBackgroundDefault;
            this.Size = new System.Drawing.Size( 264, 148 );
            this.templateUIEditorHost.ResumeLayout( false );
            this.ResumeLayout( false );
        }
        #endregion Component Designer generated code

        /// <summary>
        /// Normal leaves the 264 by 148 size from InitializeComponent; the pattern modes make room
        /// for the rows below the pattern field.
        /// </summary>
        private void PostInitializeComponent()
        {
            switch( formatType )
            {
                case FormatType.Normal: break;
                case FormatType.FormatPattern:
                    this.Size = new Size( 264, 188 );
                    break;

                case FormatType.FormatPatternControlTag:
                    this.Size = new Size( 264, 210 );
                    break;
            }
        }

        /// <summary>
        /// Max length of a string field.
        /// Calculated in the focus of the input fields Minimum and Maximum.
        /// Minimum: Setting to the static min value
        /// Maximum: Setting to the min value of all slots with type string.
        /// </summary>
        public int MaxFieldLength
        {
            // Upper length limit handed to edit data; defaults to 65535 and is stored as given
            // without comparison to MinFieldLength.
            get
            {
                return maxFieldLength;
            }
            set
            {
                this.maxFieldLength = value;
            }
        }

        /// <summary>
        /// the min value of all slots with type string.
        /// </summary>
        public int MinFieldLength
        {
            // Lower length limit handed to edit data; defaults to 0.
            get
            {
                return minFieldLength;
            }
            set
            {
                this.minFieldLength = value;
            }
        }


        /// <summary>
        /// This method is invoked when the the control tag active checkbox state is changed.
        /// </summary>
        private void checkboxControlTagActive_CheckedChanged( object sender, EventArgs e )
        {
            // Acts only when the host panel shows a TagEditDataFormatted; for any other edit data
            // the click changes nothing.
            TagEditDataFormatted tagEditDataFormatted = templateUIEditorHost.SelectedObject as TagEditDataFormatted;

            if( tagEditDataFormatted != null )
            {
                // Checking turns on control-tag mode and clears the tag handle; unchecking only
                // clears the flag and keeps the handle as it is.
                if( this.checkboxControlTagActive.CheckState == CheckState.Checked )
                {
                    tagEditDataFormatted.ControlTagActive = true;
                    // Skipped while SetEditObject synchronises the checkbox, so a loaded object
                    // keeps its own display type and pattern.
                    if( !inSetEditObject )
                    {
                        if( !tagEditDataFormatted.IsDisplayTypeAllowed( tagEditDataFormatted.DisplayType ) )
                        {
                            // ControlTagActive is already true here, so the Decimal default
                            // depends on the still-set tag: an Int16 tag gives
                            // DefaultValueDecimalInt, while an empty handle gives Undefined and so
                            // DefaultValueControlTag.
                            tagEditDataFormatted.DisplayType = DisplayTypes.Decimal;
                            this.SetDefaultValueFormatPattern( tagEditDataFormatted );
                        }
                    }
                    // Cleared only after the default pattern is chosen, so that choice still sees
                    // the previous tag's type.
                    tagEditDataFormatted.TagHandle = HmiObjectHandle.Empty;
                }
                else
                {
                    tagEditDataFormatted.ControlTagActive = false;
                }

                // UpdateVisibility then sets Checked to the value it already has, which does not
                // raise CheckedChanged again, and disables tagControl while control-tag mode is
                // on.
                templateUIEditorHost.RefreshForm();
                this.UpdateVisibility( tagEditDataFormatted );
            }
        }

        /// <summary>
        /// Looks up the help service through Context and does nothing when either the context or
        /// the service is missing.
        /// </summary>
        private void UnregisterHelp()
        {
            if( Context == null )
            {
                return; // is null in RegressionTest
            }
            IHmiHelp help = Context.GetService( typeof( IHmiHelp ) ) as IHmiHelp;
            if( help != null )
            {
                help.UnregisterHelp( editTypeCombo );
                help.UnregisterHelp( checkboxControlTagActive );
            }
        }

        /// <summary>
        /// Registers this control as a help interface and attaches help keys and tooltips to the
        /// combo and the checkbox; no-op without context or service.
        /// </summary>
        private void RegisterHelp()
        {
            if( Context == null )
            {
                return; // is null in RegressionTest
            }
            IHmiHelp help = Context.GetService( typeof( IHmiHelp ) ) as IHmiHelp;
            if( help != null )
            {
                help.RegisterHelpInterface( this );
                RegisterHelpForControl( help, editTypeCombo, "COMMON_UI_UITYPEEDITORINPLACE_EDITCOMBOBOX" );
                RegisterHelpForControl( help, checkboxControlTagActive, "COMMON_UI_UITYPEEDITORINPLACE_CHECKBOXCONTROLTAGACTIVE" );
            }
        }

        private void RegisterHelpForControl( IHmiHelp h, Control c, String helpKey )
        {
            // The tooltip resource key is built from the control's Name, so the checkbox named
            // "ControlTagActive" uses "ControlTagActive.ToolTipText"; renaming a control's Name
            // changes which resource is read.
            MultiLanguageString toolTip = new MultiLanguageString( c.Name + ".ToolTipText", this.GetType() );
            h.RegisterHelp( c, helpKey, toolTip );
        }

        /// <summary>
        /// Hooks the field-control events, then fills the combo in the fixed order tag, text list,
        /// text variable; that order makes the first supported kind the fallback at index 0 in
        /// SetEditObject.
        /// </summary>
        private void InitializeCustom()
        {
            this.displayTypeControl.UIPropertyChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UIPropertyChangedEventHandler( this.OnDisplayTypePropertyChanged );
            this.formattedTextControl.UIPropertyChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UIPropertyChangedEventHandler( this.OnFormatPatternPropertyChanged );
            this.checkboxControlTagActive.CheckedChanged += new EventHandler( this.checkboxControlTagActive_CheckedChanged );

            this.tagControl.UIPropertyChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UIPropertyChangedEventHandler( this.tagControl_UIPropertyChanged );

            try
            {
                // Set first in the try block, so the drop-down reports button support even if
                // filling the combo later fails.
                advancedButtonSupport = true;
                templateUIEditorHost.SnapInContext = context;

                // At most one tag entry is added, TagEditDataFormatted in the pattern modes and
                // TagEditDataNormal otherwise; adding items does not select any, so the combo
                // stays unselected until Value is set.
                if( (supportedFields & FieldTypes.Tag) != 0 )
                {
                    TagEditData tagEditData = null;
                    if( this.formatType.Equals( FormatType.FormatPattern ) || this.formatType.Equals( FormatType.FormatPatternControlTag ) )
                    {
                        tagEditData = new TagEditDataFormatted( iHmiObject );
                        editTypeCombo.Items.Add( tagEditData );
                    }
                    else
                    {
                        tagEditData = new TagEditDataNormal( iHmiObject );
                        editTypeCombo.Items.Add( tagEditData );
                    }
                    // Sets the initial enablement of the pattern and string-length controls from
                    // the new tag data's display type before anything is selected.
                    this.UpdateVisibility( tagEditData );
                }

                if( (supportedFields & FieldTypes.TextList) != 0 )
                {
                    TextListEditData textListEditData = new TextListEditData( iHmiObject );
                    editTypeCombo.Items.Add( textListEditData );
                }

                if( (supportedFields & FieldTypes.TextVariable) != 0 )
                {
                    PlaceHolderEditData textVariableTextEditData = new PlaceHolderEditData( iHmiObject );
                    editTypeCombo.Items.Add( textVariableTextEditData );
                }
                RegisterHelp();
            }
            catch( Exception ex )
            {
                // Errors are logged and swallowed, leaving the combo possibly only partly filled;
                // only OutOfMemoryException and StackOverflowException are rethrown, the same
                // pattern the other handlers in this class use.
                ErrorService.AddMessageToLogFile( this, ex );
                if( ex is OutOfMemoryException )
                    throw;

                if( ex is StackOverflowException )
                    throw;
            }
        }

        /// <summary>
        /// Returns Undefined for an empty handle, for an object that is not a service provider or
        /// for a missing data type service; otherwise maps the internal data type to a bucket, for
        /// example Struct_c and the signed bit arrays count as Int, Bitarr8_uc as UInt and
        /// BString_c as String.
        /// </summary>
        private TagDataType GetHandleType( HmiObjectHandle handle, IContext context )
        {
            TagDataType result = TagDataType.Undefined;
            if( !handle.IsEmpty )
            {
                IServiceProvider service = handle.GetHmiObject( context ) as IServiceProvider;
                if( service != null )
                {
                    IDataTypeInfoService tagManager = service.GetService( typeof( IDataTypeInfoService ) ) as IDataTypeInfoService;
                    if( tagManager != null )
                    {
                        switch( (InternalDataTypes)tagManager.InternalDataType )
                        {
                            case InternalDataTypes.Bitarr16_c:
                            case InternalDataTypes.Bitarr8_c:
                            case InternalDataTypes.Int16_c:
                            case InternalDataTypes.Int32_c:
                            case InternalDataTypes.Int8_c:
                            case InternalDataTypes.Struct_c:
                                {
                                    result = TagDataType.Int;
                                    break;
                                }

                            case InternalDataTypes.Bitarr8_uc:
                            case InternalDataTypes.UInt16_c:
                            case InternalDataTypes.UInt32_c:
                            case InternalDataTypes.UInt8_c:
                                {
                                    result = TagDataType.UInt;
                                    break;
                                }

                            case InternalDataTypes.BString_c:
                            case InternalDataTypes.String_c:
                                {
                                    result = TagDataType.String;
                                    break;
                                }

                            case InternalDataTypes.DateTime_c:
                                {
                                    result = TagDataType.DateTime;
                                    break;
                                }

                            case InternalDataTypes.Date_c:
                                {
                                    result = TagDataType.Date;
                                    break;
                                }
                            case InternalDataTypes.Float32_c:
                            case InternalDataTypes.Float64_c:
                                {
                                    result = TagDataType.Float;
                                    break;
                                }
                            case InternalDataTypes.Time_c:
                                {
                                    result = TagDataType.Time;
                                    break;
                                }
                            // Any internal type not listed above is treated as Float.
                            default:
                                {
                                    result = TagDataType.Float;
                                    break;
                                }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the newly picked tag into whichever tag or text list entry is selected; for
        /// formatted data the pattern is rechecked only when the tag's type bucket changes, so
        /// going from an Int16 to an Int32 tag keeps the pattern while going from Int16 to Float32
        /// triggers the check.
        /// </summary>
        private void tagControl_UIPropertyChanged( object sender, UITypePropertyChangedEventArgs args )
        {
            try
            {
                TagEditData tagEditData = this.editTypeCombo.SelectedItem as TagEditData;
                if( tagEditData != null )
                {
                    // Kept before the overwrite so the old and new type buckets can be compared.
                    HmiObjectHandle oldHandle = tagEditData.TagHandle;
                    tagEditData.TagHandle = (HmiObjectHandle)args.NewValue;
                    TagEditDataFormatted tagEditDataFormatted = this.editTypeCombo.SelectedItem as TagEditDataFormatted;
                    if( tagEditDataFormatted != null )
                    {
                        TagDataType oldTagDataType = GetHandleType( oldHandle, this.Context );
                        TagDataType newTagDataType = GetHandleType( tagEditData.TagHandle, this.Context );

                        if( oldTagDataType != newTagDataType )
                        {
                            bool checkSucessful = false;
                            // Only Binary, Hex and Decimal patterns are checked; for any other
                            // display type checkSucessful stays false, so a change of bucket
                            // always resets the pattern to its default.
                            switch( tagEditDataFormatted.DisplayType )
                            {
                                case DisplayTypes.Binary:
                                    checkSucessful = FormattedTextChecker.CheckFormatPatternBinary( tagEditData.TagHandle, this.Context, tagEditDataFormatted.FormatPattern );
                                    break;
                                case DisplayTypes.Hex:
                                    checkSucessful = FormattedTextChecker.CheckFormatPatternHex( tagEditData.TagHandle, this.Context, tagEditDataFormatted.FormatPattern );
                                    break;
                                case DisplayTypes.Decimal:
                                    checkSucessful = FormattedTextChecker.CheckFormatPatternDecimal( tagEditData.TagHandle, this.Context, tagEditDataFormatted.FormatPattern );
                                    break;
                            }
                            if( !checkSucessful )
                            {
                                // The new handle is already stored, so the default is chosen for
                                // the new tag's type.
                                SetDefaultValueFormatPattern( tagEditDataFormatted );
                            }
                        }
                    }
                }
                else
                {
                    TextListEditData textListEditData = this.editTypeCombo.SelectedItem as TextListEditData;
                    if( textListEditData != null )
                    {
                        textListEditData.TagHandle = (HmiObjectHandle)args.NewValue;
                    }
                }
            }
            catch( Exception ex )
            {
                ErrorService.AddMessageToLogFile( this, ex );
                if( ex is OutOfMemoryException )
                    throw;

                if( ex is StackOverflowException )
                    throw;
            }

            // Runs even after a swallowed exception so the panel reflects whatever was written.
            this.templateUIEditorHost.RefreshForm();
        }

        /// <summary>
        /// On ButtonSupport close editor we store the object into the selection box
        /// </summary>
        private void SetEditObject( object obj )
        {
            // Set before any combo change so checkbox events raised during loading are recognised,
            // and cleared in finally so an exception cannot leave it set.
            this.inSetEditObject = true;
            try
            {
                object selectedObj = null;
                // Matching is by class name, so an incoming TextListEditData replaces the text
                // list entry whatever its contents.
                int index = GetObjectIndex( obj );
                if( index != -1 )
                {
                    // Replacing the item keeps the combo holding the caller's object; selecting it
                    // can raise SelectedIndexChanged, which also initializes it and shows it in
                    // the panel.
                    this.editTypeCombo.Items[index] = obj;
                    this.editTypeCombo.SelectedIndex = index;
                    selectedObj = obj;
                }
                else if( this.editTypeCombo.Items.Count > 0 )
                {
                    this.editTypeCombo.SelectedIndex = 0;
                    selectedObj = this.editTypeCombo.SelectedItem;
                }

                // Initialization is repeated here because SelectedIndexChanged may not fire when
                // the index is already selected, so limits and filters are applied on every
                // assignment.
                if( selectedObj is TagEditData )
                {
                    TagEditData tagEditData = (TagEditData)selectedObj;
                    this.InitTagEditData( tagEditData );
                    this.UpdateVisibility( tagEditData );
                }
                if( selectedObj is TextListEditData )
                {
                    TextListEditData textListEditData = (TextListEditData)selectedObj;
                    this.InitTextListEditData( textListEditData );
                }
                // Null when the combo is empty, in which case Value also returns null.
                this.templateUIEditorHost.SelectedObject = selectedObj;
            }
            catch( Exception ex )
            {
                ErrorService.AddMessageToLogFile( this, ex );
                if( ex is OutOfMemoryException )
                    throw;

                if( ex is StackOverflowException )
                    throw;
            }
            finally
            {
                this.inSetEditObject = false;
            }
        }

        private void InitTextListEditData( TextListEditData textListEditData )
        {
            // Text lists get a filter built with the default display type and the text-list flag
            // set, regardless of any display type chosen for the tag entry.
            textListEditData.TagFilter = GetMemberFilter( default( DisplayTypes ), true );
            textListEditData.Maximum = this.MaxFieldLength;
            textListEditData.Minimum = this.MinFieldLength;
        }

        private void InitTagEditData( TagEditData tagEditData )
        {
            // Limits are copied before the filter is built from the entry's current display type;
            // a later display type change rebuilds the filter in OnDisplayTypePropertyChanged.
            tagEditData.Maximum = this.MaxFieldLength;
            tagEditData.Minimum = this.MinFieldLength;
            tagEditData.TagFilter = GetMemberFilter( tagEditData.DisplayType, false );
        }


        /// <summary>
        /// Returns tagmanager associated with this variable
        /// </summary>
        protected IHmiTagManager TagManager
        {
            get
            {
                // Asks Context for the manager host and indexes it by TypeResolver.Tag; the result
                // is null when the host is missing or that entry is not a tag manager.
                IManagerHost mgr = Context.GetService( typeof( IManagerHost ) ) as IManagerHost;
                IHmiTagManager tagmgr = null;

                if( mgr != null )
                    tagmgr = mgr[TypeResolver.Tag] as IHmiTagManager;

                return tagmgr;
            }
        }


        /// <summary>
        /// Find index of objTypeName in comboBox's list.
        /// </summary>
        private int GetObjectIndex( object obj )
        {
            // Compares only the simple type Name and returns the first match; null or an unknown
            // class gives -1.
            if( obj != null )
            {
                Type type = obj.GetType();

                for( int i = 0; i < this.editTypeCombo.Items.Count; i++ )
                {
                    Type cmp = this.editTypeCombo.Items[i].GetType();
                    if( string.Compare( type.Name, cmp.Name ) == 0 )
                        return i;
                }
            }
            return -1;          // Not found
        }



        #region IAdvancedDropDownHolderSupport Members

        public override object Value
        {
            get
            {
                // Returns the panel's current object, which is the live edit data the handlers
                // have been changing, not a copy.
                return templateUIEditorHost.SelectedObject;
            }
            set
            {
                // All assignments go through SetEditObject so limits, filters and visibility are
                // applied.
                this.SetEditObject( value );
            }
        }

        /// <summary>
        /// On ButtonSupport close editor we store the object into the selection box
        /// </summary>
        void IAdvancedDropDownHolderSupport.OnOK()
        {
            // Confirmation only raises the value-changed event; the edits were already written
            // into the edit data by the handlers.
            RaiseValueChangedEvent( this, new EventArgs() );
        }

        /// <summary>
        /// Cancel the operation
        /// </summary>
        void IAdvancedDropDownHolderSupport.OnCancel()
        {
            // Only records that cancel was pressed; Value and the edit data stay as the handlers
            // left them.
            advancedButtonSupportCancelPressed = true;
        }

        bool IAdvancedDropDownHolderSupport.ButtonSupport
        {
            get
            {
                // True once InitializeCustom has started, false only if the constructor stops
                // before it.
                return advancedButtonSupport;
            }
        }

        bool IAdvancedDropDownHolderSupport.SupportUserResize
        {
            get
            {
                // Always false as set in the constructor, so the holder does not let the user
                // resize.
                return bResizeSupported;
            }
        }

        Size IAdvancedDropDownHolderSupport.MinSize
        {
            get
            {
                // Delegates to the override below, 200 by 80.
                return OnGetMinimumEditorSize();
            }
        }

        Size IAdvancedDropDownHolderSupport.MaxSize
        {
            get
            {
                // Delegates to the override below, 300 by 100.
                return OnGetMaximumEditorSize();
            }
        }

        protected override Size OnGetMinimumEditorSize()
        {
            return new Size( 200, 80 );
        }

        protected override Size OnGetMaximumEditorSize()
        {
            return new Size( 300, 100 );
        }


        /// <summary>
        /// For a text object the manager is taken from ManagerHost by the parent's type, otherwise
        /// the object's own manager is used; the "FieldTagFilter" is requested with the display
        /// type and text-list flag, and null is returned when there is no object or manager or when
        /// building the filter fails.
        /// </summary>
        protected IHmiObjectMemberSelector GetMemberFilter( DisplayTypes displayType, bool bTextList )
        {
            IHmiObjectMemberSelector memberSelector = null;

            try
            {
                if( iHmiObject != null )
                {
                    IHmiObjects iHmiObjects = null;

                    if( iHmiObject.HmiType == TypeResolver.TextObject )
                        iHmiObjects = iHmiObject.ManagerHost[iHmiObject.Parent.HmiType];
                    else
                        iHmiObjects = iHmiObject.Manager;

                    if( iHmiObjects != null )
                        memberSelector = iHmiObjects.GetMemberSelectorFilter( "FieldTagFilter", new object[] { displayType, bTextList } ) as IHmiObjectMemberSelector;
                }
            }
            catch( Exception ex )
            {
                ErrorService.AddMessageToLogFile( this, ex );
                if( ex is OutOfMemoryException )
                    throw;

                if( ex is StackOverflowException )
                    throw;
            }

            return memberSelector;
        }

        /// <summary>
        /// Uses the same manager lookup as GetMemberFilter and asks for a "TagFieldValidFilter";
        /// the tag counts as valid only when the tag manager supports data access and exactly one
        /// object matches, so zero or several matches give false.
        /// </summary>
        protected bool ValidateTagHandle( HmiObjectHandle tagHandle, DisplayTypes displayTypes )
        {
            bool res = false;
            if( iHmiObject != null )
            {
                IHmiObjects iHmiObjects = null;

                if( iHmiObject.HmiType == TypeResolver.TextObject )
                    iHmiObjects = iHmiObject.ManagerHost[iHmiObject.Parent.HmiType];
                else
                    iHmiObjects = iHmiObject.Manager;

                if( iHmiObjects != null )
                {
                    IHmiObjectMemberSelector memberSelector = iHmiObjects.GetMemberSelectorFilter( "TagFieldValidFilter", new object[] { tagHandle, displayTypes, false } ) as IHmiObjectMemberSelector;
                    if( this.TagManager is IHmiObjectManagerDataAccess )
                        res = ( (IHmiObjectManagerDataAccess)this.TagManager ).GetObjectCount( memberSelector ) == 1;
                }
            }
            return res;
        }
        #endregion IAdvancedDropDownHolderSupport Members

        #region private helpers

        /// <summary>
        /// True once InitializeCustom has started; reported through ButtonSupport.
        /// </summary>
        bool advancedButtonSupport;
        /// <summary>
        /// Reported through SupportUserResize; set to false in the constructor.
        /// </summary>
        bool bResizeSupported;
        /// <summary>
        /// Set by OnCancel.
        /// </summary>
        bool advancedButtonSupportCancelPressed;

        // event handlers
        private void editTypeCombo_SelectedIndexChanged( object sender, System.EventArgs e )
        {
            // Initializes whichever edit data was picked, shows it in the panel, and in the
            // pattern modes moves the tag row depending on whether a tag entry is selected.
            bool istagEditData = false;
            TagEditData tagEditData = this.editTypeCombo.SelectedItem as TagEditData;
            if( tagEditData != null )
            {
                istagEditData = true;
                this.InitTagEditData( tagEditData );
            }

            TextListEditData textListEditData = this.editTypeCombo.SelectedItem as TextListEditData;
            if( textListEditData != null )
            {
                this.InitTextListEditData( textListEditData );
            }
            this.templateUIEditorHost.SelectedObject = this.editTypeCombo.SelectedItem;

            // Normal mode keeps the designer positions; only the pattern modes relocate the tag
            // row and checkbox.
            if( formatType.Equals( FormatType.FormatPattern ) || formatType.Equals( FormatType.FormatPatternControlTag ) )
            {
                this.checkboxControlTagActive.Visible = false;
                // With this offset the tag row moves from y 112 to 157 and, in control-tag mode,
                // the checkbox from 137 to 182, which still fits the 210 height set for that mode.
                int upperControlsToogleDist = 45; // verschieden Buttons werden angezeigt; 
                if( istagEditData )
                {
                    if( formatType.Equals( FormatType.FormatPattern ) )
                    {
                        this.tagLabel.Location = new Point( 22, 112 + upperControlsToogleDist );
                        this.tagControl.Location = new Point( 108, 112 + upperControlsToogleDist );
                        this.checkboxControlTagActive.Visible = false;
                        this.Refresh();
                    }
                    else
                    {
                        this.tagLabel.Location = new Point( 22, 112 + upperControlsToogleDist );
                        this.tagControl.Location = new Point( 108, 112 + upperControlsToogleDist );
                        this.checkboxControlTagActive.Location = new Point( 108, 137 + upperControlsToogleDist );
                        this.checkboxControlTagActive.Visible = true;
                        this.Refresh();
                    }
                }
                else
                {
                    // Non-tag entries put the tag row back at the designer position; the checkbox
                    // stays hidden from the assignment above.
                    this.tagLabel.Location = new Point( 22, 112 );
                    this.tagControl.Location = new Point( 108, 112 );
                    this.Refresh();
                }
            }
        }

        private void OnFormatPatternPropertyChanged( object sender, UITypePropertyChangedEventArgs args )
        {
            try
            {
                // Writes the edited pattern text into the selected formatted tag data; failures
                // are logged and swallowed like the other handlers.
                TagEditDataFormatted tagEditDataFormatted = this.editTypeCombo.SelectedItem as TagEditDataFormatted;
                tagEditDataFormatted.FormatPattern = (String)args.NewValue;
            }
            catch( Exception ex )
            {
                ErrorService.AddMessageToLogFile( this, ex );
                if( ex is OutOfMemoryException )
                    throw;

                if( ex is StackOverflowException )
                    throw;
            }

            // Runs even after a swallowed exception so the panel shows the stored pattern.
            this.templateUIEditorHost.RefreshForm();
        }

        private void OnDisplayTypePropertyChanged( object sender, UITypePropertyChangedEventArgs args )
        {
            try
            {
                // The filter is built for the new display type before the entry is changed, so
                // validation, filter and type all refer to the same new value.
                IHmiObjectMemberSelector memberSelector = GetMemberFilter( (DisplayTypes)args.NewValue, false );
                TagEditData tagEditData = this.editTypeCombo.SelectedItem as TagEditData;
                if( tagEditData != null )
                {
                    // Validated against the new display type; a tag that does not match exactly
                    // once is cleared rather than kept with an incompatible type.
                    if( !ValidateTagHandle( tagEditData.TagHandle, (DisplayTypes)args.NewValue ) )
                    {
                        tagEditData.TagHandle = HmiObjectHandle.Empty;
                    }

                    tagEditData.TagFilter = memberSelector;
                    DisplayTypes oldDisplayType = tagEditData.DisplayType;
                    tagEditData.DisplayType = (DisplayTypes)args.NewValue;

                    TagEditDataFormatted tagEditDataFormatted = this.editTypeCombo.SelectedItem as TagEditDataFormatted;
                    // The pattern is reset only on an actual change, so Decimal to Hex with an
                    // Int16 tag gives DefaultValueHexadecimal while re-picking Decimal keeps the
                    // user's pattern.
                    if( oldDisplayType != tagEditData.DisplayType && tagEditDataFormatted != null )
                    {
                        this.SetDefaultValueFormatPattern( tagEditDataFormatted );
                    }

                    this.UpdateVisibility( tagEditData );
                }

                // Reassigned so the panel picks up the changed filter, handle and type before
                // refreshing.
                this.templateUIEditorHost.SelectedObject = this.editTypeCombo.SelectedItem;
                this.templateUIEditorHost.RefreshForm();
            }
            catch( Exception ex )
            {
                ErrorService.AddMessageToLogFile( this, ex );
                if( ex is OutOfMemoryException )
                    throw;

                if( ex is StackOverflowException )
                    throw;
            }
        }

        /// <summary>
        /// Sets the default pattern for the current display type; Decimal gives
        /// DefaultValueDecimalInt for Int and UInt tags even in control-tag mode, otherwise
        /// DefaultValueControlTag when control-tag mode is on and DefaultValueDecimalFloat when it
        /// is off; display types not listed leave the pattern unchanged.
        /// </summary>
        private void SetDefaultValueFormatPattern( TagEditDataFormatted tagEditDataFormatted )
        {
            switch( tagEditDataFormatted.DisplayType )
            {
                case DisplayTypes.Decimal:
                    {
                        // Uses the context of the edit data's referred object rather than this
                        // control's Context.
                        TagDataType tagDataType = GetHandleType( tagEditDataFormatted.TagHandle, tagEditDataFormatted.ReferredObject.Context );
                        if( tagDataType == TagDataType.Int || tagDataType == TagDataType.UInt )
                        {
                            tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueDecimalInt;
                            break;
                        }
                        if( tagEditDataFormatted.ControlTagActive )
                        {
                            tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueControlTag;
                            break;
                        }

                        tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueDecimalFloat;
                        break;
                    }

                case DisplayTypes.Binary:
                    {
                        tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueBinary;
                        break;
                    }

                case DisplayTypes.Hex:
                    {
                        tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueHexadecimal;
                        break;
                    }
                case DisplayTypes.String:
                    {
                        tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueString;
                        break;
                    }

                case DisplayTypes.Date:
                    {
                        tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueDate;
                        break;
                    }
                case DisplayTypes.DateTime:
                    {
                        tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueDateTime;
                        break;
                    }
                case DisplayTypes.Time:
                    {
                        tagEditDataFormatted.FormatPattern = TagEditDataFormatted.DefaultValueTime;
                        break;
                    }
            }
        }

        private void UpdateVisibility( TagEditData tagEditData )
        {
            TagEditDataFormatted tagEditDataFormatted = tagEditData as TagEditDataFormatted;
            // Numeric types enable only the pattern field, String only the string length, date and
            // time types neither; any other display type leaves both as they were.
            switch( tagEditData.DisplayType )
            {
                case DisplayTypes.Decimal:
                case DisplayTypes.Hex:
                case DisplayTypes.Binary:
                    {
                        this.formattedTextControl.Enabled = true;
                        this.stringFieldLengthControl.Enabled = false;
                        break;
                    }

                case DisplayTypes.String:
                    {
                        this.formattedTextControl.Enabled = false;
                        this.stringFieldLengthControl.Enabled = true;
                        break;
                    }

                case DisplayTypes.Date:
                case DisplayTypes.Time:
                case DisplayTypes.DateTime:
                    {
                        this.formattedTextControl.Enabled = false;
                        this.stringFieldLengthControl.Enabled = false;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            if( tagEditDataFormatted != null )
            {

                // Setting Checked can raise CheckedChanged, which is why SetEditObject guards this
                // call with inSetEditObject; the tag picker is disabled while control-tag mode is
                // on.
                if( tagEditDataFormatted.ControlTagActive )
                {
                    this.tagControl.Enabled = false;
                    this.checkboxControlTagActive.Checked = true;
                }
                else
                {
                    this.checkboxControlTagActive.Checked = false;
                    this.tagControl.Enabled = true;
                }

            }
        }
        #endregion private helpers
    }
    #endregion FormattedTextDropDown
}
