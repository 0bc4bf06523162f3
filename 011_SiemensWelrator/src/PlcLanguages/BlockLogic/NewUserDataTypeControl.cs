/*
 * Builds the body of a dialog for creating a new data type: a structured type and, when software
 * units are supported, a named value type with a base type and a document name derived from the
 * entered name. The constructor first creates and lays out the controls, then fills in texts and
 * icons and restores whichever kind was chosen last. Init later copies checkbox, palette,
 * namespace and name state from the owning form. Button_Click switches kinds by showing and hiding
 * control groups. The Leave, GotFocus and OK handlers validate the name, namespace and document
 * name and report problems through one shared rollout tip. OK writes the values back to the owning
 * form and sets its DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.NCPaintSupport;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Platform.DOLInternal.Types;
using Siemens.Welrator.Lang.PMSpSharedServices;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Button = Siemens.Automation.UI.Controls.Button;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using GroupBox = Siemens.Automation.UI.Controls.GroupBox;
using Label = Siemens.Automation.UI.Controls.Label;
using LinkLabel = Siemens.Automation.UI.Controls.LinkLabel;
using Panel = Siemens.Automation.UI.Controls.Panel;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using JetBrains.Annotations;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Most state lives on the owning form (names, checkbox states, LastSelectedButton 0 for
  /// structured and 1 for named value), while m_ActiveButton tracks the kind currently shown here.
  /// </summary>
  internal class NewUserDataTypeControl : UserControl
  {
    #region Attributes

    /// <summary>
    /// Help targets for the "more" link label; OnUDTIconSelected and InitializeNVT pick between
    /// these two depending on the selected kind.
    /// </summary>
    private const string m_udtHelpFileId = "oh-hlp:ProgDatentypen/1";
    private const string m_nvtHelpFileId = "oh-hlp:ProgDatentypen/2";
    /// <summary>
    /// Help targets attached to the document-name and base-type tooltips built in
    /// InitializeComponent.
    /// </summary>
    private const string m_DocumentNameTooltip = "oh-hlp:CTUnits/16";
    private const string m_BaseTypeTooltip = "oh-hlp:CTUnits/17";

    private Panel panelName;
    private TextBox textBoxName;
    private Label labelName;
    private TextBox textBoxNamespace;
    private Label labelNamespace;
    private Panel panelTypeSelector;
    private GroupBox groupBoxTypeSelector;
    private GroupBox groupBoxDetails;
    private Label labelFailSafe;
    private CheckBox checkBoxFUdt;
    private GroupBox groupBoxDetailsIcon;
    private GraphicsContainer graphUdt;
    private GraphicsContainer graphFUdt;
    private Label labelDetailDescr;
    private Label nvtLabelDetailDescr;
    private TextBox textBoxDetailsContent;
    private TextBox nvtTextBoxDetailsContent;
    private Palette paletteAddInfos;
    private Panel panelChild;
    private TextBox textBoxComment;
    private Label labelComment;
    private TextBox textBoxTitle;
    private Label labelTitle;
    private TextBox textBoxDocumentName;
    private Label labelDocumentName;
    private Label labelBaseType;
    private Panel panelButtons;
    private Button buttonCancel;
    private Button buttonOK;
    private CheckBox checkBoxOpenEditor;
    private LinkLabel moreLinkLabel;

    private ITipInfoProvider m_TipInfoProvider;
    private readonly NewUserDataType m_ParentForm;
    private RolloutInfo m_RolloutTipInfo;
    private IconicButton m_ActiveButton;
    /// <summary>
    /// Created only when the owning form reports software-unit support; otherwise it stays null and
    /// only the structured-type button exists.
    /// </summary>
    private IconicButton m_IconicButtonNVT;  // Unstructured Data Type: (Create Named Value Type)
    private IconicButton m_IconicButtonUDT; // Structured Data Type: (Create User Data Type)
    private Label labelAccess;
    private Label nvtLabelAccess;
    private ComboBox m_ComboBoxBaseType;
    private CheckBox checkBoxPublished;
    private CheckBox checkBoxNvtPublished;

    /// <summary>
    /// Checked against the upper-cased name in ValidateWindowsReservedKeywords. It rejects the
    /// listed reserved device names (alone or followed by an extension), names starting with a dot,
    /// and the excluded punctuation characters. It allows runs of spaces only between non-space
    /// parts, so leading or trailing spaces fail.
    /// </summary>
    private static string m_RegexToValidate = @"^(?!^(PRN|AUX|CLOCK\$|NUL|CON|COM\d|LPT\d|\..*)(\..+)?$)[^ \/:*?""""<>|]+([ ]+[^ \/:*?""<>|]+)*$";
    /// <summary>
    /// These messages start empty and receive their localized texts in InitialiazeGui;
    /// UdtNameValidation and CheckTextBoxValue hand them to the tooltip.
    /// </summary>
    MultiLanguageString m_MsgNameInvalid = string.Empty;
    MultiLanguageString m_MsgBlockNameExist = string.Empty;
    MultiLanguageString m_MsgNameEmpty = string.Empty;
    /// <summary>
    /// Background colors for textBoxName in UdtNameValidation; m_ColorCntrl is the grey fill of the
    /// group boxes and the read-only description boxes.
    /// </summary>
    private readonly Color m_ColorOK = Color.White;
    private readonly Color m_ColorError = ThemeManager.Instance.GetTheme().Color.GridErrorInput;
    private readonly Color m_ColorCntrl = Color.FromArgb(0xCC, 0xCC, 0xCC);

    private readonly ImageResourceManager m_ImageResourceManager = new ImageResourceManager();
    private readonly List<IconicButton> m_TypeButtons = new List<IconicButton>();
    /// <summary>
    /// Index into the base-type list filled by FillSupportedDatatypes. With the order Byte, Word,
    /// DWord, LWord, Int, DInt the default 5 selects DInt. It is overwritten by each committed
    /// combo selection and reapplied whenever the named value view is shown.
    /// </summary>
    private int m_DefaultIndexOfSelectedBaseType = 5;

    /// <summary>
    /// Appended to the entered name to form the document name, e.g. "Speed" becomes "Speed.nvt".
    /// </summary>
    private string fileExtentionForNVT = ".nvt";

    #region Events

    /// <summary>
    /// Raised with the new bottom edge of the button panel so the hosting dialog can resize to fit
    /// when the palette expands or collapses.
    /// </summary>
    public delegate void ChangeDialogHeightEventHandler(int height);

    public event ChangeDialogHeightEventHandler ChangeDialogHeight;

    #endregion
    #endregion

    #region Constructor

    /// <summary>
    /// The parent must be stored before InitializeComponent, because that method reads the parent's
    /// support flags and size. InitialiazeGui then fills texts and icons into the controls that
    /// InitializeComponent created, so the two calls cannot swap order.
    /// </summary>
    internal NewUserDataTypeControl(NewUserDataType parentForm)
    {
      if (parentForm == null)
      {
        throw new ArgumentNullException(nameof(parentForm));
      }

      m_ParentForm = parentForm;
      this.InitializeComponent();
      this.InitialiazeGui();
    }

    #endregion

    #region Implementation of IDisposable

    /// <summary>
    /// Only the image manager is tied to the disposing flag. The link label is unregistered from
    /// the tip provider before either of them is disposed, and the fields are then cleared.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_ImageResourceManager.Dispose();
      }

      m_TipInfoProvider.Unregister(moreLinkLabel);

      moreLinkLabel.Dispose();
      moreLinkLabel = null;
      m_TipInfoProvider.Dispose();
      m_TipInfoProvider = null;
      base.Dispose(disposing);
    }

    #endregion

    #region public methodes

    /// <summary>
    /// Called after construction to pull persisted dialog state from the owning form. Each
    /// assignment is guarded by an inequality check, so CheckedChanged handlers fire only when a
    /// value really differs.
    /// </summary>
    public void Init()
    {
      if (paletteAddInfos.Collapsed != m_ParentForm.PaletteCollapsed)
      {
        paletteAddInfos.Collapsed = m_ParentForm.PaletteCollapsed;
        // The collapse handler is invoked directly so the button panel position and dialog height
        // are recomputed for the restored palette state.
        paletteAddInfos_CollapsedChanged(null, EventArgs.Empty);
      }

      if (checkBoxOpenEditor.Checked != m_ParentForm.CheckBoxAddAndOpenChecked)
      {
        checkBoxOpenEditor.Checked = m_ParentForm.CheckBoxAddAndOpenChecked;
      }

      if (checkBoxFUdt.Checked != m_ParentForm.CheckBoxFailSafeChecked)
      {
        this.checkBoxFUdt.Checked = m_ParentForm.CheckBoxFailSafeChecked;
      }
      if (textBoxNamespace != null)
      {
        this.textBoxNamespace.Text = m_ParentForm.UdtNamespace;
      }

      // ParentForm here is the hosting WinForms form, not m_ParentForm; wiring AcceptButton and
      // CancelButton lets Enter and Escape reach the OK and Cancel handlers.
      if (ParentForm != null)
      {
        ParentForm.AcceptButton = buttonOK;
        ParentForm.CancelButton = buttonCancel;
      }

      SetIconForKindOfUdt(checkBoxFUdt.Checked);

      var useFailsafeVisibility = m_ParentForm.IsSafetySupported;

      this.labelFailSafe.Visible = useFailsafeVisibility;
      this.checkBoxFUdt.Enabled = useFailsafeVisibility;
      this.checkBoxFUdt.Visible = useFailsafeVisibility;
      this.groupBoxDetailsIcon.Visible = useFailsafeVisibility;

      var useSwUnitVisibility = m_ParentForm.IsSwUnitSupported;
      this.labelAccess.Visible = useSwUnitVisibility;
      this.checkBoxPublished.Enabled = useSwUnitVisibility;

      // Named value mode hides the fail-safe controls and shows the stored named value name
      // instead of the structured-type name.
      if (m_ParentForm.LastSelectedButton == 1 && m_ParentForm.IsSafetySupported)
      {
        this.checkBoxNvtPublished.Visible = useSwUnitVisibility;
        this.checkBoxNvtPublished.Enabled = useSwUnitVisibility;
        this.checkBoxFUdt.Visible = false;
        this.labelFailSafe.Visible = false;
        this.groupBoxDetailsIcon.Visible = false;
        this.textBoxName.Text = m_ParentForm.NvtName;
      }

      if(m_ParentForm.LastSelectedButton == 0)
      {
        this.checkBoxPublished.Visible = useFailsafeVisibility;
        this.checkBoxPublished.Visible = useSwUnitVisibility;
        this.textBoxName.Text = m_ParentForm.UdtName;
        this.labelAccess.Visible = true;
      }

      if(m_ParentForm.LastSelectedButton == 1)
      {
        this.checkBoxNvtPublished.Visible = useSwUnitVisibility;
        this.checkBoxNvtPublished.Enabled = useSwUnitVisibility;
        this.nvtLabelAccess.Visible = true;
        this.labelAccess.Visible = false;
        this.textBoxName.Text = m_ParentForm.NvtName;
      }
    }


    #endregion
    #region private methodes

    /// <summary>
    /// Raises ChangeDialogHeight only when a handler is subscribed.
    /// </summary>
    private void OnChangeDialogHeight(int height)
    {
      if (ChangeDialogHeight != null)
      {
        ChangeDialogHeight.Invoke(height);
      }
    }

    #endregion
    #region Form EventHandler
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      if (m_ParentForm != null)
        m_ParentForm.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Nothing is written back unless every validation in TriggerNameValidation passes; in that
    /// case the dialog stays open and the tooltip shows the problem. Names are trimmed before
    /// storing, while title and comment are stored exactly as typed.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
      if (TriggerNameValidation())
      {
        if (textBoxNamespace != null)
        {
          m_ParentForm.UdtNamespace = textBoxNamespace.Text.Trim();
        }
        if (m_ActiveButton != null)
        {
          if (m_ActiveButton == m_IconicButtonUDT)
          {
            m_ParentForm.UdtName = textBoxName.Text.Trim();
            m_ParentForm.UdtTitle = textBoxTitle.Text;
            m_ParentForm.UdtComment = textBoxComment.Text;
          }
          else if (m_ActiveButton == m_IconicButtonNVT)
          {
            this.nvtLabelAccess.Visible = true;
            // Example: the name " Speed " is stored as NvtName "Speed" with DocumentName
            // "Speed.nvt", and BaseType takes the combo's displayed text.
            m_ParentForm.DocumentName = textBoxName.Text.Trim() + fileExtentionForNVT;
            m_ParentForm.NvtName = textBoxName.Text.Trim();
            m_ParentForm.BaseType = m_ComboBoxBaseType.Text;
          }
          // Records which kind was confirmed so the next dialog instance reopens on it through
          // SelectIconicButton and Init.
          SetButtonId(m_ActiveButton);
        }
        else
        {
          m_ParentForm.UdtName = textBoxName.Text.Trim();
          m_ParentForm.UdtTitle = textBoxTitle.Text;
          m_ParentForm.UdtComment = textBoxComment.Text;
        }
        m_ParentForm.DialogResult = DialogResult.OK;
      }
    }

    /// <summary>
    /// Stores the committed index so OnNVTIconSelected can reselect it and pushes the item's text
    /// to the owning form right away. SelectionChangeCommitted fires for user choices, not for
    /// programmatic SelectedIndex changes.
    /// </summary>
    private void comboBoxBaseType_SelectionChangeCommitted(object sender, EventArgs e)
    {
      m_DefaultIndexOfSelectedBaseType = (sender as Siemens.Automation.UI.Controls.ComboBox).SelectedIndex;
      m_ParentForm.BaseType = m_ComboBoxBaseType.Items[m_DefaultIndexOfSelectedBaseType].ToString();
    }
    /// <summary>
    /// Maps the button to the 0/1 code stored on the owning form. For the named value button the
    /// Click handler is removed and re-added, which leaves it subscribed exactly once.
    /// </summary>
    private void SetButtonId(IconicButton m_ActiveButton)
    {
      if (m_ActiveButton == m_IconicButtonUDT)
      {
        m_ParentForm.LastSelectedButton = 0;
      }
      else if (m_ActiveButton == m_IconicButtonNVT)
      {
        m_ParentForm.LastSelectedButton = 1;
        m_IconicButtonNVT.Click -= new EventHandler(this.Button_Click);
        m_IconicButtonNVT.Click += new EventHandler(this.Button_Click);
      }
    }
    /// <summary>
    /// Height starts as the palette header and adds the container when expanded. Example: a 20 px
    /// header with the 30 px container gives 50, so the button panel moves to 351 + 50 + 2 = 403.
    /// The collapsed state is also saved on the owning form.
    /// </summary>
    private void paletteAddInfos_CollapsedChanged(object sender, EventArgs e)
    {
      int height = paletteAddInfos.HeaderHeight;

      m_ParentForm.PaletteCollapsed = paletteAddInfos.Collapsed;

      if (!paletteAddInfos.Collapsed)
      {
        height += paletteAddInfos.ContainerHeight;
        paletteAddInfos.Height = height;
      }

      // Sets location for panelButtons
      panelButtons.Location = new Point(0, paletteAddInfos.Top + height + 2);

      this.OnChangeDialogHeight(panelButtons.Bottom);
    }

    private void checkBoxFUdt_CheckedChanged(object sender, System.EventArgs e)
    {
      m_ParentForm.CheckBoxFailSafeChecked = checkBoxFUdt.Checked;
      SetIconForKindOfUdt(checkBoxFUdt.Checked);
    }

    private void checkBoxOpenEditor_CheckedChanged(object sender, System.EventArgs e)
    {
      m_ParentForm.CheckBoxAddAndOpenChecked = checkBoxOpenEditor.Checked;
    }


    /// <summary>
    /// Validation is skipped once the dialog result is Cancel, so closing the dialog does not pop
    /// up error tips while focus moves.
    /// </summary>
    private void textBoxName_GotFocus(object sender, System.EventArgs e)
    {
      if ((m_ParentForm != null) && (m_ParentForm.DialogResult == DialogResult.Cancel))
        return;

      ValidateTextBoxName();
    }

    private void textBoxDocumentName_GotFocus(object sender, System.EventArgs e)
    {
      IsValidDocumentName();
    }

    private void textBoxNameSpace_GotFocus(object sender, System.EventArgs e)
    {
      if ((m_ParentForm != null) && (m_ParentForm.DialogResult == DialogResult.Cancel))
        return;

      ValidateTextBoxNamespace();
    }

    private void textBox_GotFocus(object sender, System.EventArgs e)
    {
      if ((m_ParentForm != null) && (m_ParentForm.DialogResult == DialogResult.Cancel))
        return;

      TriggerNameValidation();
    }

    /// <summary>
    /// The document name is refreshed from the raw name even when validation fails. The
    /// namespace-aware and document-name checks run only for a valid name, to avoid stacking a
    /// second error on top of the first.
    /// </summary>
    private void textBoxName_Leave(object sender, System.EventArgs e)
    {
      bool isValid = ValidateTextBoxName();
      textBoxDocumentName.Text = textBoxName.Text + fileExtentionForNVT;
      if (isValid)
      {
        ValidateEntityNameWithNamespace();
        IsValidDocumentName();
      }
    }

    private void textBoxNameSpace_Leave(object sender, System.EventArgs e)
    {
      ValidateTextBoxNamespace();
    }

    private void textBox_Leave(object sender, System.EventArgs e)
    {
      TriggerNameValidation();
    }

    private void TextBoxNamePartsValidating(object sender, CancelEventArgs e)
    {
    }

    /// <summary>
    /// Checks run in order: name, then namespace only if the name passed, then the document name
    /// only in named value mode. Each check updates its own tooltip and colors, so the last failing
    /// check decides which message stays visible.
    /// </summary>
    public bool TriggerNameValidation()
    {
      bool namesAreValid = ValidateTextBoxName();
      textBoxDocumentName.Text = textBoxName.Text + fileExtentionForNVT;

      if (textBoxNamespace != null && namesAreValid)
      {
        namesAreValid &= ValidateTextBoxNamespace();
      }

      if ((m_ActiveButton == m_IconicButtonNVT) && !IsValidDocumentName())
      {
        return false;
      }

      return namesAreValid;
    }

    /// <summary>
    /// Validates the text of textBoxName but reports on textBoxDocumentName. The format check runs
    /// before the length check, so an over-long name that also breaks the format shows only the
    /// format error. A name of 125 characters fits the text box limit but exceeds c_MaxLength (124)
    /// and fails here.
    /// </summary>
    private bool IsValidDocumentName()
    {
      bool isValid = ValidateWindowsReservedKeywords(textBoxName.Text);

      if (!isValid)
      {
        string c_reservedKeywordsErrorFeedbackResourceId = "DocumentName_NoValidNameFormat";
        MultiLanguageString errorMessage = new MultiLanguageString(c_reservedKeywordsErrorFeedbackResourceId, @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic");
        DisplayErrorToolTip(errorMessage, textBoxDocumentName);
        textBoxDocumentName.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
      }
      else if (textBoxName.Text.Length > c_MaxLength)
      {
        string c_lengthErrorFeedbackResourceId = "BL_INVALID_CHARACTERS_LIMIT";
        MultiLanguageString errorMessage = new MultiLanguageString(c_lengthErrorFeedbackResourceId, @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic", c_MaxLength);
        DisplayErrorToolTip(errorMessage, textBoxDocumentName);
        textBoxDocumentName.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
        isValid = false;
      }
      else
      {
        RemoveErrorToolTip(textBoxDocumentName);
        textBoxDocumentName.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
      }

      return isValid;
    }

    /// <summary>
    /// Null or empty input is invalid. Upper-casing with the current culture makes the
    /// reserved-name check case-insensitive, e.g. "con" becomes "CON" and is rejected.
    /// </summary>
    private bool ValidateWindowsReservedKeywords(string documentName)
    {
      bool isValid = false;

      if (!string.IsNullOrEmpty(documentName))
      {
        documentName = documentName.ToUpper(CultureInfo.CurrentCulture);
        Regex regex = new Regex(m_RegexToValidate);
        isValid = regex.IsMatch(documentName);
      }

      return isValid;
    }

    /// <summary>
    /// With software-unit support the name goes through the shared name-constraint validators;
    /// without it only the local checks in UdtNameValidation apply: not empty, no quote character,
    /// unique.
    /// </summary>
    private bool ValidateTextBoxName()
    {
      if (m_ParentForm.IsSwUnitSupported)
      {
        return ValidateEntityNameWithNamespace();
      }

      return UdtNameValidation(true);
    }

    /// <summary>
    /// Assumes textBoxNamespace exists; its callers only run when the namespace box was created.
    /// The text is trimmed in place. If the owning form provides no uniqueness validator or
    /// constraint factory, the namespace counts as valid without any check.
    /// </summary>
    private bool ValidateTextBoxNamespace()
    {
      this.textBoxNamespace.Text = this.textBoxNamespace.Text.Trim();

      var uniquenessValidator = this.m_ParentForm.GetUniquenessValidator();
      if (uniquenessValidator == null)
      {
        return true;
      }

      var namingValidator = this.GetNameConstraintsValidator();
      if (namingValidator == null)
      {
        return true;
      }

      var namespaceValidationResult = namingValidator.ValidateNamespace(this.textBoxNamespace.Text, this.textBoxName.Text, uniquenessValidator);
      // The ambiguity check runs only after the basic check succeeded, both texts are non-empty
      // and the feature flag is on, and its result replaces the first one.
      if (namespaceValidationResult.Failure == NameConstraintFailure.NoFailure
          && !string.IsNullOrEmpty(this.textBoxName.Text)
          && !string.IsNullOrEmpty(this.textBoxNamespace.Text) && FeatureNamespaces.ShowAmbiguityInUi)
      {
        namespaceValidationResult = namingValidator.ValidateFullyQualifiedNameForAmbiguity(this.textBoxNamespace.Text, this.textBoxName.Text, m_ParentForm.GetSemanticTree());
      }

      this.HandleValidationResult(this.textBoxNamespace, namespaceValidationResult);

      // Validity is judged by an empty ErrorDescription, not by the Failure value.
      return string.IsNullOrEmpty(namespaceValidationResult.ErrorDescription);
    }
    /// <summary>
    /// Trims textBoxName in place. Named value types are checked against the semantic tree, while
    /// structured types are checked for uniqueness inside the namespace. Missing validators make
    /// the name count as valid.
    /// </summary>
    private bool ValidateEntityNameWithNamespace()
    {   
      this.textBoxName.Text = this.textBoxName.Text.Trim();

      var namespaceOfTextbox = GetNamespaceFromTextBox();
      var uniquenessValidator = this.m_ParentForm.GetUniquenessValidator();
      if (uniquenessValidator == null)
      {
        return true;
      }

      var nameConstraintsValidator = this.GetNameConstraintsValidator();
      if (nameConstraintsValidator == null)
      {
        return true;
      }

      INameConstraintValidationResult udtNameValidationResult;
      if (m_ActiveButton == m_IconicButtonNVT)
      {
        var semanticTree = m_ParentForm.GetSemanticTree();
        udtNameValidationResult = nameConstraintsValidator.ValidateEntityNameWithNamespace(this.textBoxName.Text, namespaceOfTextbox, semanticTree);
      }
      else
      {
        udtNameValidationResult = nameConstraintsValidator.ValidateEntityNameInNamespace(this.textBoxName.Text, namespaceOfTextbox, uniquenessValidator);
      }

      if (udtNameValidationResult.Failure == NameConstraintFailure.NoFailure && !string.IsNullOrEmpty(this.textBoxName.Text) && FeatureNamespaces.ShowAmbiguityInUi)
      {
        udtNameValidationResult = nameConstraintsValidator.ValidateFullyQualifiedNameForAmbiguity(namespaceOfTextbox, this.textBoxName.Text, m_ParentForm.GetSemanticTree());
      }

      this.HandleValidationResult(this.textBoxName, udtNameValidationResult);

      return string.IsNullOrEmpty(udtNameValidationResult.ErrorDescription);
    }

    [CanBeNull]
    private INameConstraintsValidator GetNameConstraintsValidator()
    {
      var nameConstraintFactory = this.m_ParentForm.GetNameConstraintFactory();
      if (nameConstraintFactory == null)
      {
        return null;
      }

      return nameConstraintFactory.CreateValidatorInstance();
    }
    /// <summary>
    /// Clears any previous tip first. An empty namespace box gets no feedback and keeps its current
    /// text color. ImplicitRename is shown as a warning color, any other failure as an error color,
    /// and success restores the normal font color.
    /// </summary>
    private void HandleValidationResult(TextBox textBox, INameConstraintValidationResult result)
    {
      this.RemoveErrorToolTip(textBox);

      if (string.IsNullOrEmpty(textBox.Text) && textBox == textBoxNamespace)
      {
        return;
      }

      if (result.Failure == NameConstraintFailure.ImplicitRename)
      {
        this.DisplayErrorToolTip(result.ErrorDescription, textBox);
        textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.RolloutWarning;
      }
      else if (result.Failure != NameConstraintFailure.NoFailure)
      {
        this.DisplayErrorToolTip(result.ErrorDescription, textBox);
        textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
      }
      else
      {
        textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
      }
    }

    /// <summary>
    /// Returns an empty namespace when the namespace box was never created, i.e. without
    /// software-unit support.
    /// </summary>
    private string GetNamespaceFromTextBox()
    {
      if (textBoxNamespace != null)
      {
        return this.textBoxNamespace.Text;
      }
      return string.Empty;
    }
    private void checkBoxPublished_CheckedChanged(object sender, System.EventArgs e)
    {
      m_ParentForm.CheckBoxPublishedChecked = checkBoxPublished.Checked;
    }

    private void checkBoxNvtPublished_CheckedChanged(object sender, System.EventArgs e)
    {
      m_ParentForm.CheckBoxNvtPublishedChecked = checkBoxNvtPublished.Checked;
    }


    #endregion

    #region checkTextbox
    private void SetIconForKindOfUdt(bool isFUdt)
    {
      graphUdt.Visible = !isFUdt;
      graphFUdt.Visible = isFUdt;
    }
    /// <summary>
    /// Works on a trimmed copy and leaves the box text untouched. Empty input only disables OK and
    /// leaves the background unchanged, while the other cases set both color and OK state. With
    /// isErrorShow false the message is dropped, so DisplayErrorToolTip hides the tip but the
    /// validity result is still returned.
    /// </summary>
    public bool UdtNameValidation(bool isErrorShow)
    {
      MultiLanguageString errMsg;

      var inputValue = this.textBoxName.Text?.Trim();
      if (string.IsNullOrEmpty(inputValue))
      {
        SetEnablityForButtonOK(false);
        errMsg = m_MsgNameEmpty;
      }
      else if (!CheckTextBoxValue(inputValue, out errMsg))
      {
        textBoxName.BackColor = m_ColorError;
        SetEnablityForButtonOK(false);
      }
      else
      {
        textBoxName.BackColor = m_ColorOK;
        SetEnablityForButtonOK(true);
      }

      var isValid = string.IsNullOrEmpty(errMsg.ToString());
      if (!isErrorShow)
      {
        errMsg = null;
      }

      DisplayErrorToolTip(errMsg, textBoxName);

      return isValid;
    }

    /// <summary>
    /// The quote check comes first, so a name such as My"Type reports the invalid-name message
    /// without querying uniqueness on the owning form.
    /// </summary>
    private bool CheckTextBoxValue(string val, out MultiLanguageString errMsg)
    {
      if (val.IndexOf('"') >= 0)
      {
        errMsg = m_MsgNameInvalid;
        return false;
      }

      if (!m_ParentForm.IsUdtNameUniq(val))
      {
        errMsg = m_MsgBlockNameExist;
        return false;
      }

      errMsg = string.Empty;
      return true;
    }

    /// <summary>
    /// A null or empty message hides the tip; otherwise the single shared tip is shown as an error,
    /// 300 px wide, anchored at the given control.
    /// </summary>
    private void DisplayErrorToolTip(MultiLanguageString msg, Control txtBox)
    {
      if (RolloutTip == null)
      {
        return;
      }

      if (!string.IsNullOrEmpty(msg?.ToString()))
      {
        RolloutTip.ErrorText = msg;
        RolloutTip.ErrorState = ErrorState.Error;
        RolloutTip.RolloutWidth = 300;
        RolloutTip.ShowRollOutTip(txtBox);
      }
      else
      {
        RolloutTip.HideRollOutTip();
      }
    }

    /// <summary>
    /// Hides the one shared tip whichever control is passed, so only one error can be visible at a
    /// time.
    /// </summary>
    private void RemoveErrorToolTip(Control textBox)
    {
      if (RolloutTip == null)
      {
        return;
      }

      RolloutTip.HideRollOutTip();
    }

    private void SetEnablityForButtonOK(bool isEnable)
    {
      this.buttonOK.Enabled = isEnable;
    }
    #endregion

    #region NewUserDataCreateControl GUI methods
    #region Constants
    private const int c_MaxLength = 124;
    #endregion

    private string m_DefaultNvtName;
    private string m_DefaultUdtName;
    /// <summary>
    /// Created lazily on first use and shared by every text box in this control.
    /// </summary>
    private RolloutInfo RolloutTip { get { return m_RolloutTipInfo ??= new RolloutInfo(); } }
    /// <summary>
    /// 40 extra pixels when the namespace row exists, else 0. The name panel then grows from 60 to
    /// 100 and the type selector below it starts at 100 and shrinks from 290 to 250.
    /// </summary>
    private int ExtendedHeight { get { return (textBoxNamespace != null) ? ((int)((float)1 * 40)) : 0; } }
    /// <summary>
    /// Runs after InitializeComponent. It loads icons, localized texts and messages, adds the kind
    /// buttons and fetches the default names before SelectIconicButton uses them.
    /// </summary>
    private void InitialiazeGui()
    {
      Debug.Assert(m_ParentForm != null);
      
      //Icon for UDT (Structured data type)
      ImageResource udtImageResource = m_ImageResourceManager.Get(typeof(MenuService), "ICO_PE_DataTypes");
      if (udtImageResource.IsValid)
      {
        graphUdt.Image = udtImageResource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(18, 18)));
      }

      //Icon for FUDT (Failsafe UDT)
      ImageResource failsafeTypeImageResource = m_ImageResourceManager.Get(typeof(MenuService), "ICO_PE_DataTypes_F_compliant");
      // The fail-safe icon merges the structured-type icon with the fail-safe overlay and is
      // registered with m_ImageResourceManager, which Dispose releases.
      if (failsafeTypeImageResource.IsValid)
      {
        ImageResource combinedImageResource = m_ParentForm.IconService.Merge(udtImageResource, failsafeTypeImageResource);
        m_ImageResourceManager.Add(combinedImageResource);
        graphFUdt.Image = combinedImageResource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(18, 18)));
      }
      textBoxDetailsContent.MultiLanguageText = new MultiLanguageString("NewUdtDetailsDescription", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      nvtTextBoxDetailsContent.MultiLanguageText = new MultiLanguageString("NewNVTDetailsDescription", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");

      paletteAddInfos.MultiLanguageCaption = new MultiLanguageString("Additionalinformation", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      labelFailSafe.MultiLanguageText = new MultiLanguageString("FailSafe", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      checkBoxFUdt.MultiLanguageText = new MultiLanguageString("CreateFUdt", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      labelAccess.MultiLanguageText = new MultiLanguageString("Access", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      checkBoxPublished .MultiLanguageText = new MultiLanguageString("Published", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");

      m_MsgBlockNameExist = new MultiLanguageString("BL_OBJECT_ALREADY_EXIST", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic");
      m_MsgNameInvalid = new MultiLanguageString("MsgBlockNameInvalid", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      m_MsgNameEmpty = new MultiLanguageString("textBoxNameTT", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");

      // Structured Data Type: (Create User Data Type) 
      var label = new MultiLanguageString("Datatype", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      labelName.MultiLanguageText = new MultiLanguageString("labelName.Text", typeof(NewBlockControl));

      if (textBoxNamespace != null)
      {
        labelNamespace.MultiLanguageText = new MultiLanguageString("labelNamespace.Text", typeof(NewBlockControl));
      }
      labelTitle.MultiLanguageText = new MultiLanguageString("labelTitle.Text", typeof(NewBlockDetailsPalette));
      labelComment.MultiLanguageText = new MultiLanguageString("labelComment.Text", typeof(NewBlockDetailsPalette));
      checkBoxOpenEditor.MultiLanguageText = new MultiLanguageString("checkBoxOpenEditor.Text", typeof(NewBlockButtonsPanel));
      buttonCancel.MultiLanguageText = new MultiLanguageString("buttonCancel.Text", typeof(NewBlockButtonsPanel));
      buttonOK.MultiLanguageText = new MultiLanguageString("buttonOK.Text", typeof(NewBlockButtonsPanel));
      labelDetailDescr.MultiLanguageText = new MultiLanguageString("labelDescription.Text", typeof(TypeDetailsDB));
      nvtLabelDetailDescr.MultiLanguageText = new MultiLanguageString("labelDescription.Text", typeof(TypeDetailsDB));

      // The structured-type button is always added; the named value button follows only with
      // software-unit support.
      this.groupBoxTypeSelector.Controls.Add(GenerateButton_UDT(label, udtImageResource));

      // Default names are requested with the same 0 and 1 codes used for LastSelectedButton.
      m_DefaultUdtName = m_ParentForm.GetDefaultName(0);

      // Unstructured Data Type: (Create Named Value Type)
      ImageResource nvtImageResource = m_ImageResourceManager.Get(typeof(MenuService), "ICO_PE_DataType_NamedValue");
      MultiLanguageString nvtLabel =  new MultiLanguageString("NamedValue", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      if (m_ParentForm.IsSwUnitSupported)
      {
        groupBoxTypeSelector.Controls.Add(GenerateButton_NVT(nvtLabel, nvtImageResource));
      }
      nvtLabelAccess.MultiLanguageText = new MultiLanguageString("Access", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      checkBoxNvtPublished.MultiLanguageText = new MultiLanguageString("Published_NamedValue", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");

      m_DefaultNvtName = m_ParentForm.GetDefaultName(1);

      SelectIconicButton();
    }
    /// <summary>
    /// Restores the kind stored on the owning form and resets the name box to that kind's default
    /// name. It sets m_ActiveButton so later validation and OK handling know the mode.
    /// </summary>
    private void SelectIconicButton()
    {
      if (m_ParentForm.LastSelectedButton == 1)
      {
        m_IconicButtonNVT.SwitchState = true;
        m_IconicButtonUDT.SwitchState = false;

        this.labelFailSafe.Visible = false;
        this.checkBoxFUdt.Visible = false;
        this.groupBoxDetailsIcon.Visible = false;
        m_ParentForm.NvtName = m_DefaultNvtName;
        textBoxName.Text = m_ParentForm.NvtName;

        this.nvtTextBoxDetailsContent.Visible = true;
        this.textBoxDetailsContent.Visible = false;
        this.nvtLabelDetailDescr.Visible = true;
        this.nvtLabelDetailDescr.Enabled = false;
        this.labelDetailDescr.Visible = false;
        OnNVTIconSelected();
        m_ActiveButton = m_IconicButtonNVT;
      }
      else
      {
        m_IconicButtonUDT.SwitchState = true;
        m_ActiveButton = m_IconicButtonUDT;
        m_ParentForm.UdtName = m_DefaultUdtName;
        textBoxName.Text = m_ParentForm.UdtName;
        this.nvtTextBoxDetailsContent.Visible = false;
        this.textBoxDetailsContent.Visible = true;
        this.OnUDTIconSelected();
      }
    }
    /// <summary>
    /// A 90×90 toggle button at (19, 11) that uses the same 48×48 bitmap for every visual state;
    /// its Click drives Button_Click.
    /// </summary>
    private IconicButton GenerateButton_UDT(MultiLanguageString label, ImageResource udtIcon)
    {
	    m_IconicButtonUDT = new IconicButton();

      m_IconicButtonUDT.ButtonLayout = IconicButtonLayout.IconStringBasedButton;
      m_IconicButtonUDT.EnableAutoPreselect = true;

      m_IconicButtonUDT.Size = new System.Drawing.Size(90, 90);
      m_IconicButtonUDT.Location = new System.Drawing.Point(19, 11);
      m_IconicButtonUDT.TabIndex = 0;
      m_IconicButtonUDT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
      m_IconicButtonUDT.Name = "NewUdt";
      m_IconicButtonUDT.AccessibleName = "acc_NewUdt";
      m_IconicButtonUDT.UseVisualStyleBackColor = false;
      m_IconicButtonUDT.SwitchMode = true;
      m_IconicButtonUDT.MultiLanguageText = label;

      m_IconicButtonUDT.IconDefault = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonUDT.IconNormal = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonUDT.IconDown = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonUDT.IconDisabled = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonUDT.IconOver = udtIcon.Bitmap(new Size(48, 48));

      m_IconicButtonUDT.Click += new EventHandler(this.Button_Click);
      return m_IconicButtonUDT;
    }

    /// <summary>
    /// Placed at (19, 130), 119 px below the structured-type button in the selector column, and
    /// without auto-preselect.
    /// </summary>
    private IconicButton GenerateButton_NVT(MultiLanguageString label, ImageResource udtIcon)
    {
      m_IconicButtonNVT = new IconicButton();

      m_IconicButtonNVT.ButtonLayout = IconicButtonLayout.IconStringBasedButton;
      m_IconicButtonNVT.EnableAutoPreselect = false;

      m_IconicButtonNVT.Size = new System.Drawing.Size(90, 90);
      m_IconicButtonNVT.Location = new Point(19, 130);
      m_IconicButtonNVT.TabIndex = 0;
      m_IconicButtonNVT.Name = "NewNvt_1";
      m_IconicButtonNVT.TextAlign = ContentAlignment.BottomCenter;
      m_IconicButtonNVT.AccessibleName = "acc_NewNvt_1";
      m_IconicButtonNVT.UseVisualStyleBackColor = false;
      m_IconicButtonNVT.SwitchMode = true;
      m_IconicButtonNVT.MultiLanguageText = label;
      m_IconicButtonNVT.Click += new EventHandler(this.Button_Click);
      m_TypeButtons.Add(m_IconicButtonNVT);
      m_IconicButtonNVT.IconDefault = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonNVT.IconNormal = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonNVT.IconDown = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonNVT.IconDisabled = udtIcon.Bitmap(new Size(48, 48));
      m_IconicButtonNVT.IconOver = udtIcon.Bitmap(new Size(48, 48));
      return m_IconicButtonNVT;
    }
    /// <summary>
    /// A name that differs from both default names is treated as user input and kept across the
    /// switch. Otherwise the box is reset to the default of the newly chosen kind, e.g. switching
    /// kinds while the structured default is shown replaces it with the named value default.
    /// </summary>
    private void Button_Click(object sender, EventArgs e)
    {
      bool control = false;
      m_ActiveButton = sender as IconicButton;

      if (m_ActiveButton == null)
      {
        return;
      }
      if (textBoxName.Text != m_DefaultUdtName && textBoxName.Text != m_DefaultNvtName)
      {
        m_ParentForm.NvtName = textBoxName.Text;
        control = true;
      }

      if (m_ActiveButton == m_IconicButtonNVT)
      {
        this.labelFailSafe.Visible = false;
        this.checkBoxFUdt.Enabled = false;
        this.checkBoxFUdt.Visible = false;
        if (!control)
        {
          m_ParentForm.NvtName = m_DefaultNvtName;
          textBoxName.Text = m_ParentForm.NvtName;
        }
        OnNVTIconSelected();
      }
      else
      {
        if (!control)
        {
          m_ParentForm.UdtName = m_DefaultUdtName;
          textBoxName.Text = m_ParentForm.UdtName;
        }
        OnUDTIconSelected();
      }
    }
    /// <summary>
    /// Shows the title and comment fields and the description for structured types, and hides every
    /// named value control. The fail-safe and access controls appear only as far as the owning
    /// form's safety and software-unit flags allow. The help link is pointed at the structured-type
    /// topic.
    /// </summary>
    private void OnUDTIconSelected()
    {
      textBoxDetailsContent.MultiLanguageText = new MultiLanguageString("NewUdtDetailsDescription", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      this.paletteAddInfos.Visible = true;
      this.textBoxComment.Visible = true;
      this.labelComment.Visible = true;
      this.textBoxTitle.Visible = true;
      this.labelTitle.Visible = true;
      m_IconicButtonUDT.SwitchState = true;
      this.checkBoxPublished.Visible = m_ParentForm.IsSwUnitSupported;
      this.labelAccess.Visible = m_ParentForm.IsSwUnitSupported;
      this.nvtLabelAccess.Visible = false;
      nvtTextBoxDetailsContent.Visible = false;
      labelDetailDescr.Visible = true;
      nvtLabelDetailDescr.Visible = false;
      textBoxDetailsContent.Visible = true;
      bool control = m_ParentForm.IsSafetySupported;
      if (control)
      {
        this.labelFailSafe.Visible = control;
        this.labelFailSafe.Enabled = control;
        this.checkBoxFUdt.Visible = control;
        this.checkBoxFUdt.Enabled = control;
        this.groupBoxDetailsIcon.Visible = control;
        bool control1 = m_ParentForm.IsSwUnitSupported;
        this.labelAccess.Visible = control1;
        this.labelAccess.Enabled = control1;
        this.checkBoxPublished.Visible = control1;
        this.checkBoxPublished.Enabled = control1;
      }
      // The named value button exists only with software-unit support, so its state is touched
      // only then.
      if (m_ParentForm.IsSwUnitSupported)
      {
        this.m_IconicButtonNVT.SwitchState = false;
      }
      labelDocumentName.Visible = false;
      labelBaseType.Visible = false;
      textBoxDocumentName.Visible = false;
      checkBoxNvtPublished.Visible = false;
      m_ComboBoxBaseType.Visible = false;

      moreLinkLabel.LinkLabelData = m_udtHelpFileId;
    }
    /// <summary>
    /// Refreshes the document name from the stored named value name and reselects the last
    /// committed base type. It hides the structured-only controls and the title and comment fields,
    /// then finishes the document-name and base-type setup in InitializeNVT.
    /// </summary>
    private void OnNVTIconSelected()
    {
      textBoxDocumentName.Text = m_ParentForm.NvtName + fileExtentionForNVT;
      nvtTextBoxDetailsContent.MultiLanguageText = new MultiLanguageString("NewNVTDetailsDescription", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      labelName.MultiLanguageText = new MultiLanguageString("labelName.Text", typeof(NewBlockControl));
      this.paletteAddInfos.Visible = true;
      this.textBoxComment.Visible = false;
      this.labelComment.Visible = false;
      this.textBoxTitle.Visible = false;
      this.labelTitle.Visible = false;
      m_IconicButtonUDT.SwitchState = false;
      this.m_IconicButtonNVT.SwitchState = true;
      this.m_ComboBoxBaseType.Visible = true;
      this.m_ComboBoxBaseType.SelectedIndex = m_DefaultIndexOfSelectedBaseType;

      this.checkBoxNvtPublished.Visible = true;
      this.labelAccess.Visible = false;
      nvtLabelAccess.Visible = true;
      checkBoxPublished.Visible = false;
      labelFailSafe.Visible = false;
      checkBoxFUdt.Visible = false;
      groupBoxDetailsIcon.Visible = false;
      nvtTextBoxDetailsContent.Visible = true;
      textBoxDetailsContent.Visible = false;
      nvtLabelDetailDescr.Visible = true;
      nvtLabelDetailDescr.Enabled = true;
      labelDetailDescr.Visible = false;
      InitializeNVT();
    }
    /// <summary>
    /// The document-name box is left read-only and outside the tab order because its text is always
    /// derived from the name box; ReadOnly is assigned twice and the final value is true.
    /// </summary>
    private void InitializeNVT()
    {
      this.labelDocumentName.Name = "labelDocumentName";
      labelDocumentName.MultiLanguageText = new MultiLanguageString("DocumentName", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      labelDocumentName.Visible = true;
      this.labelBaseType.Name = "labelBaseType";
      labelBaseType.MultiLanguageText = new MultiLanguageString("BaseType", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      labelBaseType.Visible = true;
      this.textBoxDocumentName.Name = "textboxDocumentName";
      this.textBoxDocumentName.Multiline = true;
      this.textBoxDocumentName.AccessibleName = "acc_textboxDocumentName";
      this.textBoxDocumentName.WordWrap = true;
      this.textBoxDocumentName.ReadOnly = false;
      this.textBoxDocumentName.TabStop = false;
      textBoxDocumentName.ShouldValidateValue = true;
      this.textBoxDocumentName.Visible = true;
      this.textBoxDocumentName.ReadOnly = true;
      moreLinkLabel.LinkLabelData = m_nvtHelpFileId;
      this.nvtLabelAccess.Visible = true;
      this.labelAccess.Visible = false;
    }
    #endregion



    /// <summary>
    /// Must run with m_ParentForm already set, because the namespace controls, fail-safe rows and
    /// link label placement depend on its flags. Positions are chained from neighbours, e.g. the
    /// document-name box sits at X 18 + 137 = 155 and the base-type label at Y 16 + 29 = 45, level
    /// with the combo. The link label is positioned several times and the last placement, below the
    /// named value description, wins. The tip provider that Dispose relies on is created here.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewUserDataTypeControl));

      this.panelName = new Panel();
      this.labelName = new Label();
      this.textBoxName = new TextBox();

      if (m_ParentForm.IsSwUnitSupported)
      {
        this.labelNamespace = new Label();
        this.textBoxNamespace = new TextBox();
      }

      this.panelName.SuspendLayout();
      this.panelTypeSelector = new Panel();
      this.panelTypeSelector.SuspendLayout();
      this.groupBoxTypeSelector = new GroupBox();
      this.groupBoxDetails = new GroupBox();
      this.labelFailSafe = new Label();
      this.checkBoxFUdt = new CheckBox();
      this.groupBoxDetailsIcon = new GroupBox();
      this.graphUdt = new GraphicsContainer();
      this.graphFUdt = new GraphicsContainer();
      this.labelAccess = new Label();
      this.labelBaseType = new Label();
      this.nvtLabelAccess = new Label();
      this.checkBoxNvtPublished = new CheckBox();
      this.checkBoxPublished = new CheckBox();
      this.moreLinkLabel = new LinkLabel();
      this.labelDetailDescr = new Label();
      this.nvtLabelDetailDescr = new Label();
      this.textBoxDetailsContent = new TextBox();
      this.nvtTextBoxDetailsContent = new TextBox();
      this.labelComment = new Label();
      this.labelTitle = new Label();
      this.textBoxComment = new TextBox();
      this.textBoxTitle = new TextBox();
      this.checkBoxOpenEditor = new CheckBox();
      this.buttonOK = new Button();
      this.buttonCancel = new Button();
      this.paletteAddInfos = new Palette();
      this.paletteAddInfos.SuspendLayout();
      this.panelChild = new Panel();
      this.panelChild.SuspendLayout();
      this.panelButtons = new Panel();
      this.panelButtons.SuspendLayout();

      ((System.ComponentModel.ISupportInitialize)(this.textBoxName)).BeginInit();
      if (textBoxNamespace != null)
      {
        ((System.ComponentModel.ISupportInitialize)(this.textBoxNamespace)).BeginInit();
      }
      ((System.ComponentModel.ISupportInitialize)(this.textBoxDetailsContent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxComment)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxTitle)).BeginInit();

      this.labelName.MultiLanguageText = new MultiLanguageString("labelName.Text", typeof(NewBlockControl));

      this.labelFailSafe.Location = new Point(18, 16);
      this.checkBoxFUdt.Location = new Point(
        this.labelFailSafe.Location.X + this.labelFailSafe.Width + 8,
        this.labelFailSafe.Location.Y - 2);
      this.groupBoxDetailsIcon.Location = new Point(
       checkBoxFUdt.Location.X + checkBoxFUdt.Width + 150,
       labelFailSafe.Location.Y - 5);
      if (m_ParentForm.IsSafetySupported)
      {
        this.labelAccess.Location = new Point(18, labelFailSafe.Location.Y + labelFailSafe.Height + 4);
      }
      else
      {
        this.labelAccess.Location = new Point(18, 16);
      }
      this.checkBoxPublished.Location = new Point(
        this.labelAccess.Location.X + this.labelAccess.Width + 8,
        this.labelAccess.Location.Y - 2);
      this.labelDetailDescr.Location = new Point(18, labelAccess.Location.Y + labelAccess.Height + 18);
      this.textBoxDetailsContent.Location = new Point(18, labelDetailDescr.Location.Y + labelDetailDescr.Height + 18);
      if (m_ParentForm.IsSafetySupported)
      {
        this.moreLinkLabel.Location = new Point(18, textBoxDetailsContent.Location.Y + 32 + textBoxDetailsContent.Height);
      }
      else if (m_ParentForm.IsSwUnitSupported)
      {
        this.moreLinkLabel.Location = new Point(18, textBoxDetailsContent.Location.Y + 37 + textBoxDetailsContent.Height + 18);
      }
      else
      {
        this.moreLinkLabel.Location = new Point(18, textBoxDetailsContent.Location.Y + 75 + textBoxDetailsContent.Height + 18);
      }

      this.labelDocumentName = new Label();
      this.textBoxDocumentName = new Siemens.Automation.UI.Controls.TextBox();
      this.textBoxDocumentName.GotFocus += new System.EventHandler(this.textBoxDocumentName_GotFocus);
      this.labelDocumentName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.labelDocumentName.Size = new System.Drawing.Size(
        137,
        18);
      this.labelDocumentName.Location = new System.Drawing.Point(
        18,
        16);
      this.textBoxDocumentName.Location = new System.Drawing.Point(
        this.labelDocumentName.Location.X + 137,
        this.labelDocumentName.Location.Y);
      this.textBoxDocumentName.Size = new System.Drawing.Size(
        370,
        18);
      this.m_ComboBoxBaseType = new Siemens.Automation.UI.Controls.ComboBox();
      m_ComboBoxBaseType.DropDownStyle = ComboBoxStyle.DropDownList;
      this.m_ComboBoxBaseType.FormattingEnabled = true;
      this.m_ComboBoxBaseType.Name = "comboBoxBaseType";
      this.m_ComboBoxBaseType.Location = new System.Drawing.Point(155, 45);
      this.m_ComboBoxBaseType.Size = new Size(370, 18);
      this.labelBaseType.TextAlign = ContentAlignment.MiddleLeft;
      this.labelBaseType.Size = new System.Drawing.Size(100, 18);
      this.labelBaseType.Location = new System.Drawing.Point(
        this.labelDocumentName.Location.X,
        this.labelDocumentName.Location.Y + 29);
      this.nvtLabelAccess.Location = new Point(this.labelBaseType.Location.X, this.labelBaseType.Location.Y + 30);
      FillSupportedDatatypes();
      this.m_ComboBoxBaseType.SelectionChangeCommitted += new EventHandler(comboBoxBaseType_SelectionChangeCommitted);
      this.checkBoxNvtPublished.Location = new System.Drawing.Point(
        this.nvtLabelAccess.Location.X + this.nvtLabelAccess.Width + 37,
        this.nvtLabelAccess.Location.Y - 2);
      this.moreLinkLabel.Size = new System.Drawing.Size(50, 16);
      this.moreLinkLabel.MultiLanguageText = new MultiLanguageString("moreLinkLabel.Text", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
      this.moreLinkLabel.Name = "moreLinkLabel";
      this.moreLinkLabel.TabStop = true;
      m_TipInfoProvider = TipInfoProviderFactory.Create();
      m_TipInfoProvider.Register(this.moreLinkLabel);

      nvtLabelDetailDescr.Location = new Point(
        this.nvtLabelAccess.Location.X,
        this.nvtLabelAccess.Location.Y + this.nvtLabelAccess.Height + 10);
      nvtTextBoxDetailsContent.Location = new Point(
        this.nvtLabelDetailDescr.Location.X,
        this.nvtLabelDetailDescr.Location.Y + this.nvtLabelDetailDescr.Height + 10);
      moreLinkLabel.Location = new Point(
        this.nvtTextBoxDetailsContent.Location.X,
        this.nvtTextBoxDetailsContent.Location.Y + 55 + this.nvtTextBoxDetailsContent.Height);
      ToolTipInfo resourcesForDocName = new ToolTipInfo(new MultiLanguageString("DocumentName", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"));
      resourcesForDocName.ToolTipDrawPosition = ToolTipCursorRelativePosition.BelowRight;
      resourcesForDocName.HelpID = m_DocumentNameTooltip;
      resourcesForDocName.SetToolTip(this.textBoxDocumentName);
      m_TipInfoProvider.Register(resourcesForDocName);
      ToolTipInfo resourcesForBaseType = new ToolTipInfo(new MultiLanguageString("BaseType", @"Siemens.Welrator.Lang.BlockLogic", @"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"));
      resourcesForBaseType.ToolTipDrawPosition = ToolTipCursorRelativePosition.BelowRight;
      resourcesForBaseType.HelpID = m_BaseTypeTooltip;
      resourcesForBaseType.SetToolTip(this.m_ComboBoxBaseType);
      m_TipInfoProvider.Register(resourcesForBaseType);


      this.SuspendLayout();

      // 
      // panelName
      // 
      this.panelName.AllowDrop = true;
      this.panelName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelName.Controls.Add(this.textBoxName);
      this.panelName.Controls.Add(this.labelName);
      if (m_ParentForm.IsSwUnitSupported)
      {
        this.panelName.Controls.Add(this.textBoxNamespace);
        this.panelName.Controls.Add(this.labelNamespace);
      }
      this.panelName.Name = "panelName";
      this.panelName.AccessibleName = "acc_panelName";
      this.panelName.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      this.panelName.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.panelName.Dock = DockStyle.None;
      this.panelName.Location = new System.Drawing.Point(0, 0);
      this.panelName.TabIndex = 0;
      this.panelName.Size = new System.Drawing.Size(687, 60 + ExtendedHeight);

      // 
      // labelName
      // 
      this.labelName.Name = "labelName";
      this.labelName.Location = new System.Drawing.Point(18, 12);
      this.labelName.Size = new System.Drawing.Size(360, 18);

      // 
      // textName
      // 
      this.textBoxName.AllowDrop = true;
      this.textBoxName.DisplayContextMenu = true;
      this.textBoxName.Name = "textBoxName";
      this.textBoxName.ShouldValidateValue = true;
      this.textBoxName.AccessibleName = "acc_textBoxName";
      this.textBoxName.Location = new System.Drawing.Point(18, 30);
      this.textBoxName.MaxLength = 125;
      this.textBoxName.Size = new System.Drawing.Size(363, 18);
      this.textBoxName.TabIndex = 1;
      this.textBoxName.TabStop = true;
      this.textBoxName.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxNamePartsValidating);
      this.textBoxName.Leave += new System.EventHandler(this.textBoxName_Leave);
      this.textBoxName.GotFocus += new System.EventHandler(this.textBoxName_GotFocus);


      if (textBoxNamespace != null)
      {
        // 
        // labelNamespace
        // 
        this.labelNamespace.Name = "labelNamespace";
        this.labelNamespace.Location = new System.Drawing.Point(18, 55);
        this.labelNamespace.Size = new System.Drawing.Size(360, 18);

        // 
        // textNamespace
        // 
        this.textBoxNamespace.AllowDrop = true;
        this.textBoxNamespace.DisplayContextMenu = true;
        this.textBoxNamespace.Name = "textBoxNamespace";
        this.textBoxNamespace.ShouldValidateValue = true;
        this.textBoxNamespace.AccessibleName = "acc_textBoxNamespace";
        this.textBoxNamespace.Location = new System.Drawing.Point(18, 73);
        this.textBoxNamespace.MaxLength = 125;
        this.textBoxNamespace.Size = new System.Drawing.Size(363, 18);
        this.textBoxNamespace.TabIndex = 2;
        this.textBoxNamespace.TabStop = true;
        this.textBoxNamespace.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxNamePartsValidating);
        this.textBoxNamespace.Leave += new System.EventHandler(this.textBoxNameSpace_Leave);
        this.textBoxNamespace.GotFocus += new EventHandler(this.textBoxNameSpace_GotFocus);

        MultiLanguageString content = new MultiLanguageString("textBoxNamespace.Text", typeof(NewBlockPanelName));
        var infoTextContent = new ToolTipInfo(content, new MultiLanguageString(""));
        infoTextContent.ToolTipDrawPosition = ToolTipCursorRelativePosition.BelowRight;
        infoTextContent.ToolTipWidth = 0;
        infoTextContent.HelpID = "oh-hlp:CTPLC/1812005012";
        infoTextContent.SetToolTip(this.textBoxNamespace);
        m_TipInfoProvider.Register(infoTextContent);
      }

      // 
      // panelTypeSelector
      // 
      this.panelTypeSelector.AllowDrop = true;
      this.panelTypeSelector.Controls.Add(this.groupBoxTypeSelector);
      this.panelTypeSelector.Controls.Add(this.groupBoxDetails);
      this.panelTypeSelector.Name = "panelTypeSelector";
      this.panelTypeSelector.AccessibleName = "acc_panelTypeSelector";
      this.panelTypeSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      this.panelTypeSelector.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.panelTypeSelector.Dock = DockStyle.None;
      this.panelTypeSelector.Location = new System.Drawing.Point(0, 60 + ExtendedHeight);
      this.panelTypeSelector.TabIndex = 1;
      this.panelTypeSelector.Size = new System.Drawing.Size(739, 290 - ExtendedHeight);

      // 
      // groupBoxTypeSelector
      // 
      this.groupBoxTypeSelector.AllowDrop = true;
      this.groupBoxTypeSelector.BackColor = m_ColorCntrl;
      this.groupBoxTypeSelector.Name = "groupBoxTypeSelector";
      this.groupBoxTypeSelector.AccessibleName = "acc_groupBoxTypeSelector";
      this.groupBoxTypeSelector.Dock = DockStyle.None;
      this.groupBoxTypeSelector.Location = new System.Drawing.Point(-1, 0);
      this.groupBoxTypeSelector.Size = new System.Drawing.Size(135, 500);
      this.groupBoxTypeSelector.TabIndex = 2;
      this.groupBoxTypeSelector.TabStop = false;

      // 
      // groupBoxDetails
      // 
      this.groupBoxDetails.AllowDrop = true;
      this.groupBoxDetails.BackColor = m_ColorCntrl;
      this.groupBoxDetails.Name = "groupBoxDetails";
      this.groupBoxDetails.AccessibleName = "acc_groupBoxDetails";
      this.groupBoxDetails.Dock = DockStyle.None;
      this.groupBoxDetails.Location = new System.Drawing.Point(this.groupBoxTypeSelector.Location.X + this.groupBoxTypeSelector.Width, this.groupBoxTypeSelector.Location.Y);
      this.groupBoxDetails.Size = new System.Drawing.Size(565, 295);
      this.groupBoxDetails.TabIndex = 3;
      this.groupBoxDetails.TabStop = false;

      this.groupBoxDetails.Controls.Add(this.labelFailSafe);
      this.groupBoxDetails.Controls.Add(this.checkBoxFUdt);
      this.groupBoxDetails.Controls.Add(this.groupBoxDetailsIcon);
      this.groupBoxDetails.Controls.Add(this.labelAccess);
      this.groupBoxDetails.Controls.Add(this.checkBoxPublished);
      this.groupBoxDetails.Controls.Add(this.labelDocumentName);
      this.groupBoxDetails.Controls.Add(this.labelBaseType);
      this.groupBoxDetails.Controls.Add(this.textBoxDocumentName);
      this.groupBoxDetails.Controls.Add(this.checkBoxNvtPublished);
      this.groupBoxDetails.Controls.Add(this.m_ComboBoxBaseType);
      this.groupBoxDetails.Controls.Add(this.moreLinkLabel);
      this.groupBoxDetails.Controls.Add(this.nvtLabelAccess);
      this.groupBoxDetails.Controls.Add(this.nvtLabelDetailDescr);
      this.groupBoxDetails.Controls.Add(this.nvtTextBoxDetailsContent);
      this.groupBoxDetails.Controls.Add(this.labelDetailDescr);
      this.groupBoxDetails.Controls.Add(this.textBoxDetailsContent);

      // 
      // labelFailSafe
      // 
      this.labelFailSafe.Name = "labelFailSafe";
      this.labelFailSafe.Size = new System.Drawing.Size(108, 18);

      // 
      // checkBoxFUdt
      // 
      this.checkBoxFUdt.LabelLines = LabelLine.Two;
      this.checkBoxFUdt.Name = "checkBoxFUdt";
      this.checkBoxFUdt.AccessibleName = "acc_checkBoxFUdt";
      this.checkBoxFUdt.UseVisualStyleBackColor = true;
      this.checkBoxFUdt.Size = new System.Drawing.Size(216, 18);
      this.checkBoxFUdt.TabIndex = 1;
      this.checkBoxFUdt.TabStop = true;
      this.checkBoxFUdt.CheckedChanged += new EventHandler(this.checkBoxFUdt_CheckedChanged);

      // 
      // groupBoxDetailsIcon
      // 
      this.groupBoxDetailsIcon.AllowDrop = true;
      this.groupBoxDetailsIcon.BackColor = m_ColorCntrl;
      this.groupBoxDetailsIcon.Name = "groupBoxDetailsIcon";
      this.groupBoxDetailsIcon.AccessibleName = "acc_groupBoxDetailsIcon";
      this.groupBoxDetailsIcon.Dock = DockStyle.None;
      this.groupBoxDetailsIcon.Size = new System.Drawing.Size(20, 20);
      this.groupBoxDetailsIcon.Controls.Add(this.graphUdt);
      this.groupBoxDetailsIcon.Controls.Add(this.graphFUdt);

      //
      // graphUdt
      // 
      this.graphUdt.Name = "graphUdt";
      this.graphUdt.AccessibleName = "acc_graphUdt";
      this.graphUdt.TabStop = false;
      this.graphUdt.Size = new System.Drawing.Size(18, 18);
      this.graphUdt.Location = new System.Drawing.Point(1, 1);
      this.graphUdt.ResizeMode = GraphicsContainerResizeModes.ResizeControltoBitmap;
      this.graphUdt.CanDrawFocusLine = false;

      // 
      // graphFUdt
      // 
      this.graphFUdt.Name = "graphFUdt";
      this.graphFUdt.AccessibleName = "acc_graphFUdt";
      this.graphFUdt.TabStop = false;
      this.graphFUdt.Size = new System.Drawing.Size(18, 18);
      this.graphFUdt.Location = new System.Drawing.Point(1, 1);
      this.graphFUdt.ResizeMode = GraphicsContainerResizeModes.ResizeControltoBitmap;
      this.graphFUdt.CanDrawFocusLine = false;

      // 
      // labelAccess
      // 
      this.labelAccess.Name = "labelAccess";
      this.labelAccess.Size = new System.Drawing.Size(108, 18);

      // 
      // checkBoxPublished
      // 
      this.checkBoxPublished.LabelLines = LabelLine.Two;
      this.checkBoxPublished.Name = "checkBoxPublished";
      this.checkBoxPublished.AccessibleName = "acc_checkBoxPublished";
      this.checkBoxPublished.UseVisualStyleBackColor = true;
      this.checkBoxPublished.AreaRectangle = new Rectangle(0, 0, 155, 25);
      this.checkBoxPublished.TabIndex = 1;
      this.checkBoxPublished.TabStop = true;
      this.checkBoxPublished.CheckedChanged += new EventHandler(this.checkBoxPublished_CheckedChanged);

      // 
      // checkBoxNvtPublished
      // 
      this.checkBoxNvtPublished.LabelLines = LabelLine.Two;
      this.checkBoxNvtPublished.Name = "checkBoxNvtPublished";
      this.checkBoxNvtPublished.AccessibleName = "acc_checkBoxNvtPublished";
      this.checkBoxNvtPublished.UseVisualStyleBackColor = true;
      this.checkBoxNvtPublished.AreaRectangle = new Rectangle(0, 0, 150, 19);
      this.checkBoxNvtPublished.TabIndex = 1;
      this.checkBoxNvtPublished.TabStop = true;
      this.checkBoxNvtPublished.Size = new Size(216, 18);
      this.checkBoxNvtPublished.CheckedChanged += new EventHandler(this.checkBoxNvtPublished_CheckedChanged);

      // 
      // labelDetailDescr
      // 
      this.labelDetailDescr.Name = "labelDetailDescr";
      this.labelDetailDescr.Size = new System.Drawing.Size(108, 18);

      // 
      // textboxDetailsDescr
      // 
      textBoxDetailsContent.BorderWidth = new BorderWidth(0, 0, 0, 0);
      this.textBoxDetailsContent.Multiline = true;
      this.textBoxDetailsContent.Name = "textBoxDetailsContent";
      this.textBoxDetailsContent.AccessibleName = "acc_textBoxDetailsContent";
      this.textBoxDetailsContent.WordWrap = true;
      this.textBoxDetailsContent.ReadOnly = true;
      this.textBoxDetailsContent.TabStop = false;
      this.textBoxDetailsContent.Size = new System.Drawing.Size(523, 85);
      this.textBoxDetailsContent.BackColor = m_ColorCntrl;

      nvtTextBoxDetailsContent.BorderWidth = new BorderWidth(0, 0, 0, 0);
      this.nvtTextBoxDetailsContent.Multiline = true;
      this.nvtTextBoxDetailsContent.Name = "NvtTextBoxDetailsContent";
      this.nvtTextBoxDetailsContent.AccessibleName = "acc_NvtTextBoxDetailsContent";
      this.nvtTextBoxDetailsContent.WordWrap = true;
      this.nvtTextBoxDetailsContent.ReadOnly = true;
      this.nvtTextBoxDetailsContent.TabStop = false;
      this.nvtTextBoxDetailsContent.Size = new System.Drawing.Size(523, 85);
      this.nvtTextBoxDetailsContent.BackColor = m_ColorCntrl;

      //
      // paletteAddInfos
      //
      DpiAwarenessHelper.ApplyAutoScaleDimension(paletteAddInfos);
      DpiAwarenessHelper.ApplyAutoScaleMode(paletteAddInfos);
      this.paletteAddInfos.ChildContainer = this.panelChild;
      this.paletteAddInfos.Controls.Add(this.panelChild);
      this.paletteAddInfos.ExtraControl = null;
      this.paletteAddInfos.FloatControl = null;
      this.paletteAddInfos.Name = "paletteAddInfos";
      this.paletteAddInfos.AccessibleName = "acc_paletteAddInfos";
      this.paletteAddInfos.StatusIcon = null;
      this.paletteAddInfos.StatusText = "";
      this.paletteAddInfos.TabIndex = 4;
      this.paletteAddInfos.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
      this.paletteAddInfos.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.paletteAddInfos.ContainerHeight = 30;
      this.paletteAddInfos.Dock = System.Windows.Forms.DockStyle.None;
      this.paletteAddInfos.Padding = new System.Windows.Forms.Padding(0, 18, 0, 0);
      this.paletteAddInfos.Size = new System.Drawing.Size(695, 98);
      this.paletteAddInfos.Location = new System.Drawing.Point(0, 351);
      this.paletteAddInfos.CollapsedChanged += new Siemens.Automation.UI.Controls.PaletteOnCollapsedChangedEventHandler(this.paletteAddInfos_CollapsedChanged);

      // 
      // panelChild
      // 
      this.panelChild.AllowDrop = true;
      this.panelChild.Controls.Add(this.textBoxComment);
      this.panelChild.Controls.Add(this.labelComment);
      this.panelChild.Controls.Add(this.textBoxTitle);
      this.panelChild.Controls.Add(this.labelTitle);
      this.panelChild.Name = "panelChild";
      this.panelChild.AccessibleName = "acc_panelChild";
      this.panelChild.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelChild.Location = new System.Drawing.Point(0, 0);
      this.panelChild.Size = new System.Drawing.Size(687, 120);

      // 
      // labelTitle
      // 
      this.labelTitle.Name = "labelTitle";
      this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.labelTitle.Size = new System.Drawing.Size(122, 18);
      this.labelTitle.Location = new System.Drawing.Point(23, 12);

      // 
      // textboxTitle
      // 
      this.textBoxTitle.Name = "textBoxTitle";
      this.textBoxTitle.AccessibleDescription = "acc_textBoxTitle";
      this.textBoxTitle.TabStop = true;
      this.textBoxTitle.TabIndex = 1;
      this.textBoxTitle.Location = new System.Drawing.Point(
        this.labelTitle.Location.X + this.labelTitle.Width + 6,
        this.labelTitle.Location.Y);
      this.textBoxTitle.Size = new System.Drawing.Size(523, 18);

      // 
      // labelComment
      // 
      this.labelComment.Name = "labelComment";
      this.labelComment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.labelComment.Size = new System.Drawing.Size(122, 18);
      this.labelComment.Location = new System.Drawing.Point(7, labelTitle.Location.Y + labelTitle.Height + 9);

      // 
      // textboxComment
      // 
      this.textBoxComment.Name = "textBoxComment";
      this.textBoxComment.AccessibleDescription = "acc_textBoxComment";
      this.textBoxComment.TabStop = true;
      this.textBoxComment.TabIndex = 2;
      this.textBoxComment.Location = new System.Drawing.Point(
        this.labelComment.Location.X + this.labelComment.Width + 22,
        this.labelComment.Location.Y);
      this.textBoxComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBoxComment.Size = new System.Drawing.Size(523, 60);
      this.textBoxComment.Multiline = true;

      // 
      // panelButtons
      // 
      this.panelButtons.AllowDrop = true;
      this.panelButtons.Controls.Add(this.checkBoxOpenEditor);
      this.panelButtons.Controls.Add(this.buttonCancel);
      this.panelButtons.Controls.Add(this.buttonOK);
      this.panelButtons.Name = "panelButtons";
      this.panelButtons.AccessibleName = "acc_panelButtons";
      this.panelButtons.Dock = DockStyle.None;
      this.panelButtons.Location = new System.Drawing.Point(0, 470);
      this.panelButtons.Size = new System.Drawing.Size(750, 42);
      this.panelButtons.TabIndex = 5;
      this.panelButtons.BackColor = ThemeManager.Instance.GetTheme().Color.DialogDark;

      // 
      // checkBoxOpenEditor
      // 
      this.checkBoxOpenEditor.AreaRectangle = new Rectangle(0, 0, 328, 18);
      this.checkBoxOpenEditor.LabelLines = LabelLine.Two;
      this.checkBoxOpenEditor.Name = "checkBoxOpenEditor";
      this.checkBoxOpenEditor.AccessibleName = "acc_checkBoxOpenEditor";
      this.checkBoxOpenEditor.UseVisualStyleBackColor = true;
      this.checkBoxOpenEditor.Size = new System.Drawing.Size(198, 18);
      this.checkBoxOpenEditor.Location = new System.Drawing.Point(12, 12);
      this.checkBoxOpenEditor.TabIndex = 1;
      this.checkBoxOpenEditor.TabStop = true;
      this.checkBoxOpenEditor.CheckedChanged += new EventHandler(this.checkBoxOpenEditor_CheckedChanged);

      // 
      // buttonOK
      // 
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.AccessibleName = "acc_buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
      this.buttonOK.TabIndex = 2;
      this.buttonOK.TabStop = true;
      this.buttonOK.Size = new System.Drawing.Size(90, 20);
      this.buttonOK.Location = new System.Drawing.Point(481, 11);

      // 
      // buttonCancel
      // 
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.AccessibleName = "acc_buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
      this.buttonCancel.TabIndex = 3;
      this.buttonCancel.TabStop = true;
      this.buttonCancel.Size = new System.Drawing.Size(90, 20);
      this.buttonCancel.Location = new System.Drawing.Point(585, 11);

      this.Controls.Add(this.panelName);
      this.Controls.Add(this.panelTypeSelector);
      this.Controls.Add(this.paletteAddInfos);
      this.Controls.Add(this.panelButtons);
      this.DoubleBuffered = true;
      this.Name = "NewUserDataTypeControl";
      this.AccessibleName = "acc_NewUserDataTypeControl";
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);

      this.panelName.ResumeLayout(false);
      this.panelTypeSelector.ResumeLayout(false);
      this.paletteAddInfos.ResumeLayout(false);
      this.panelButtons.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.textBoxName)).EndInit();
      if (textBoxNamespace != null)
      {
        ((System.ComponentModel.ISupportInitialize)(this.textBoxNamespace)).EndInit();
      }
      ((System.ComponentModel.ISupportInitialize)(this.textBoxDetailsContent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxComment)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxTitle)).EndInit();

      this.Size = new System.Drawing.Size(m_ParentForm.Width, m_ParentForm.Height);
      this.Location = new System.Drawing.Point(1, 1);

      this.ResumeLayout(false);
    }
    /// <summary>
    /// Item order fixes the combo indices used by m_DefaultIndexOfSelectedBaseType: Byte 0, Word 1,
    /// DWord 2, LWord 3, Int 4, DInt 5, and so on to ULInt 11.
    /// </summary>
    private void FillSupportedDatatypes()
    {
      m_ComboBoxBaseType.Items.Add(TypeClass.Byte);
      m_ComboBoxBaseType.Items.Add(TypeClass.Word);
      m_ComboBoxBaseType.Items.Add(TypeClass.DWord);
      m_ComboBoxBaseType.Items.Add(TypeClass.LWord);
      m_ComboBoxBaseType.Items.Add(TypeClass.Int);
      m_ComboBoxBaseType.Items.Add(TypeClass.DInt);
      m_ComboBoxBaseType.Items.Add(TypeClass.SInt);
      m_ComboBoxBaseType.Items.Add(TypeClass.LInt);
      m_ComboBoxBaseType.Items.Add(TypeClass.UInt);
      m_ComboBoxBaseType.Items.Add(TypeClass.UDInt);
      m_ComboBoxBaseType.Items.Add(TypeClass.USInt);
      m_ComboBoxBaseType.Items.Add(TypeClass.ULInt);
    }
  }
}
