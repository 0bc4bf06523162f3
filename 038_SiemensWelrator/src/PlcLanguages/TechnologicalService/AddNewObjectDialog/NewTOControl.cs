/*
 * Hosts the dialog content for picking a technological object type and creating a data block for
 * it under the parent object. Init builds the layout, reads group buttons from installation XML
 * files, restores saved settings and clicks the last used group button. A group click sets up an
 * instruction browser whose FilterCallback shows only elements of that group, and a browser
 * selection fills in the name, the header fields and the detail panel. OK, Enter or a double-click
 * validates the input and then runs creation as a command whose Execute calls back into
 * DoCreateToDataBlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FileService;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.CommonServices.Transactions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.TechnologicalService.Logging;
using Siemens.Welrator.PlcLanguages.TechnologicalService.Umac;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.CommonServices.SettingsService;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
    public partial class NewTOControl : Siemens.Automation.UI.Controls.UserControl, ICommandTarget, ICommandTargetServiceProvider
    {
        #region Private fields

        /// <summary>
        /// Combined with the executing assembly name to build the multi-language messages and the
        /// details palette caption.
        /// </summary>
        private const string ResourceNamespace = "Siemens.Simatic.PlcLanguages.TechnologicalService.Resource";
        /// <summary>
        /// Resource key of the details palette caption, looked up in ResourceNamespace.
        /// </summary>
        private const string Additionalinformation = "Additionalinformation";
        /// <summary>
        /// Element names that ReadButtonXml reads from each button file: Namespace and Assembly
        /// first, then Icon, Label, ToolTip and Cascaded for each Button, and an optional SharedTO
        /// block.
        /// </summary>
        private const string XmlTagsNamespace = "Namespace";
        private const string XmlTagsAssembly = "Assembly";
        private const string XmlTagsButton = "Button";
        private const string XmlTagsIcon = "Icon";
        private const string XmlTagsLabel = "Label";
        private const string XmlTagsToolTip = "ToolTip";
        private const string XmlTagsCascaded = "Cascaded";
        /// <summary>
        /// Attribute names on a Button element; tabIndex becomes the dictionary key and the
        /// button's TabIndex.
        /// </summary>
        private const string XmlAttributesTabIndex = "tabIndex";
        private const string XmlAttributesTechCategory = "techCategory";
        private const string XmlTagsSharedTO = "SharedTO";
        private const string XmlTagsType = "Type";
        private const string XmlTagsTypePostfix = "TypePostfix";
        private const string XmlTagsDescription = "Description";
        private const string XmlTagsVersion = "Version";
        private const string XmlTagsAuthor = "Author";
        private const string XmlTagsFamily = "Family";
        private const string XmlTagsUserDefindedID = "UserDefindedID";
        private const string XmlTagsUserLanguage = "Language";
        /// <summary>
        /// Suffixes appended to a button's Icon value to pick the image for each visual state in
        /// GenerateButton.
        /// </summary>
        private const string ButtonActive = "Active";
        private const string ButtonInactive = "Inactive";
        private const string ButtonNormal = "Normal";
        /// <summary>
        /// StoreSessionState and RestoreSessionState use literal keys equal to this path followed
        /// by one of the three setting keys below.
        /// </summary>
        private const string SettingPath = "PLTOSupport/AddNewTODialog/";
        private const string SettingKey_LastSelectedTOButton = "LastSelectedTOButton";
        private const string SettingKey_AddAndOpenInEditor = "AddAndOpenInEditor";
        private const string SettingKey_DetailsCollapsed = "DetailsCollapsed";
        public const int Border = 12;
        /// <summary>
        /// Vertical gap between stacked group buttons; with a size of 96, each button starts 108
        /// pixels below the one before it.
        /// </summary>
        public const int MainGroupButtonDistance = 12;
        public const int MainGroupButtonSize = 96;
        /// <summary>
        /// DLC id loaded in CheckProjectUpdate to try enabling the service pack feature set inside
        /// an active transaction.
        /// </summary>
        private const string ServicePackProjectCompatibilityService = "Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService";
        /// <summary>
        /// Applied to textBoxName.MaxLength in Init.
        /// </summary>
        private const int MaximumNameLength = 125;
        /// <summary>
        /// Threshold for the length checks: a trimmed length below it means the text is empty.
        /// </summary>
        private const int OneCharacter = 1;
        /// <summary>
        /// Edge length in pixels of the square bitmaps taken from each icon resource.
        /// </summary>
        private const int ButtonIconSize = 48;

        /// <summary>
        /// Text captured on KeyDown so that KeyUp can skip work when a key, such as an arrow, left
        /// the name unchanged.
        /// </summary>
        private string m_TextBoxNameContent_WhenKeyDown;
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Backing field for RolloutTipInfo, which creates it on first access.
        /// </summary>
        private RolloutInfo m_RolloutTipInfo;
        private VELVOTROLibraryService m_PLCLibraryService;
        /// <summary>
        /// Holds either a TypeDetailsTO placed in groupBoxTypeDetails or an UpgradeDetails placed
        /// in panelTypeSelector; RemoveTypeDetailArea tells the two apart by type.
        /// </summary>
        private Siemens.Automation.UI.Controls.UserControl m_ActiveDetailsControl;
        /// <summary>
        /// Exists only while the selected element's service offers IRelatedObjectSelection and
        /// returns a property adapter.
        /// </summary>
        private RelatedObjectSelectionControl m_RelatedObjectSelectionControl;
        private IPropertyAdapter m_RelatedObjectPropertyAdapter;
        private readonly ICoreObject m_Parent;
        private readonly Siemens.Automation.UI.Controls.Form m_ParentForm;
        private IBlockService m_BlockService;
        private ISettingsService m_SettingsService;
        /// <summary>
        /// Created on the first group click that does not show the upgrade panel; ToBrowserCreated
        /// records whether this has happened.
        /// </summary>
        private IInstructionBrowser m_InstructionBrowser;
        /// <summary>
        /// Filter element of the selected browser node; null for folder nodes and before any
        /// selection, which keeps OK disabled for non-shared groups.
        /// </summary>
        private IFilterElement m_CurFilterElement;
        /// <summary>
        /// Kept so that UICultureChanged can replay the last selection after a language switch.
        /// </summary>
        private IGuiNode m_CurGuiNode;
        /// <summary>
        /// Controller of the parent, passed to the browser, the filter and the library lookups.
        /// </summary>
        private readonly ICoreObject m_ControllerTarget;
        private ILibraryContentService m_LibraryContentService;
        /// <summary>
        /// Becomes true once the user types a non-empty name, so that automatic default naming on a
        /// new selection does not overwrite it.
        /// </summary>
        private bool m_IsToNameChanged;
        private bool m_IsPortalView;
        /// <summary>
        /// Copied from the clicked group's IsSharedTO; shared groups create a block from XML data
        /// without any browser selection.
        /// </summary>
        private bool m_IsSharedTo;
        /// <summary>
        /// Keyed by the XML tabIndex, which GenerateButton also assigns as the button's TabIndex so
        /// that TechnologyButtonClick can look the data up again.
        /// </summary>
        private SortedDictionary<int, TechnologyButtonData> m_TechBtns;
        private bool ToBrowserCreated;
        /// <summary>
        /// Project compatibility version that triggers the upgrade check in CheckProjectUpdate.
        /// </summary>
        private readonly Version m_V14;
        /// <summary>
        /// Feature set version that CheckProjectUpdate tries to enable.
        /// </summary>
        private readonly Version m_V14SP1;
        /// <summary>
        /// Trimmed name of the most recent creation attempt, set in DoCreateToDataBlock.
        /// </summary>
        internal static string LastNewAddedToName;
        /// <summary>
        /// Previously selected group button; its BackColor is reset when another group is chosen.
        /// </summary>
        private IconicButton m_LastButton;
        /// <summary>
        /// TabIndex of the selected group, -1 before the first click; FilterCallback compares an
        /// element's tech category argument with its string form.
        /// </summary>
        private int m_ToGroup = -1;
        /// <summary>
        /// Position of the selected button among the iconic buttons, not its TabIndex; it is
        /// persisted between sessions and -1 means none.
        /// </summary>
        private int m_LastSelectedTOButton = -1;
        /// <summary>
        /// Name box background colours; the error colour also acts as a flag that
        /// CheckDataBevorCreateBlock and textBoxName_KeyUp read back from BackColor.
        /// </summary>
        private readonly Color m_ColorOK = Color.White;
        private readonly Color m_ColorError = ThemeManager.Instance.GetTheme().Color.GridErrorInput;
        /// <summary>
        /// Disposed in Dispose after the controls are released.
        /// </summary>
        private readonly ImageResourceManager m_ImageResourceManager = new ImageResourceManager();

        #endregion

        /// <summary>
        /// Initializes a new instance of the NewTOControl class.
        /// </summary>
        /// <param name="workingContext">The current working context.</param>
        /// <param name="parent">Represent the parent object of the Control.</param>
        /// <param name="parentForm">The form that encloses the control.</param>
        public NewTOControl(IWorkingContext workingContext, ICoreObject parent, Siemens.Automation.UI.Controls.Form parentForm)
        {
            // The browser is built lazily by the first group click, so this starts false.
            ToBrowserCreated = false;
            // Each argument is stored only when non-null, and these readonly fields can be set
            // only here.
            if (workingContext != null)
            {
                m_WorkingContext = workingContext;
            }

            if (parentForm != null)
            {
                m_ParentForm = parentForm;
            }

            if (parent != null)
            {
                m_Parent = parent;

                // The controller target is resolved once and reused by the browser filter and
                // every library lookup.
                m_ControllerTarget = m_Parent.GetTarget();
            }

            m_V14 = new Version(14, 0, 0, 0);
            m_V14SP1 = new Version(14, 0, 1, 0);

            // SettingsService is null when there is no working context; DisposeControl removes the
            // same handler for the same key.
            if (SettingsService != null)
            {
                SettingsService.AddSettingChangedEventHandler("_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE", UICultureChanged);
            }
        }

        /// <summary>
        /// Call once after construction and after setting IsPortalView, because the portal branch
        /// reads that property here; the result is NewToInfo.OK on every path.
        /// </summary>
        public NewToInfo Init()
        {
            NewToInfo result = NewToInfo.OK;
            SuspendLayout();
            // The designer controls must exist before any of the following assignments touch them.
            InitializeComponent();
            textBoxName.MaxLength = MaximumNameLength;
            UIHelper.ApplyFix(this.Controls);
            // Texts are bound to multi-language keys named after each control, while the palette
            // caption comes from the shared TO resource namespace.
            labelName.MultiLanguageText = new MultiLanguageString("labelName.Text", GetType());
            paletteDetails.MultiLanguageCaption = new MultiLanguageString(Additionalinformation, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ResourceNamespace);
            labelTitle.MultiLanguageText = new MultiLanguageString("labelTitle.Text", GetType());
            labelComment.MultiLanguageText = new MultiLanguageString("labelComment.Text", GetType());
            labelHeaderVersion.MultiLanguageText = new MultiLanguageString("labelHeaderVersion.Text", GetType());
            labelHeaderAuthor.MultiLanguageText = new MultiLanguageString("labelHeaderAuthor.Text", GetType());
            labelHeaderFamily.MultiLanguageText = new MultiLanguageString("labelHeaderFamily.Text", GetType());
            labelHeaderUserID.MultiLanguageText = new MultiLanguageString("labelHeaderUserID.Text", GetType());
            checkBoxOpenEditor.MultiLanguageText = new MultiLanguageString("checkBoxOpenEditor.Text", GetType());

            buttonOK.MultiLanguageText = new MultiLanguageString("buttonOK.Text", GetType());
            buttonCancel.MultiLanguageText = new MultiLanguageString("buttonCancel.Text", GetType());

            paletteDetails.CollapsedChanged += paletteDetails_CollapsedChanged;
            paletteDetails.RendererStyle = RendererStyles.Style2007;

            // The four header fields are read-only and skipped in tab order; they are filled from
            // library header data or from a shared group's XML values.
            textBoxVersion.ReadOnly = true;
            textBoxVersion.TabStop = false;

            textBoxFamily.ReadOnly = true;
            textBoxFamily.TabStop = false;

            textBoxAuthor.ReadOnly = true;
            textBoxAuthor.TabStop = false;

            textBoxUserID.ReadOnly = true;
            textBoxUserID.TabStop = false;

            panelButtons.BackColor = ThemeManager.Instance.GetTheme().Color.DialogDark;

            // In portal view there is no cancel path, so OK moves into Cancel's place and uses a
            // different caption.
            if (IsPortalView == true)
            {
                buttonCancel.Enabled = false;
                buttonCancel.Visible = false;
                buttonOK.Location = buttonCancel.Location;

                buttonOK.MultiLanguageText = new MultiLanguageString("buttonOK.TextForPortalMode", GetType());
            }

            // With the form's AcceptButton and CancelButton set, Enter and Escape on the form act
            // as OK and Cancel.
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = buttonOK;
                ParentForm.CancelButton = buttonCancel;
            }

            // Buttons exist before RestoreSessionState loads m_LastSelectedTOButton, which is then
            // range-checked against them.
            InitMainGroupButtons();
            ResumeLayout();

            RestoreSessionState();

            if (panelScrollerTypeSelector.Controls.Count > 0)
            {
                int toIndex = 0;
                // Example: a saved index of 3 with 5 buttons selects index 3; a saved 7 or -1
                // falls back to index 0.
                if ((m_LastSelectedTOButton > -1) && (panelScrollerTypeSelector.Controls.Count > m_LastSelectedTOButton))
                {
                    toIndex = m_LastSelectedTOButton;
                }
                result = NewToInfo.OK;
                // Passing the button as sender runs the normal click path, which builds the
                // browser and the details for the initial group.
                TechnologyButtonClick(panelScrollerTypeSelector.Controls[toIndex], null);
                // Scrolls the restored button into view once the control becomes visible; index 0
                // is already at the top, so it is skipped.
                if (panelScrollerTypeSelector.VerticalScroll.Visible && (m_LastSelectedTOButton > 0))
                {
                    VisibleChanged += OnVisibleChanged;
                }
            }

            return result;
        }

        /// <summary>
        /// Adjusts the layout when the details palette is collapsed or expanded.
        /// </summary>
        private void paletteDetails_CollapsedChanged(object sender, EventArgs e)
        {
            // Example: header 24, container 150, palette Top 300; expanded gives height 174 and
            // buttons at y 474, collapsed puts buttons at y 324.
            int containerHeight = paletteDetails.HeaderHeight;
            if (!paletteDetails.Collapsed)
            {
                containerHeight += paletteDetails.ContainerHeight;
                paletteDetails.Height = containerHeight;
            }

            panelButtons.Location = new Point(0, paletteDetails.Top + containerHeight);
            // Reports the new bottom edge of the button panel so a subscriber can fit the dialog
            // height.
            OnChangeDialogHeight(panelButtons.Bottom);
        }

        /// <summary>
        /// Remove event handler
        /// </summary>
        public void DisposeControl()
        {
            if (SettingsService != null)
            {
                SettingsService.RemoveSettingChangedEventHandler("_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE", UICultureChanged);
            }

            // some method for the task card content control is called/some event are fired when the parent control is disposed
            // thats why the VisibleChanged event must be removed first
            this.VisibleChanged -= OnVisibleChanged;

            // The related object area is released even when no browser was ever created.
            RemoveRelatedObjectSelectionArea();

            // The remaining unsubscriptions only run once CreateTOBrowser has produced a browser.
            if (m_InstructionBrowser != null)
            {
                m_InstructionBrowser.InstructionDoubleClicked -= InstructionBrowser_InstructionDoubleClicked;
                m_InstructionBrowser.InstructionEnterKeyPressed -= InstructionBrowser_InstructionEnterKeyPressed;
                m_InstructionBrowser.Filter -= FilterCallback;
                m_InstructionBrowser.SelectedInstructionChanged -= InstructionBrowser_SelectedInstructionChanged;

                // Every generated group button was given TechnologyButtonClick in GenerateButton,
                // so each one is detached here.
                foreach (object ctrl in panelScrollerTypeSelector.Controls)
                {
                    if (ctrl.GetType() == typeof(IconicButton))
                    {
                        IconicButton button = ctrl as IconicButton;
                        if (button != null)
                        {
                            button.Click -= TechnologyButtonClick;
                        }
                    }
                }

                if (paletteDetails != null)
                {
                    paletteDetails.CollapsedChanged -= paletteDetails_CollapsedChanged;
                }

                if (textBoxName != null)
                {
                    textBoxName.KeyUp -= textBoxName_KeyUp;
                    textBoxName.Leave -= textBoxName_Leave;
                    textBoxName.GotFocus -= textBoxName_GotFocus;
                }

                if (buttonCancel != null)
                {
                    buttonCancel.Click -= buttonCancel_Click;
                }

                if (buttonOK != null)
                {
                    buttonOK.Click -= buttonOK_Click;
                }

                ((System.IServiceProvider)m_InstructionBrowser).GetService<Control>().Dispose();
            }
        }

        #region Private methods -> Initialization

        /// <summary>
        /// DLC id of the instruction browser that CreateTOBrowser loads.
        /// </summary>
        const string s_InstructionBrowserControlDlcId = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.InstructionBrowser";
        private void CreateTOBrowser()
        {
            IDlc filterControl = m_WorkingContext.DlcManager.Load(s_InstructionBrowserControlDlcId, true);

            if (filterControl != null)
            {
                m_InstructionBrowser = filterControl as IInstructionBrowser;

                if (m_InstructionBrowser != null)
                {
                    // Target and event handlers are attached after Configure and before
                    // DoOperation runs on the browser.
                    m_InstructionBrowser.Configure();
                    m_InstructionBrowser.ControllerTarget = m_ControllerTarget;
                    m_InstructionBrowser.InstructionDoubleClicked += InstructionBrowser_InstructionDoubleClicked;
                    m_InstructionBrowser.InstructionEnterKeyPressed += InstructionBrowser_InstructionEnterKeyPressed;
                    m_InstructionBrowser.Filter += FilterCallback;
                    m_InstructionBrowser.SelectedInstructionChanged += InstructionBrowser_SelectedInstructionChanged;

                    m_InstructionBrowser.AutoExpandAll = true;
                    m_InstructionBrowser.DoOperation();
                    m_InstructionBrowser.DescriptionVisible = false;
                    m_InstructionBrowser.StoreVersionChangeAtOnce = true;
                }

                // The browser's WinForms control is obtained through its service provider and
                // placed on the left of groupBoxTypeDetails, with the details panel to its right
                // at a scaled x of 289.
                Control internalControl = ((System.IServiceProvider)m_InstructionBrowser).GetService<Control>();

                if (internalControl != null)
                {
                    internalControl.Size = new Size(251, 420);
                    internalControl.Location = new Point(19, 13);
                    internalControl.TabIndex = 0;
                    UIHelper.ApplyFix(internalControl);

                    groupBoxTypeDetails.Controls.Add(internalControl);
                }
            }
        }

        /// <summary>
        /// Triggered when the active item in the element tree of the browser is changed.
        /// Used to update the right controlpanel
        /// </summary>
        private void InstructionBrowser_SelectedInstructionChanged(object sender, InstructionEventArgs e)
        {
            // Defaults stay empty so the folder text lookup still runs when the event carries no
            // element.
            string strStringRessource = string.Empty;
            string strStringName = string.Empty;
            string strNameResId = string.Empty;

            m_CurGuiNode = e.Element;
            if (e.Element != null)
            {
                strStringRessource = e.Element.StringResourceAssembly;
                strStringName = e.Element.StringResourceName;
                strNameResId = e.Element.NameResId;
            }

            // Only element nodes carry a filter element; folder nodes leave m_CurFilterElement
            // null.
            IGuiElementNode node = e.Element as IGuiElementNode;
            if (node != null)
            {
                m_CurFilterElement = node.FilterElement;
            }
            else
            {
                m_CurFilterElement = null;
            }

            // Folder or disabled nodes clear and disable the main area and show an explanatory
            // text in the details panel instead of type data.
            if (m_CurFilterElement == null || (node != null && node.DisplayState == LCSFilterResults.Disabled))
            {
                SetMainAreaVisiblity(false);
                RemoveTypeDetailArea();
                RemoveRelatedObjectSelectionArea();
                string strText;
                if (m_CurFilterElement == null)
                {
                    // The resource key is the node's NameResId followed by "_ToFolder", so a
                    // NameResId of "X" looks up "X_ToFolder".
                    strText = Helper.GetStringFromResource(strNameResId + "_ToFolder", strStringName, strStringRessource);
                }
                else
                {
                    MultiLanguageString info = new MultiLanguageString("MsgToDesabled", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ResourceNamespace);
                    strText = info.ToString();
                }

                // TypeDetailsTO receives the single entry "ToFolderDescrpt" instead of the icon,
                // type name and description.
                NameObjectCollection collection = new NameObjectCollection();
                collection.Add("ToFolderDescrpt", strText);
                CreateTypeDetailsArea(collection);
                return;
            }

            // A valid, enabled element fills the name, header fields and details from the library.
            SetGuiDataToFilterItem();
        }

        private void InstructionBrowser_InstructionEnterKeyPressed(object sender, InstructionEventArgs e)
        {
            // Ignored while OK is disabled, so the keyboard cannot create a block in a state the
            // button would refuse.
            if ((e.Element == null) || buttonOK.Enabled == false)
            {
                return;
            }
            // Session settings are stored only after validation passes, matching buttonOK_Click.
            if (CheckDataBevorCreateBlock())
            {
                DoOperationForChoosedTO();
                StoreSessionState();
            }
        }

        /// <summary>
        /// Triggered when an element in the element tree of the browser
        /// is double clicked.
        /// </summary>
        private void InstructionBrowser_InstructionDoubleClicked(object sender, InstructionEventArgs e)
        {
            // Same guard as the Enter handler: no element or a disabled OK means nothing happens.
            if ((e.Element == null) || buttonOK.Enabled == false)
            {
                return;
            }

            if (CheckDataBevorCreateBlock())
            {
                DoOperationForChoosedTO();
                StoreSessionState();
            }
        }

        /// <summary>
        /// Used to determine the display status of an item in the element tree of the TO/HIO 
        /// browser
        /// </summary>
        /// <param name="element">
        /// The element that is checked. Can be null. In this case the filter method itself 
        /// is responsible to dispose on this
        /// </param>
        /// <returns>The visibility of the element paased</returns>
        private LCSFilterResults FilterCallback(IFilterElement element)
        {
            // Example: with m_ToGroup 2, a "TO" element that has the row
            // ("Siemens.Simatic.TO.TechCategory", "2") defers to its service, a row value of "3"
            // gives GroupHidden, and any element of a shared group is hidden.
            if (element != null)
            {
                if (element.Type.Equals("TO") || element.Type.Equals("TA"))
                {
                    string[,] additionalValues = element.AdditionalArguments;
                    if (additionalValues != null && additionalValues.Length > 0)
                    {
                        // AdditionalArguments is a two-column table: column 0 holds the key and
                        // column 1 the value.
                        for (long index = 0; index < additionalValues.GetLongLength(0); index++)
                        {
                            if (additionalValues[index, 0].Equals("Siemens.Simatic.TO.TechCategory") && additionalValues[index, 1].Equals(m_ToGroup.ToString()) && !m_IsSharedTo)
                            {
                                IAddNewTOSupport filter = this.GetInterfaceForTO<IAddNewTOSupport>(element);
                                if (filter != null)
                                {
                                    // The first matching row decides, through the element's own
                                    // IAddNewTOSupport service, whether the element is available
                                    // for this controller.
                                    return filter.IsTOFeatureAvailable(m_ControllerTarget, element);
                                }
                            }
                        }
                    }
                }
            }

            // Anything not decided above is hidden, including elements whose service lacks
            // IAddNewTOSupport.
            return LCSFilterResults.GroupHidden;
        }

        private void SetGuiDataToFilterItem()
        {
            NameObjectCollection data = new NameObjectCollection();
            // Lookup key is "GUID:" followed by the upper-case type GUID, searched in the
            // controller's instruction namespace; without a match the method returns and leaves
            // the area unchanged.
            VELVOTROLibraryElement libElement = PLCLibraryService.FindPlcLibraryElement("GUID:" + m_CurFilterElement.TypeGUID.ToString().ToUpperInvariant(), m_ControllerTarget, LibraryElementNamespace.InstructionPart);
            if (libElement == null)
            {
                return;
            }

            using (ICoreObjectCollection linkedObjects = libElement.CoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts, GetLinkedObjectsFlags.DoLoad))
            {
                if (linkedObjects != null && linkedObjects.Count > 0)
                {
                    // The first visible linked part is the concrete block; its name in
                    // buttonOK.Tag later serves as the reserved name, as an enable condition for
                    // OK and as the part name for the language lookup.
                    ICoreObject concretePart = linkedObjects[0];
                    ICoreAttributes concretePartAttributes = concretePart.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                    buttonOK.Tag = concretePartAttributes.Name;

                    // Clears the fields, keeping a user-typed name, and enables OK, since Tag has
                    // just been set.
                    SetMainAreaVisiblity(true);

                    // A default name is proposed only while the user has not typed one.
                    if (m_IsToNameChanged == false)
                    {
                        if (LibraryContentService != null)
                        {
                            ILibraryInfoElement libInfo = LibraryContentService.GetLibraryInfoElement(new Guid(m_CurFilterElement.VersionGUID.ToString().ToUpperInvariant()));
                            if (libInfo != null)
                            {
                                IGeneralBlockSourceData sourceAttributes = (IGeneralBlockSourceData)concretePart.GetAttributeSet(typeof(IGeneralBlockSourceData));
                                if (sourceAttributes != null)
                                {
                                    MultiLanguageString defBDName = libInfo.GetDBDefaultName(sourceAttributes.OriginalPartName);
                                    if (defBDName != null && defBDName.IsValid && defBDName.ToString().Length > 0)
                                    {
                                        string strDefBDName = defBDName.ToString();
                                        // Example: a default of "Axis" becomes
                                        // GetUniqueName("Axis_1"), while "Axis_1" or "Axis_10" is
                                        // passed unchanged because it already ends in 0 or 1.
                                        if (strDefBDName.EndsWith("0", true, CultureInfo.InvariantCulture) || strDefBDName.EndsWith("1", true, CultureInfo.InvariantCulture))
                                        {
                                            textBoxName.Text = BlockService.GetUniqueName(m_Parent, strDefBDName);
                                        }
                                        else
                                        {
                                            textBoxName.Text = BlockService.GetUniqueName(m_Parent, strDefBDName + "_1");
                                        }
                                    }
                                }
                            }
                        }

                        // Falls back to the concrete part name plus "_1" when no usable library
                        // default was found.
                        if (textBoxName.Text.Length < OneCharacter)
                        {
                            textBoxName.Text = BlockService.GetUniqueName(m_Parent, concretePartAttributes.Name + "_1");
                        }
                    }
                    else
                    {
                        // A user-typed name is kept but revalidated against the new reserved name,
                        // without a tooltip.
                        Validation(false);
                    }

                    // Icon, type name and long description come from the element's own service
                    // when it declares a DLC id.
                    if (string.IsNullOrEmpty(m_CurFilterElement.DLCServiceID) == false)
                    {
                        IAddNewTOSupport toDetailsSupport = this.GetInterfaceForTO<IAddNewTOSupport>(m_CurFilterElement);
                        if (toDetailsSupport != null)
                        {
                            Icon toIcon = toDetailsSupport.GetTOTypeIcon(m_CurFilterElement);
                            data.Add(XmlTagsIcon, toIcon);
                            string toTypeName = toDetailsSupport.GetTOType(m_CurFilterElement);
                            data.Add("TypeName", toTypeName);
                            string toTypeDescription = toDetailsSupport.GetTOLongDescription(m_CurFilterElement);
                            data.Add(XmlTagsDescription, toTypeDescription);
                        }
                    }

                    // Header values of the concrete part fill the read-only author, family,
                    // version and user ID fields.
                    VelvoTroHeaderData headerData = concretePart.GetAttributeSet(typeof(VelvoTroHeaderData)) as VelvoTroHeaderData;
                    if (headerData != null)
                    {
                        textBoxAuthor.Text = headerData.HeaderAuthor;
                        textBoxFamily.Text = headerData.HeaderFamily;
                        textBoxVersion.Text = headerData.HeaderVersion;
                        textBoxUserID.Text = headerData.HeaderName;
                    }

                    textBoxComment.Text = string.Empty;
                    textBoxTitle.Text = string.Empty;
                }
            }

            // The details area is rebuilt on every call; when no visible part was found it
            // receives an empty collection.
            CreateTypeDetailsArea(data);
            CreateRelatedObjectSelectionArea();

            string msg = string.Empty;
            // An invalid header version is shown as a rollout tip next to the version box, and the
            // later version check in CheckDataBevorCreateBlock blocks creation.
            if (!CheckVersionRules(textBoxVersion.Text, out msg))
            {
                this.DisplayErrorToolTip(msg, textBoxVersion);
            }
            this.Validation(false);
        }

        /// <summary>
        /// Create the main group buttons
        /// </summary>
        private void InitMainGroupButtons()
        {
            // Buttons are stacked vertically at x 16 in ascending tabIndex order because
            // SortedDictionary enumerates by key; three buttons land at y 0, 108 and 216.
            m_TechBtns = GetTechnologyButtons();

            if ((m_TechBtns != null) && (m_TechBtns.Count > 0))
            {
                Point btnPos = new Point(16, 0);
                Size btnSize = new Size(MainGroupButtonSize, MainGroupButtonSize);
                foreach (KeyValuePair<int, TechnologyButtonData> item in m_TechBtns)
                {
                    item.Value.Button = GenerateButton(btnPos, btnSize, item.Value);

                    panelScrollerTypeSelector.Controls.Add(item.Value.Button);
                    btnPos.Y += MainGroupButtonSize + MainGroupButtonDistance;
                }
            }
        }

        private IconicButton GenerateButton(Point buttonLocation, Size buttonSize, TechnologyButtonData buttonData)
        {
            // Name and Tag carry the tech category, and TabIndex carries the dictionary key that
            // TechnologyButtonClick uses for its lookup.
            IconicButton b = new IconicButton();
            b.ButtonLayout = IconicButtonLayout.Right_DownAndOver;
            b.EnableAutoPreselect = true;
            b.Location = buttonLocation;
            b.TabIndex = buttonData.TabIndex;
            b.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            b.Click += TechnologyButtonClick;
            b.Name = buttonData.TechCategory;
            b.UseVisualStyleBackColor = false;
            b.Tag = buttonData.TechCategory;
            // In switch mode a button keeps a pressed state; TechnologyButtonClick clears it on
            // all buttons and sets it on the clicked one.
            b.SwitchMode = true;

            try
            {
                // Trimmed to the executing assembly's folder, including the trailing backslash.
                string dir = Assembly.GetExecutingAssembly().Location;
                dir = dir.Remove(dir.LastIndexOf(@"\") + 1);
                // The resource named Icon plus "Active" supplies the default and pressed images,
                // Icon plus "Inactive" the disabled image, and Icon plus "Normal" the normal and
                // hover images, each at 48 by 48 pixels.
                ImageResource iconResource = m_ImageResourceManager.Get(buttonData.ResourceAssembly, buttonData.ResourceNamespace, buttonData.Icon + ButtonActive);

                b.IconDefault = iconResource.Bitmap(new Size(ButtonIconSize, ButtonIconSize));
                b.IconDown = iconResource.Bitmap(new Size(ButtonIconSize, ButtonIconSize));

                iconResource = m_ImageResourceManager.Get(dir + buttonData.ResourceAssembly, buttonData.ResourceNamespace, buttonData.Icon + ButtonInactive);
                b.IconDisabled = iconResource.Bitmap(new Size(ButtonIconSize, ButtonIconSize));

                iconResource = m_ImageResourceManager.Get(dir + buttonData.ResourceAssembly, buttonData.ResourceNamespace, buttonData.Icon + ButtonNormal);
                b.IconNormal = iconResource.Bitmap(new Size(ButtonIconSize, ButtonIconSize));
                b.IconOver = iconResource.Bitmap(new Size(ButtonIconSize, ButtonIconSize));
            }
            catch (MissingManifestResourceException)
            {
                // A missing resource ends the icon setup early; the button is still sized,
                // labelled and returned.
                b.Name += string.Empty;
            }

            b.Size = buttonSize;
            // The label key is resolved in the group's own resource assembly and namespace taken
            // from the XML file.
            b.MultiLanguageText = new MultiLanguageString(buttonData.Label, buttonData.ResourceAssembly, buttonData.ResourceNamespace);
            return b;
        }

        private SortedDictionary<int, TechnologyButtonData> GetTechnologyButtons()
        {
            SortedDictionary<int, TechnologyButtonData> technologyButtons = new SortedDictionary<int, TechnologyButtonData>();

            IFileService fileServices = FileServiceFacade.FileService;
            // The button definition files are looked up in a folder relative to the installation.
            FilePath buttonXmlDir = FilePath.CreateFilePath(FileServiceStrategy.Installation, @"Data\IECPL\PLTOSupport\AddNewTO\");
            // Without the folder the dictionary stays empty, no buttons are created and Init skips
            // the initial click.
            if (!fileServices.ExistsDirectory(buttonXmlDir))
            {
                return technologyButtons;
            }

            // Get sorted infos about button xml files
            IEnumerable<FilePath> buttonXmlFileList = fileServices.GetFiles(buttonXmlDir, "*.xml");

            // Extract the control data from the Button files
            foreach (FilePath buttonXml in buttonXmlFileList)
            {
                // Files are read in the order the file service lists them, and the first file to
                // define a tabIndex wins because later duplicates are skipped.
                ReadButtonXml(ref technologyButtons, buttonXml.RelativePath);
            }

            return technologyButtons;
        }

        private NewToInfo ReadButtonXml(ref SortedDictionary<int, TechnologyButtonData> technologyButtons, string buttonXml)
        {
            if (technologyButtons == null)
            {
                // The dictionary is filled in place, so it must exist before the call.
                throw new ArgumentNullException("technologyButtons", "The parameter technologyButtons is set to NULL reference.");
            }

            IFileService fileServices = FileServiceFacade.FileService;

            // A missing file returns ButtonXmlFileNotFound and leaves the dictionary untouched;
            // GetTechnologyButtons ignores the return value.
            if ((string.IsNullOrEmpty(buttonXml)) || (!fileServices.FileExists(buttonXml)))
            {
                return NewToInfo.ButtonXmlFileNotFound;
            }

            using (Stream stream = fileServices.OpenFile(buttonXml))
            {
                using (XmlReader xrConfig = XmlReader.Create(stream))
                {
                    // Namespace and Assembly appear once per file and are shared by all of its
                    // buttons.
                    string resourceNamespace = ReadNextValue(xrConfig, XmlTagsNamespace);
                    string resourceAssembly = ReadNextValue(xrConfig, XmlTagsAssembly);

                    // Each Section gets a subtree reader, so the search for Button elements stays
                    // inside that section.
                    while (xrConfig.ReadToFollowing("Section"))
                    {
                        using (XmlReader xrData = xrConfig.ReadSubtree())
                        {
                            // The section's first attribute holds a controller family, compared
                            // with the parent's family after upper-casing both with the invariant
                            // culture.
                            xrConfig.MoveToFirstAttribute();
                            string family = xrConfig.Value;
                            string target = Helper.GetControllerTargetFamily(m_Parent);
                            if (family.ToUpper(CultureInfo.InvariantCulture).Equals(target.ToUpper(CultureInfo.InvariantCulture)))
                            {
                                while (xrData.ReadToFollowing(XmlTagsButton))
                                {
                                    string techCategory = string.Empty;
                                    int tabIndex = 0;
                                    // Attributes may come in any order; an unparsable tabIndex
                                    // leaves tabIndex at 0.
                                    while (xrData.MoveToNextAttribute())
                                    {
                                        switch (xrData.Name)
                                        {
                                            case XmlAttributesTechCategory:
                                                techCategory = xrData.Value;
                                                break;
                                            case XmlAttributesTabIndex:
                                                int.TryParse(xrData.Value, out tabIndex);
                                                break;
                                        }
                                    }

                                    // A button whose key is already taken is skipped entirely,
                                    // including its child values.
                                    if (!technologyButtons.ContainsKey(tabIndex))
                                    {
                                        string icon = ReadNextValue(xrData, XmlTagsIcon);
                                        string label = ReadNextValue(xrData, XmlTagsLabel);
                                        string toolTip = ReadNextValue(xrData, XmlTagsToolTip);
                                        string cascaded = ReadNextValue(xrData, XmlTagsCascaded);

                                        TechnologyButtonData data = new TechnologyButtonData();
                                        data.IsSharedTO = false;
                                        data.TechCategory = techCategory;
                                        data.TabIndex = tabIndex;
                                        data.Icon = icon;
                                        data.Label = label;
                                        data.ToolTip = toolTip;
                                        data.Cascaded = cascaded;
                                        data.ResourceAssembly = resourceAssembly;
                                        data.ResourceNamespace = resourceNamespace;

                                        // A SharedTO element marks the group as shared and
                                        // supplies the type, header data and block language used
                                        // without a browser selection.
                                        if (xrData.ReadToFollowing(XmlTagsSharedTO))
                                        {
                                            data.IsSharedTO = true;
                                            data.Type = ReadNextValue(xrData, XmlTagsType);
                                            data.TypePostfix = ReadNextValue(xrData, XmlTagsTypePostfix);
                                            data.Description = ReadNextValue(xrData, XmlTagsDescription);
                                            data.Version = ReadNextValue(xrData, XmlTagsVersion);
                                            data.Author = ReadNextValue(xrData, XmlTagsAuthor);
                                            data.Family = ReadNextValue(xrData, XmlTagsFamily);
                                            data.UserDefindedID = ReadNextValue(xrData, XmlTagsUserDefindedID);
                                            // language of the downloaded DB will be loaded from XML file 
                                            data.Language = ReadNextValue(xrData, XmlTagsUserLanguage);
                                        }

                                        technologyButtons.Add(tabIndex, data);
                                    }
                                }
                                // Only the first section matching the controller family is used
                                // from each file.
                                break;
                            }
                        }
                    }
                }
            }

            return NewToInfo.OK;
        }

        /// <summary>
        /// Moves to the next element with the given name, reads one more node (its text) and
        /// returns that node's value, so an element containing "Foo" yields "Foo".
        /// </summary>
        private static string ReadNextValue(XmlReader reader, string tagName)
        {
            reader.ReadToFollowing(tagName);
            reader.Read();
            return reader.Value;
        }
        #endregion

        #region Private methods -> TO details region

        /// <summary>
        /// Remove the shown configuration panel for TO automatic
        /// </summary>
        private void RemoveTypeDetailArea()
        {
            // A TypeDetailsTO lives in groupBoxTypeDetails and gets its Remove call first;
            // anything else is treated as the UpgradeDetails added to panelTypeSelector.
            TypeDetailsTO details = m_ActiveDetailsControl as TypeDetailsTO;
            if(details !=null)
            {
                details.Remove();
                if (groupBoxTypeDetails.Controls.Contains(details) == true)
                {
                    groupBoxTypeDetails.Controls.Remove(details);
                }
            }
            else
            {
                UpgradeDetails upDetails = m_ActiveDetailsControl as UpgradeDetails;
                if (panelTypeSelector.Controls.Contains(upDetails))
                {
                    panelTypeSelector.Controls.Remove(upDetails);
                }
            }
        }

        /// <summary>
        /// Create the shown configuration panel for TO automatic
        /// </summary>
        private void CreateTypeDetailsArea(NameObjectCollection parameters)
        {
            // remove the previous details control (if a TO was previous selected)
            this.RemoveTypeDetailArea();

            // A new details control is built on every call, after the previous one has been
            // removed above.
            m_ActiveDetailsControl = new TypeDetailsTO(m_Parent, BlockService);
            // Hidden while it is positioned and initialized, then shown once its content is ready.
            m_ActiveDetailsControl.Visible = false;
            m_ActiveDetailsControl.Dock = DockStyle.None;
            m_ActiveDetailsControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            // Position and size are DPI-scaled, placing the panel to the right of the browser
            // inside groupBoxTypeDetails.
            m_ActiveDetailsControl.Location = new Point(DpiAwarenessHelper.GetScaledValue(289), DpiAwarenessHelper.GetScaledValue(12));
            m_ActiveDetailsControl.Size = new Size(DpiAwarenessHelper.GetScaledValue(250), DpiAwarenessHelper.GetScaledValue(420));

            (m_ActiveDetailsControl as TypeDetailsTO).Initialize(parameters);

            m_ActiveDetailsControl.Visible = true;
            m_ActiveDetailsControl.TabIndex = 1;

            // Layout is suspended while the control is added so the group box is arranged once.
            SuspendLayout();
            groupBoxTypeDetails.Controls.Add(m_ActiveDetailsControl);
            ResumeLayout();
        }

        /// <summary>
        /// Removes the object selection control area which is shown in the lower area dialog to select related objects.
        /// </summary>
        private void RemoveRelatedObjectSelectionArea()
        {
            // The selection control is disposed and detached before the reference is dropped, so a
            // new selection starts without it.
            if (m_RelatedObjectSelectionControl != null)
            {
                m_RelatedObjectSelectionControl.Dispose();

                if (panelRelatedObjectSelection.Controls.Contains(m_RelatedObjectSelectionControl) == true)
                {
                    panelRelatedObjectSelection.Controls.Remove(m_RelatedObjectSelectionControl);
                }

                m_RelatedObjectSelectionControl = null;
            }

            // Unsubscribing keeps the old adapter from triggering validation after a new element
            // is selected.
            if (m_RelatedObjectPropertyAdapter != null)
            {
                m_RelatedObjectPropertyAdapter.PropertyChanged -= RelatedObjectPropertyAdapterPropertyChanged;
                m_RelatedObjectPropertyAdapter = null;
            }
        }

        /// <summary>
        /// Crate the object selection control area which will be shown in the lower area of the dialog.
        /// </summary>
        private void CreateRelatedObjectSelectionArea()
        {
            // Clears any previous area, so at most one selection control exists at a time.
            RemoveRelatedObjectSelectionArea();

            // The area appears only when the element's service implements IRelatedObjectSelection
            // and returns a property adapter.
            var relatedObjectSelectionSupport = this.GetInterfaceForTO<IRelatedObjectSelection>(m_CurFilterElement);

            if (relatedObjectSelectionSupport != null)
            {
                m_RelatedObjectPropertyAdapter = relatedObjectSelectionSupport.GetRelatedObjectPropertyAdapter(m_CurFilterElement, m_Parent);

                if (m_RelatedObjectPropertyAdapter != null)
                {
                    var controlLabelText = relatedObjectSelectionSupport.GetLabelText(m_CurFilterElement);

                    // A null label is treated as a contract breach of the service and throws
                    // InvalidOperationException.
                    if (controlLabelText == null)
                    {
                        throw new InvalidOperationException("IRelatedObjectSelection.GetLabelText must not return null");
                    }

                    m_RelatedObjectPropertyAdapter.PropertyChanged += RelatedObjectPropertyAdapterPropertyChanged;

                    m_RelatedObjectSelectionControl = new RelatedObjectSelectionControl(m_RelatedObjectPropertyAdapter, controlLabelText);

                    // The panel is brought to the front before the control is added so it is not
                    // covered by the other panels.
                    panelRelatedObjectSelection.BringToFront();
                    panelRelatedObjectSelection.Controls.Add(m_RelatedObjectSelectionControl);
                }
            }
        }

        /// <summary>
        /// Event handler for validation checks of the shown control area to select a related object
        /// when user dialog input is changed.
        /// </summary>
        private void RelatedObjectPropertyAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Any change in the related object selection re-runs full validation without showing
            // the name tooltip.
            this.Validation(false);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: details state, related object
        /// selection, name and version, then, for non-shared groups only, the browser selection.
        /// </summary>
        private bool CheckDataBevorCreateBlock()
        {
            //check states of the selection TroubleAreas
            TypeDetailsTO details = m_ActiveDetailsControl as TypeDetailsTO;

            // Without a TypeDetailsTO, for example while the upgrade panel is shown, creation is
            // refused.
            if ((details == null) || (details.GetControlState() == false))
            {
                return false;
            }

            // An invalid related object shows that control's own error info before refusing.
            if (m_RelatedObjectSelectionControl != null && m_RelatedObjectSelectionControl.HasValidValue == false)
            {
                m_RelatedObjectSelectionControl.ShowErrorInfo();
                return false;
            }

            //check name of main control
            textBoxName.Text = textBoxName.Text.Trim();
            // The name is trimmed in the textbox first, so the same trimmed value is later used as
            // the block name.
            string msg;
            // An empty name, a name still marked in the error colour or a failing name rule moves
            // focus to the name box.
            if (string.IsNullOrEmpty(textBoxName.Text)
                || textBoxName.BackColor.Equals(m_ColorError) == true || !CheckTextBoxValue(textBoxName.Text, out msg))
            {
                textBoxName.Focus();
                return false;
            }

            // check version
            if (string.IsNullOrEmpty(textBoxVersion.Text) || (textBoxVersion.BackColor.Equals(m_ColorError) == true) || !CheckVersionRules(textBoxVersion.Text, out msg))
            {
                // An invalid version moves focus to the version box, even though that box is
                // read-only.
                textBoxVersion.Focus();
                return false;
            }

            // Shared groups pass without a browser element; regular groups need one.
            if (m_IsSharedTo == false && m_CurFilterElement == null)
            {
                return false;
            }

            return true;
        }

        private void DoOperationForChoosedTO()
        {
            // The wait cursor stays until the end of this method, including any editor opening and
            // navigation.
            Cursor.Current = Cursors.WaitCursor;
            // A null result means creation failed, which sets the parent form's DialogResult to
            // Cancel.
            NameObjectCollection toCreationResult = CreateToDataBlock();
            DialogResult doughResult = DialogResult.Cancel;
            ICoreObject toObject = null;
            if (toCreationResult != null)
            {
                // "TechnologicalObject" is the key under which DoCreateToDataBlock stores the
                // created core object.
                toCreationResult.TryGetValue<ICoreObject>("TechnologicalObject", out toObject);

                // The editor is opened by the element's own service, which receives the whole
                // creation result.
                if (checkBoxOpenEditor.Checked == true)
                {
                    IAddNewTOSupport toDetails = this.GetInterfaceForTO<IAddNewTOSupport>(m_CurFilterElement);
                    if (toDetails != null)
                    {
                        toDetails.OpenEditor(toCreationResult);
                    }
                }

                if (m_ParentForm != null)
                {
                    m_ParentForm.DialogResult = DialogResult.OK;
                }

                doughResult = DialogResult.OK;
            }
            else
            {
                if (m_ParentForm != null)
                {
                    m_ParentForm.DialogResult = DialogResult.Cancel;
                }
            }

            // The event and the navigation run only when an object was actually created.
            if (toObject != null)
            {
                if (OnNewTOControlResult != null)
                {
                    // Subscribers learn whether the editor was requested for a successful
                    // creation.
                    bool isOpenEditor = doughResult == DialogResult.OK && checkBoxOpenEditor.Checked == true;
                    OnNewTOControlResult(this, new NewTOControlEventArgs(toObject, isOpenEditor));
                }

                // Outside portal view the "Application.GotoNavigation" command runs with the new
                // object as context and as the only command object.
                if (IsPortalView == false)
                {
                    ICommandProcessor processor = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

                    ICommand gotoNavigationCommand = processor.CreateCommand("Application.GotoNavigation");
                    gotoNavigationCommand.ContextObject = toObject;
                    gotoNavigationCommand.CommandObjects = new List<ICoreObject>(1);
                    gotoNavigationCommand.CommandObjects.Add(toObject);
                    gotoNavigationCommand = processor.Execute(gotoNavigationCommand);
                }
            }

            Cursor.Current = Cursors.Default;
        }

        private NameObjectCollection CreateToDataBlock()
        {
            // When the processor is already executing a command, the block is created directly
            // instead of starting a nested command.
            ICommandProcessor processor = m_WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
            if (processor.IsCommandBeingExecuted)
            {
                return DoCreateToDataBlock();
            }

            // Otherwise a command targeting this control runs, so Execute calls
            // DoCreateToDataBlock and GetUndoBehavior marks the creation as undoable.
            ICommand bcCommand = processor.CreateCommand("IECPL.TechnologicalObject.NewTOControl.CreateTODataBlock");
            bcCommand.CommandObjects = new[] { m_Parent };
            bcCommand.CommandTarget = this;

            // The command's return value is cast to a NameObjectCollection; any other value yields
            // null, which the caller treats as failure.
            return processor.Execute(bcCommand).CommandResult.ReturnValue as NameObjectCollection;
        }

        /// <summary>
        /// Builds the creation parameters from the dialog fields, creates either a shared or a
        /// library-based block and returns the parameters with the created object added, or null on
        /// failure.
        /// </summary>
        public NameObjectCollection DoCreateToDataBlock()
        {
            TypeDetailsTO toDetails = m_ActiveDetailsControl as TypeDetailsTO;

            IBlock tocBlock = null;
            NameObjectCollection tocResult = new NameObjectCollection();

            // The static LastNewAddedToName is set before creation, so it holds the attempted name
            // even when creation fails.
            LastNewAddedToName = textBoxName.Text.Trim();
            // These keys form the parameter set passed to the block service together with the
            // explicit name, number and language.
            tocResult.Add("CreatedByUI", true);
            tocResult.Add("Name", LastNewAddedToName);
            tocResult.Add(XmlTagsType, Lang.Types.DOLExternal.TypeSystem.BlockClass.FB);
            tocResult.Add("Title", textBoxTitle.Text);
            tocResult.Add("Comment", textBoxComment.Text);

            // Block number and automatic renumbering are read from the current TypeDetailsTO,
            // which must exist here.
            int toNumber = toDetails.GetCurrentBlockNumber();
            tocResult.Add("Number", toNumber);
            tocResult.Add("AutoNumber", toDetails.GetAutomaticRenumbering());
            //Header attributes
            tocResult.Add("HeaderName", textBoxUserID.Text);
            tocResult.Add("HeaderFamily", textBoxFamily.Text);
            tocResult.Add("HeaderVersion", textBoxVersion.Text);
            tocResult.Add("HeaderAuthor", textBoxAuthor.Text);

            // Programming language for TO should be passed to block creation. For Shared TO
            // language will be the language specified next to the XML TAG "SharedTO"
            string toLanguage = string.Empty;
            if (m_IsSharedTo)
            {
                // Passing language for shared TO based on user selection
                toLanguage = m_TechBtns[m_ToGroup].Language;
            }
            else
            {
                // Passing language for regular TO based on the instruction selected 
                toLanguage = GetTOCreationLanguage();
            }

            // The language string must name a ProgrammingLanguage member, because Enum.Parse
            // rejects any other text.
            ProgrammingLanguage language = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), toLanguage);
            tocResult.Add(XmlTagsUserLanguage, toLanguage);

            // Shared groups add the TypePostfix from their XML and go through the shared data
            // block path.
            if (m_IsSharedTo)
            {
                TechnologyButtonData td = m_TechBtns[m_ToGroup];
                tocResult.Add(XmlTagsTypePostfix, td.TypePostfix);

                if (BlockService != null)
                {
                    tocBlock = BlockService.CreateSharedTechnologicalDatablock(m_Parent, LastNewAddedToName, toNumber, language, tocResult);
                }
            }
            else
            {
                // Regular groups first copy the library type into the project; if that fails, the
                // method returns null.
                ICoreObject toType = GetTOLibraryType(m_CurFilterElement.TypeGUID.ToString().ToUpperInvariant());
                if (toType == null)
                {
                    tocResult = null;
                    return tocResult;
                }

                if (BlockService != null)
                {
                    tocBlock = BlockService.CreateDatablock(m_Parent, LastNewAddedToName, toNumber, toType, language, tocResult);
                }
            }

            // A block that was not created also turns the whole result into null.
            if (tocBlock != null)
            {
                // When the parameter set carries "OfName", the creation is logged with that name,
                // the header version and "Dialog" as source.
                if (tocResult.Keys.Contains("OfName"))
                {
                    TOLoggingEventSource.Instance.OnCreateTO(tocBlock.CoreObject, tocResult["OfName"]?.ToString(), tocResult["HeaderVersion"]?.ToString(), "Dialog");
                }

                ICoreObject toObj = tocBlock.CoreObject;
                tocResult.Add("TechnologicalObject", toObj);
                // The upper-case version GUID is added only for regular objects, since shared
                // groups have no browser element.
                if (m_IsSharedTo == false)
                {
                    tocResult.Add("VersGuid",
                                  m_CurFilterElement.VersionGUID.ToString().ToUpperInvariant());
                }

                // The related object service is told about the new object together with the value
                // chosen in the selection control.
                if (m_RelatedObjectSelectionControl != null)
                {
                    this.GetInterfaceForTO<IRelatedObjectSelection>(m_CurFilterElement).OnObjectCreated(toObj, m_RelatedObjectSelectionControl.SelectedValue);
                }
            }
            else
            {
                tocResult = null;
            }

            return tocResult;
        }

        /// <summary>
        /// Retrieve block library type
        /// </summary>
        /// <param name="sGuid">Block library type GUID</param>
        private ICoreObject GetTOLibraryType(string sGuid)
        {
            // Returns null when there is no parent, no library service, or the copy fails; the
            // failure case also logs feedback.
            ICoreObject toObject = null;
            if (m_Parent != null)
            {
                ICoreAttributes parentAttr = m_Parent.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                if (PLCLibraryService != null)
                {
                    // The parent's target is used as the copy target when set; otherwise the
                    // parent itself is.
                    ICoreObject target = parentAttr.Target ?? m_Parent;
                    toObject = PLCLibraryService.FindAndCopyLibraryType("GUID:" + sGuid, target, LibraryElementNamespace.InstructionPart, false);
                    // Proxy instruction types are resolved to a real block before being returned.
                    if (toObject != null && toObject.IsTypeOf(IECPLInstructionProxyData.FullName))
                    {
                        toObject = ResolveLibraryTargetBlock(toObject, target);
                    }
                }

                // On failure a severe "ID_ERROR_NO_COPY_TO_TYPE" feedback entry is logged, and the
                // caller then aborts creation.
                if (toObject == null)
                {
                    IFeedbackContext feedback = Helper.CreateFeedbackService(m_WorkingContext);
                    if (feedback != null)
                    {
                        feedback.Log("PLTOSupportFeedback", "ID_ERROR_NO_COPY_TO_TYPE", DisplayStrategy.Severe, null);
                    }
                }
            }

            return toObject;
        }

        private ICoreObject ResolveLibraryTargetBlock(ICoreObject libraryTargetBlock, ICoreObject target)
        {
            // Both arguments are required and checked before any library access.
            if(libraryTargetBlock == null)
            {
                throw new ArgumentNullException(nameof(libraryTargetBlock), "ResolveLibraryTargetBlock  - libraryTargetBlock can not be null");
            }

            if (target == null)
            {
                throw new ArgumentNullException(nameof(target), "ResolveLibraryTargetBlock - target can not be null");
            }
            
            // Copy prototype and resolve the proto block if it is not already resolved
            ICoreObject prototypeBlock = libraryTargetBlock.IsExactTypeOf(IECPLInstructionProxyData.TypeId) ? ((VELVOTROInfo)IecplUtilities.GetTargetInfo(target))?.PlcLibrary
                ?.CopyToPlc(new LookupByLibObject(libraryTargetBlock), LookupOption.NoLoadPart)?.ConcretePart?.CoreObject
                : libraryTargetBlock;
            // The prototype is then copied into the project relative to the original library
            // block; a null prototype is returned as null.
            if (prototypeBlock != null)
            {
                return PLCLibraryService.CopyLibraryPartToProject(prototypeBlock, libraryTargetBlock, target, false);
            }
    
            return prototypeBlock;
        }

        /// <summary>
        /// Returns a ProgrammingLanguage name for the selected element: empty without a library
        /// service, element or buttonOK.Tag, and otherwise falling back to UDT when no part or
        /// language is found.
        /// </summary>
        private string GetTOCreationLanguage()
        {
            string creationLanguage = string.Empty;

            if (PLCLibraryService != null)
            {
                VELVOTROLibraryElement libraryElement = PLCLibraryService.FindPlcTypeByVersionGuid(m_CurFilterElement.VersionGUID, m_ControllerTarget);
                if (libraryElement == null || buttonOK.Tag == null)
                {
                    return creationLanguage;
                }

                ICoreObject visibleADPart = null;
                // Instruction types look up the part named by buttonOK.Tag; other types use the
                // first visible linked part.
                if (libraryElement.CoreObject.GetObjectType().IsTypeOf(IECPLInstructionData.FullName))
                {
                    visibleADPart = PLCLibraryService.GetPartFromIECPLInstruction(libraryElement.CoreObject, buttonOK.Tag.ToString(), m_ControllerTarget);
                    if (visibleADPart == null)
                    {
                        // If the element is not exactly an instruction or a proxy, the element
                        // itself serves as the part.
                        if (!libraryElement.CoreObject.IsExactTypeOf(IECPLInstructionData.TypeId) && !libraryElement.CoreObject.IsExactTypeOf(IECPLInstructionProxyData.TypeId))
                        {
                            visibleADPart = libraryElement.CoreObject;
                        }
                        else
                        {
                            // Otherwise the concrete part is looked up in the controller's PLC
                            // library without loading it.
                            visibleADPart = ((VELVOTROInfo)IecplUtilities.GetTargetInfo(m_ControllerTarget))
                    ?.PlcLibrary?.LookupInLibrary(new LookupByLibObject(libraryElement.CoreObject), LookupOption.NoLoadPart)?.ConcretePart?.CoreObject;
                        }
                    } 
                }
                else
                {
                    using (ICoreObjectCollection linkedObjects = libraryElement.CoreObject.GetLinkedObjects(
                        CoreLibraryObject.VisibleParts,
                        GetLinkedObjectsFlags.DoLoad))
                    {
                        visibleADPart = linkedObjects.GetAt(0);
                    }
                }

                // UDT is the fallback language when no visible part was found.
                if (visibleADPart == null)
                {
                    return ProgrammingLanguage.UDT.ToString();
                }

                creationLanguage = PLCLibraryUtilities.GetDBCreationLanguage(visibleADPart).ToString();

                if (string.IsNullOrEmpty(creationLanguage))
                {
                    creationLanguage = ProgrammingLanguage.UDT.ToString();
                }
            }

            return creationLanguage;
        }

        #endregion

        #region Private methods -> validation

        /// <summary>
        /// Write the rollout information box.
        /// </summary>
        /// <param name="msg">Message to write. Clear error when msg is empty.</param>
        /// <param name="txtBox">Validated textbox.</param>
        private void DisplayErrorToolTip(string msg, Control txtBox)
        {
            // RolloutTipInfo creates the tip on first use, so this guard does not return in
            // practice.
            if (RolloutTipInfo == null)
            {
                return;
            }

            // A non-empty message shows a 300-pixel-wide error tip at the given control; null or
            // empty hides it.
            if (!string.IsNullOrEmpty(msg) == true)
            {
                RolloutTipInfo.ErrorText = msg;
                RolloutTipInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                RolloutTipInfo.RolloutWidth = 300;
                RolloutTipInfo.ShowRollOutTip(txtBox);
            }
            else
            {
                RolloutTipInfo.HideRollOutTip();
            }
        }

        /// <summary>
        /// Check if the block name is valid
        /// </summary>
        /// <param name="val">Block name to  be checked</param>
        /// <param name="errMsg">Error message to populate if there are restrictions</param>
        /// <returns>True if name is valid, else false</returns>
        private bool CheckTextBoxValue(string val, out string errMsg)
        {
            // Rules are checked in order and the first failure sets the message: a double quote
            // anywhere, then the reserved part name, then uniqueness among TO data blocks of the
            // parent.
            if (val.IndexOf('"') >= 0)
            {
                MultiLanguageString msg = new MultiLanguageString("MsgCharNotAllowed", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ResourceNamespace);
                errMsg = msg.ToString();
                return false;
            }

            // Example: if the selected part is named "X", a block name of exactly "X" is rejected
            // as reserved.
            if (buttonOK.Tag != null && val == buttonOK.Tag.ToString())
            {
                MultiLanguageString msg = new MultiLanguageString("MsgBlockNameReserved", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ResourceNamespace);
                errMsg = msg.ToString();
                return false;
            }

            // Uses the m_BlockService field directly rather than the lazy BlockService property.
            if (!m_BlockService.IsNameUnique(m_Parent, val, ExtendedBlockType.TO_DB, TRefBehaviour.NamespaceProtected))
            {
                MultiLanguageString msg = new MultiLanguageString("MsgBlockNameExist", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ResourceNamespace);
                errMsg = msg.ToString();
                return false;
            }

            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Set some control visible and enable accordingly to display type
        /// </summary>
        /// <param name="showed">Flag indicating if content area is show/hide</param>
        private void SetMainAreaVisiblity(bool showed)
        {
            // A user-typed name survives, while every other field is cleared on each visibility
            // change.
            if (m_IsToNameChanged == false)
            {
                textBoxName.Text = string.Empty;
            }

            textBoxAuthor.Text = string.Empty;
            textBoxFamily.Text = string.Empty;
            textBoxUserID.Text = string.Empty;
            textBoxComment.Text = string.Empty;
            textBoxTitle.Text = string.Empty;
            textBoxVersion.Text = string.Empty;

            // Hiding disables OK; showing enables it only if SetEnablityForButtonOK's own
            // conditions also hold.
            SetEnablityForButtonOK(showed);

            // Clearing Tag on hide makes the later checks treat the selection as empty.
            if (showed == false)
            {
                buttonOK.Tag = string.Empty;
            }

            // Title and comment are editable only while a valid element is shown.
            textBoxComment.ReadOnly = !showed;
            textBoxTitle.ReadOnly = !showed;
            // Resets any error colour left from a previous name check.
            textBoxName.BackColor = m_ColorOK;
        }

        /// <summary>
        /// This method attempt to get the DLC loaded and query the asked interface to call it
        /// </summary>
        /// <typeparam name="T">The interface implemented by the DLC</typeparam>
        /// <param name="element">TO element passed from the browser</param>
        /// <returns>The interface implemented by the DLC</returns>
        private T GetInterfaceForTO<T>(IFilterElement element) where T : class
        {
            // Loads the DLC named by the element and asks it for T; returns null if the id is
            // empty, the DLC is not a service provider, or it lacks T.
            T result = default(T);
            if (string.IsNullOrEmpty(element.DLCServiceID) == false)
            {
                System.IServiceProvider toDetailsHost = m_WorkingContext.DlcManager.Load(element.DLCServiceID, false) as System.IServiceProvider;
                if (toDetailsHost != null)
                {
                    result = toDetailsHost.GetService(typeof(T)) as T;
                }
            }

            return result;
        }

        /// <summary>
        /// Check the version if in the right format
        /// </summary>
        /// <param name="vers">The version number</param>
        /// <param name="errMsg">Error message if the version is invalid</param>
        /// <returns>True if version number is correct</returns>
        private static bool CheckVersionRules(string vers, out string errMsg)
        {
            // Accepts "major.minor" where each part is 0 to 15 and the two are not both 0; parts
            // after the second are ignored.
            const string delimiter = ".";
            errMsg = string.Empty;
            bool correct = true;

            // Examples: "1.0" and "1.2.3" pass; "0.0", "16.2", "2", "1." and "a.1" fail with the
            // same message.
            string[] sVers = vers.Split(delimiter.ToCharArray());
            if (sVers.Length < 2 || sVers[0].Trim().Length < 1 || sVers[1].Trim().Length < 1)
            {
                MultiLanguageString msg = new MultiLanguageString("MsgVersNummerUnAllowed", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ResourceNamespace);
                errMsg = msg.ToString();
                return false;
            }

            int part2 = 0, part1 = 0;

            // A non-numeric part sets correct to false; the range check below cannot set it back
            // to true.
            try
            {
                part2 = Convert.ToInt32(sVers[0]);
                part1 = Convert.ToInt32(sVers[1]);
            }
            catch (ArgumentException)
            {
                correct = false;
            }
            catch (FormatException)
            {
                correct = false;
            }

            // Each part must lie within 0 to 15.
            const int MinimumValueOfEachPart = 0;
            const int MaximumValueOfEachPart = 15;
            if ((part2 >= MinimumValueOfEachPart && part2 <= MaximumValueOfEachPart) && (part1 >= MinimumValueOfEachPart && part1 <= MaximumValueOfEachPart))
            {
                if (part2 == MinimumValueOfEachPart && part1 == MinimumValueOfEachPart)
                {
                    correct = false;
                }
            }
            else
            {
                correct = false;
            }

            if (correct == false)
            {
                MultiLanguageString msg = new MultiLanguageString("MsgVersNummerUnAllowed", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ResourceNamespace);
                errMsg = msg.ToString();
            }

            return correct;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the related object check is skipped when the name
        /// fails; OK is then disabled.
        /// </summary>
        private void Validation(bool isErrorShow)
        {
            bool valid = TONameValidation(isErrorShow) && RelatedObjectValidation();
            SetEnablityForButtonOK(valid);
        }

        /// <summary>
        /// Validate the related object selection control if its input contains a valid related object.
        /// </summary>
        /// <returns>
        /// True if there is no detail selection control or its input is valiate, otherwise false.
        /// </returns>
        private bool RelatedObjectValidation()
        {
            // True when there is no selection control at all.
            if (m_RelatedObjectSelectionControl != null)
            {
                if (m_RelatedObjectSelectionControl.HasValidValue == false)
                {
                    return false;
                }
            }

            return true;
        }

        private bool TONameValidation(bool isErrorShow)
        {
            bool valid = false;

            // An empty or blank name returns false without changing the colour or the tooltip.
            if (textBoxName.Text == null || (textBoxName.Text.Trim().Length < OneCharacter))
            {
                return false;
            }

            // The trimmed text is written back into the box, removing leading and trailing spaces
            // the user typed.
            textBoxName.Text = textBoxName.Text.Trim();
            string msg;

            if (!CheckTextBoxValue(textBoxName.Text, out msg))
            {
                textBoxName.BackColor = m_ColorError;
            }
            else
            {
                textBoxName.BackColor = m_ColorOK;
                valid = true;
            }

            // When errors are not to be shown, a null message hides any visible tooltip instead.
            if (isErrorShow == false)
            {
                msg = null;
            }

            DisplayErrorToolTip(msg, textBoxName);
            return valid;
        }

        /// <summary>
        /// It set the enabled state of OK button
        /// </summary>
        /// <param name="isEnable">New state of the button</param>
        private void SetEnablityForButtonOK(bool isEnable)
        {
            if (isEnable == false)
            {
                buttonOK.Enabled = false;
            }
            else
            {
                // For non-shared groups OK needs a browser element and a non-empty Tag; shared
                // groups are enabled regardless.
                if ((m_CurFilterElement == null || buttonOK.Tag == null) || (buttonOK.Tag.ToString().Length < OneCharacter))
                {
                    if (m_IsSharedTo == false)
                    {
                        buttonOK.Enabled = false;
                        return;
                    }
                }

                buttonOK.Enabled = true;
            }
        }

        /// <summary>
        /// Counts only IconicButtons in panel order; the third button gives 2, and a button not
        /// found gives -1.
        /// </summary>
        private int GetIndexOfTOButton(IconicButton button)
        {
            int result = 0;
            foreach (Control ctrl in panelScrollerTypeSelector.Controls)
            {
                if (ctrl is IconicButton)
                {
                    if (ctrl == button)
                    {
                        return result;
                    }

                    ++result;
                }
            }

            return -1;
        }

        /// <summary>
        /// Called only after a successful validation on OK, Enter or double-click, so cancelling
        /// keeps the previous settings.
        /// </summary>
        private void StoreSessionState()
        {
            SettingsService.SetValue("PLTOSupport/AddNewTODialog/LastSelectedTOButton", m_LastSelectedTOButton);
            SettingsService.SetValue("PLTOSupport/AddNewTODialog/AddAndOpenInEditor", checkBoxOpenEditor.Checked);
            SettingsService.SetValue("PLTOSupport/AddNewTODialog/DetailsCollapsed", paletteDetails.Collapsed);
        }

        private void RestoreSessionState()
        {
            // Restores the saved button position, which Init range-checks before use.
            m_LastSelectedTOButton = SettingsService.GetValue<int>("PLTOSupport/AddNewTODialog/LastSelectedTOButton");
            checkBoxOpenEditor.Checked = SettingsService.GetValue<bool>("PLTOSupport/AddNewTODialog/AddAndOpenInEditor");
            bool collapsed = SettingsService.GetValue<bool>("PLTOSupport/AddNewTODialog/DetailsCollapsed");
            // Refresh redraws the palette with the restored collapsed state.
            this.paletteDetails.Collapsed = collapsed;
            paletteDetails.Refresh();
        }
        #endregion

        /// <summary>
        /// Raised when a technological object has been created.
        /// </summary>
        public event EventHandler<NewTOControlEventArgs> OnNewTOControlResult;

        /// <summary>
        /// Raised when the dialog height has to change.
        /// </summary>
        public event ChangeDialogHeightEventHandler ChangeDialogHeight;

        /// <summary>
        /// Raises the ChangeDialogHeight event.
        /// </summary>
        /// <param name="height">The dialog height</param>
        private void OnChangeDialogHeight(int height)
        {
            // Nothing is raised when no handler is attached.
            if (ChangeDialogHeight != null)
            {
                ChangeDialogHeight(height);
            }
        }

        #region Event handlers

        /// <summary>
        /// Internal so Init can call it with a button and null event args; the sender must be a
        /// generated button whose TabIndex is a key of m_TechBtns.
        /// </summary>
        internal void TechnologyButtonClick(object sender, EventArgs e)
        {
            IconicButton button = sender as IconicButton;
            if (button != null)
            {
                // The TabIndex doubles as the dictionary key assigned in GenerateButton.
                TechnologyButtonData buttonData = m_TechBtns[button.TabIndex];
                m_IsSharedTo = buttonData.IsSharedTO;

                // Only the clicked button keeps the pressed switch state.
                foreach (Control ctrl in panelScrollerTypeSelector.Controls)
                {
                    if (ctrl is IconicButton)
                    {
                        (ctrl as IconicButton).SwitchState = false;
                    }
                }

                button.SwitchState = true;

                bool groupChanged = false;
                // Clicking the group that is already selected does not rebuild the browser.
                if (button.TabIndex != m_ToGroup)
                {
                    groupChanged = true;
                    if (m_LastButton != null)
                    {
                        m_LastButton.BackColor = ThemeManager.Instance.DefaultTheme.Color.Btn;
                    }

                    m_LastButton = button;
                    m_ToGroup = button.TabIndex;
                    m_LastSelectedTOButton = GetIndexOfTOButton(button);
                }

                bool showUpgrade = false;
                // Only the "Ident" category runs the project compatibility check; when no upgrade
                // is needed, groupChanged becomes true, so even a repeated click rebuilds the
                // view.
                if (buttonData.TechCategory == "Ident")
                {
                    showUpgrade = CheckProjectUpdate();
                    groupChanged = !showUpgrade;
                }

                // The upgrade panel replaces the details, and the browser group box is hidden
                // while it is shown.
                if (showUpgrade)
                {
                    groupBoxTypeDetails.Visible = false;
                    RemoveTypeDetailArea();
                    m_ActiveDetailsControl = new UpgradeDetails(this, button)
                    {
                        Visible = false,
                        Dock = DockStyle.None,
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                        Location = new Point(200, 12),
                        Size = new Size(300, 420)
                    };
                    m_ActiveDetailsControl.Visible = true;
                    m_ActiveDetailsControl.TabIndex = 1;
                    panelTypeSelector.Controls.Add(m_ActiveDetailsControl);
                }
                else if (groupChanged)
                {
                    groupBoxTypeDetails.Visible = true;
                    // An existing browser is cleared and refreshed so FilterCallback applies the
                    // new m_ToGroup; for shared groups the browser control is disabled.
                    if (ToBrowserCreated)
                    {
                        SetMainAreaVisiblity(false);
                        RemoveTypeDetailArea();
                        RemoveRelatedObjectSelectionArea();
                        m_InstructionBrowser.UpdateBrowser();
                        Control browserControl = ((System.IServiceProvider)m_InstructionBrowser).GetService<Control>();
                        if (browserControl != null)
                        {
                            browserControl.Enabled = !m_IsSharedTo;
                        }
                    }
                    else
                    {
                        // The first non-upgrade click builds the browser.
                        CreateTOBrowser();
                        ToBrowserCreated = true;
                    }

                    // Shared groups fill the details and header fields from their XML data, derive
                    // the name from a fixed base via GetUniqueName, and enable OK directly.
                    if (m_IsSharedTo)
                    {
                        NameObjectCollection data = new NameObjectCollection();
                        Icon sharedIcon = Resource.ICO_PE_PresOBNormal;
                        data.Add(XmlTagsIcon, sharedIcon);
                        data.Add("TypeName", buttonData.Type);
                        data.Add(XmlTagsDescription, buttonData.Description);
                        CreateTypeDetailsArea(data);
                        textBoxName.Text = BlockService.GetUniqueName(m_Parent, "SinumerikTO");
                        textBoxVersion.Text = buttonData.Version;
                        textBoxAuthor.Text = buttonData.Author;
                        textBoxFamily.Text = buttonData.Family;
                        textBoxUserID.Text = buttonData.UserDefindedID;
                        SetEnablityForButtonOK(true);
                    }
                }
            }
        }

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            // Scrolls the restored button into view; Init attaches this only when the saved index
            // is above 0 and a scroll bar is showing.
            panelScrollerTypeSelector.ScrollControlIntoView(panelScrollerTypeSelector.Controls[m_LastSelectedTOButton]);
        }

        /// <summary>
        /// Checks whether the project has to be upgraded to the service pack before the TO can be used.
        /// </summary>
        /// <returns>True if the upgrade area has to be shown</returns>
        private bool CheckProjectUpdate()
        {
            IReleaseManagementService releaseManagement = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IReleaseManagementService>(m_WorkingContext);
            if (releaseManagement.ProjectCompatibilityVersion == m_V14)
            {
                ITransactionManager transactionManager = m_Parent.Persistence as ITransactionManager;
                if (transactionManager != null && transactionManager.IsTransactionActive)
                {
                    IProjectCompatibilityForServicePack compatibility = m_WorkingContext.DlcManager.Load(ServicePackProjectCompatibilityService, true) as IProjectCompatibilityForServicePack;
                    return compatibility != null && compatibility.TryEnableServicePackFeatureSet(m_V14SP1) == false;
                }

                // Outside a transaction the user is asked to confirm a project upgrade.
                return StartProjectServicePackUpgrade();
            }

            return false;
        }

        private bool StartProjectServicePackUpgrade()
        {
            // Returns true when the upgrade panel is needed; a missing feedback service returns
            // false.
            IFeedbackService feedbackService = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
            if (feedbackService == null)
            {
                return false;
            }

            // The feedback title is swapped only for the confirmation message and restored right
            // after it.
            MultiLanguageString previousTitle = feedbackService.DefaultContext.TitleMultiLanguageString;
            feedbackService.DefaultContext.SetTitle("FeedbacksServicePackProjectCompatibilityTitle", typeof(Resource), new object[0]);
            IMessageCell messageCell = feedbackService.DefaultContext.Log("Automation-CommonServices-ReleaseManagement", "ServicePackUpgradeConfirmation", DisplayStrategy.Severe, null);
            feedbackService.DefaultContext.TitleMultiLanguageString = previousTitle;

            // Only an explicit Yes confirmation counts as agreement.
            bool confirmed = messageCell != null && messageCell.ConfirmationResult == ConfirmationResult.Yes;
            if (confirmed)
            {
                ICommandProcessor processor = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true) as ICommandProcessor;
                if (processor != null)
                {
                    ICommand upgradeCommand = processor.CreateCommand("Common.StartProjectServicePackUpgrade");
                    upgradeCommand.WorkingContext = m_WorkingContext;
                    // A command result other than Success returns true, so the upgrade panel
                    // stays.
                    return processor.Execute(upgradeCommand).CommandResult.ReturnCode != CommandReturnCodes.Success;
                }
            }

            // A declined prompt, or a missing command processor after agreement, keeps the upgrade
            // panel.
            return true;
        }

        private void textBoxName_GotFocus(object sender, EventArgs e)
        {
            // Skips validation when the form is already closing with Cancel, so no error tip
            // appears then.
            if (m_ParentForm != null && m_ParentForm.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            Validation(true);
        }

        private void textBoxName_Leave(object sender, EventArgs e)
        {
            // Leaving the box re-checks the name without showing a tooltip.
            Validation(false);
        }

        private void textBoxName_KeyDown(object sender, KeyEventArgs e)
        {
            // Stores the text before the key takes effect, for the comparison in KeyUp.
            m_TextBoxNameContent_WhenKeyDown = textBoxName.Text;
        }

        private void textBoxName_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter validates with a visible tooltip and, if the result allows it, runs the OK
            // action.
            if (e.KeyCode == Keys.Return)
            {
                Validation(true);
                if (buttonOK.Enabled)
                {
                    buttonOK_Click(null, new EventArgs());
                }
            }
            else
            {
                // Ctrl+N and the Ctrl key itself (key code 17) are ignored.
                if ((e.KeyCode == Keys.N && e.Control) || e.KeyValue == 17)
                {
                    return;
                }

                // Keys that did not change the text, such as arrows, cause no re-check.
                if (m_TextBoxNameContent_WhenKeyDown == textBoxName.Text)
                {
                    return;
                }

                // While typing, only a non-empty name and the related object are required; the
                // full name rules run on Enter, on Leave and on OK.
                bool valid = RelatedObjectValidation() && !string.IsNullOrEmpty(textBoxName.Text.Trim());
                SetEnablityForButtonOK(valid);

                // Typing clears a previous error colour and tip until the next full check.
                if (textBoxName.BackColor == m_ColorError)
                {
                    textBoxName.BackColor = m_ColorOK;
                    DisplayErrorToolTip(null, textBoxName);
                    textBoxName.Refresh();
                }

                // Any non-empty text marks the name as user-chosen; clearing it allows default
                // naming again.
                m_IsToNameChanged = textBoxName.Text.Length != 0;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Set before validation, so the wait cursor also shows while the checks run.
            Cursor.Current = Cursors.WaitCursor;
            if (CheckDataBevorCreateBlock())
            {
                DoOperationForChoosedTO();
                StoreSessionState();
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Only the parent form's result is set here.
            if (m_ParentForm != null)
            {
                m_ParentForm.DialogResult = DialogResult.Cancel;
            }
        }

        private void UICultureChanged(object sender, SettingChangedEventArgs args)
        {
            // Replays the last node through the selection handler so texts reload in the new
            // language; with no node it takes the folder path.
            InstructionBrowser_SelectedInstructionChanged(null, new InstructionEventArgs(m_CurGuiNode));
        }

        #endregion

        #region ICommandTarget

        /// <summary>
        /// No macro is recorded for any command.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            return null;
        }

        /// <summary>
        /// Only the create command is handled; any other command returns a result with the code
        /// Undefined.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandResult result = new CommandResult(CommandReturnCodes.Undefined);
            if (command.CommandID == Constants.CommandIdCreateToDataBlock)
            {
                result.ReturnValue = DoCreateToDataBlock();
                result.ReturnCode = CommandReturnCodes.Success;
            }

            return result;
        }

        /// <summary>
        /// For the create command the simple and detailed descriptions and the tooltip are the same
        /// "NewTOAdded" text; other commands get null.
        /// </summary>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;

            if (command.CommandID == Constants.CommandIdCreateToDataBlock)
            {
                MultiLanguageString description = new MultiLanguageString("NewTOAdded", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Siemens.Simatic.PlcLanguages.TechnologicalService.Resources.GlobalStringResources", null);
                simpleDescription = description;
                detailedDescription = description;
                tooltipText = description;
            }
        }

        /// <summary>
        /// Makes the create command undoable through the command processor.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == Constants.CommandIdCreateToDataBlock)
            {
                return TargetUndoBehavior.Undoable;
            }

            return TargetUndoBehavior.None;
        }

        /// <summary>
        /// Claims only the create command.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == Constants.CommandIdCreateToDataBlock)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Enables the UI for the create command and returns true for any command.
        /// </summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            if (command.CommandID == Constants.CommandIdCreateToDataBlock)
            {
                updateUI.Enabled = true;
            }

            return true;
        }

        /// <summary>
        /// Supplies an access control provider when IAcpMappingProvider is requested, and null
        /// otherwise.
        /// </summary>
        T ICommandTargetServiceProvider.GetService<T>(ICommand command)
        {
            if (typeof(T) == typeof(IAcpMappingProvider))
            {
                return new UmacAccessControlProvider() as T;
            }

            return default(T);
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Lazily creates the rollout tip on first read.
        /// </summary>
        private RolloutInfo RolloutTipInfo
        {
            get
            {
                if (this.m_RolloutTipInfo == null)
                {
                    this.m_RolloutTipInfo = new RolloutInfo();
                }

                return this.m_RolloutTipInfo;
            }

            set
            {
                this.m_RolloutTipInfo = value;
            }
        }

        /// <summary>
        /// Loaded once on first use; stays null without a working context.
        /// </summary>
        private IBlockService BlockService
        {
            get
            {
                if (m_BlockService == null && m_WorkingContext != null)
                {
                    m_BlockService = m_WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService") as IBlockService;
                }

                return m_BlockService;
            }   
        }

        /// <summary>
        /// Loaded once on first use through the working context's DLC manager.
        /// </summary>
        private VELVOTROLibraryService PLCLibraryService
        {
            get
            {
                if (m_PLCLibraryService == null)
                {
                    m_PLCLibraryService = m_WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService") as VELVOTROLibraryService;
                }

                return m_PLCLibraryService;
            }
        }

        /// <summary>
        /// Loaded once on first use through the working context's DLC manager.
        /// </summary>
        private ILibraryContentService LibraryContentService
        {
            get
            {
                if (this.m_LibraryContentService == null)
                {
                    m_LibraryContentService = (ILibraryContentService)m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService");
                }

                return m_LibraryContentService;
            }
        }

        /// <summary>
        /// Loaded once on first use; stays null without a working context, which the constructor
        /// and DisposeControl check.
        /// </summary>
        private ISettingsService SettingsService
        {
            get
            {
                if (m_SettingsService == null && m_WorkingContext != null)
                {
                    m_SettingsService = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService") as ISettingsService;
                }

                return m_SettingsService;
            }
        }

        // flag indicating if it is portal view
        public bool IsPortalView
        {
            // Read by Init and DoOperationForChoosedTO, so it must be set before Init is called.
            get { return m_IsPortalView; }
            set { m_IsPortalView = value; }
        }
        #endregion Private properties
    }
}
