/*
 * Shows a four-column grid in which the user picks one of three access protection levels for the
 * configured object and enters up to two passwords, and keeps the object's protection attributes
 * in step with those choices. Initialize reads the current level and the password confirmation
 * flags, builds the property adapters in column order, and wraps them in a property container and
 * view data. It then builds the grid, labels and tooltips. Radio changes go through
 * PropertyContainerObjectChanged, which writes the new level, refreshes the labels and clears
 * passwords the new level no longer uses. Password edits go through GridBodyEdit, which hashes the
 * text and rejects a hash already stored for another level; otherwise it stores the hash with its
 * confirmation flag. Every attribute write opens its own transaction unless one is already active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Theming;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.DomainServices;
using  Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Transactions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// Class for binding Grid to CPU Properties.
    /// </summary>
    public class NcmProtectionGridWrapper : UserControl, ICustomControlInitialize
    {

        #region Fields

        /// <summary>
        /// Fields
        /// </summary>
        private const string s_ColumnHeaderProtection = "ColumnHeaderProtection";
        /// <summary>
        /// The four column identifier strings create the grid columns and also identify the edited
        /// or hovered column in the edit, lookup and tooltip handlers, so each value must match in
        /// all those places.
        /// </summary>
        private const string s_ColumnHeaderReadBlocks = "ColumnHeaderReadBlocks";
        private const string s_ColumnHeaderWriteBlocks = "ColumnHeaderWriteBlocks";
        private const string s_ColumnHeaderPassword = "ColumnHeaderPassword";
        /// <summary>
        /// Created in InitializeGrid, which Initialize calls only after FillData has built the view
        /// data that the grid body binds to.
        /// </summary>
        private Grid m_Grid = null;
        private MultiLanguageString m_ColumnHeaderProtectionLevel = null;
        private MultiLanguageString m_ColumnHeaderAccess = null;
        private MultiLanguageString m_ColumnHeaderAccessPermission = null;
        private MultiLanguageString m_ColumnProtectionFirst = null;
        private MultiLanguageString m_ColumnProtectionSecond = null;
        private MultiLanguageString m_ColumnProtectionFourth = null;
        private MultiLanguageString m_SamePasswordMessageText = null;
        /// <summary>
        /// Maps a password row index (0 or 1) to true once a confirmed password is stored for that
        /// row; UpdateConsistencyErrorValues sets PasswordValid to 1 while any entry holds true.
        /// </summary>
        private Hashtable m_PasswordTable = new Hashtable();
        private Hashtable m_ConfirmationPasswordTable = new Hashtable();
        /// <summary>
        /// Keyed by a row's protection-level text and holding that row's stored encrypted password.
        /// It is cleared at the start of each grid edit and refilled by
        /// SetDefaultEncryptionAndUpdateEncryptionTable before the duplicate check.
        /// </summary>
        private Hashtable m_EncryptedPasswordTable = new Hashtable();
        /// <summary>
        /// Holds the protection-level texts whose stored password matches the one just entered. A
        /// non-empty list marks the entry as a duplicate, and ResetPropertyAdapterValue clears
        /// SamePassword only while the list is empty.
        /// </summary>
        private IList m_ErrorProtectionLevelTextList = new List<MultiLanguageString>();
        private MultiLanguageString m_NoAccessFullProtection = null;
        private MultiLanguageString m_StandardNoAccessFullProtectionText = null;
        private MultiLanguageString m_StandardNoAccessFullProtectionMandatoryText = null;
        private MultiLanguageString m_StandardNoAccessFullProtectionOptionalText = null;
        private MultiLanguageString m_ReadAccess = null;
        private MultiLanguageString m_StandardReadAccessText = null;
        private MultiLanguageString m_StandardReadAccessMandatoryText = null;
        private MultiLanguageString m_FullAccessNoProtection = null;
        private MultiLanguageString m_StandardFullAccessNoProtectionText = null;
        /// <summary>
        /// Count of children in the enumerated ProtectionLevel attribute. It becomes m_RowCount,
        /// which sizes the view data and is the column stride used by FindAdapter.
        /// </summary>
        private int m_Childcount;
        private int m_RowCount;
        private int m_ColumnCount;
        /// <summary>
        /// Text of the current password edit. It is cleared before each edit, and
        /// EncodePasswordForOcfFile receives it whenever EncryptedPassword1 is written through
        /// SetAttributeValue.
        /// </summary>
        private string m_PasswordText = string.Empty;
        private bool m_IsOkayButtonClickedInPasswordDialog = false;
        private MultiLanguageString m_ProtectionToolTipText = null;
        private MultiLanguageString m_ReadBlocksToolTipText = null;
        private MultiLanguageString m_WriteBlocksToolTipText = null;
        private MultiLanguageString m_PasswordToolTipText = null;
        private ITipInfoProvider m_TipInfoProvider = null;
        /// <summary>
        /// Help numbers that OnToolTipRequest formats into the default help id when the parent
        /// object supplies no alternative tooltip attribute.
        /// </summary>
        private const int s_HelpIdProtection = 7177;
        private const int s_HelpIdReadBlocks = 7178;
        private const int s_HelpIdWriteBlocks = 7179;
        private const int s_HelpIdPassword = 7180;
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Maps each radio adapter name to the numeric ProtectionLevel it selects, for example
        /// Pass4 to 4; filled by MapPropertyValue.
        /// </summary>
        private Dictionary<string, int> m_PropertyValue = new Dictionary<string, int>();
        private NcmDataBindingViewData m_NcmDataBindingViewData;
        private PropertyContainer m_PropertyContainer;
        /// <summary>
        /// Cached ProtectionLevel attribute. Initialize reads it before the password adapters are
        /// built, and DisplayLabelsBasedOnProtectionLevel reads it again.
        /// </summary>
        private uint m_ProtectionLevel;
        /// <summary>
        /// Byte value written to an encrypted password attribute whenever that password is reset by
        /// a level change or rejected as a duplicate.
        /// </summary>
        private byte[] m_PasswordDefault = new byte[] { (byte)0xda, (byte)0x39, (byte)0xa3, (byte)0xee, (byte)0x5e, (byte)0x6b, (byte)0x4b, (byte)0x0d,(byte)0x32, (byte)0x55, (byte)0xbf, (byte)0xef, (byte)0x95, (byte)0x60, (byte)0x18, (byte)0x90, (byte)0xaf, (byte)0xd8, (byte)0x07, (byte)0x09 };
        /// <summary>
        /// Adapters handed in by the caller. ProtectionLevel and EncryptedPassword1/2 are read and
        /// written through this container.
        /// </summary>
        private IPropertyContainer m_MainPropertyAdapters;
        private ErrorProvider m_ErrorProvider = new ErrorProvider();
        /// <summary>
        /// Adapters created by this control, appended in column-major order so that FindAdapter can
        /// compute a position from a column and a row.
        /// </summary>
        private List<IPropertyAdapter> m_AdapterList = null;
        /// <summary>
        /// Mask shown in a password cell in place of a password that is already confirmed in the
        /// configuration.
        /// </summary>
        private const string s_PasswordCharacters = "********";
        private string m_Password1 = string.Empty;
        private string m_Password2 = string.Empty;
        /// <summary>
        /// Last name returned by GetPropertyAdapterName. It is kept as a field, so any row index
        /// other than 0 or 1 returns the previous result.
        /// </summary>
        private string m_PropertyName = string.Empty;
        private IOnlineService m_PeOnlineService;
        private const string s_PeOnlineServiceId = @"Siemens.Automation.DomainServices.OnlineService";
        /// <summary>
        /// Subtype of the parent station; its WinAC1500 flag disables the grid in
        /// SetSettingsforGridOnline.
        /// </summary>
        private Subtype m_SubType;
        private IWorkingContext m_WorkingContext;
        #endregion
        #region Labels
        /// <summary>
        /// Seven labels created in InitializeComponent. DisplayLabelsBasedOnProtectionLevel sets
        /// their texts and the visibility of the mandatory and optional pairs.
        /// </summary>
        private Label m_LableHeader = null;
        private Label m_LabelHeaderText = null;
        private Label m_LabelHeaderDescription = null;
        private Label m_LabelMandatoryText = null;
        private Label m_LabelMandatoryDescription = null;
        private Label m_LabelOptionalText = null;
        private Label m_LabelOptionalDescription = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public NcmProtectionGridWrapper()
        {
            // Creates and positions only the labels, stacked below the grid area with each one
            // offset by the heights of those above it. The grid and all data binding are built by
            // Initialize, so the control shows no grid until that call.
            InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// This function initialize the Grid
        /// </summary>
        /// <param name="propertyAdapters">property adapters</param>
        /// <param name="parameters">object of NameObjectCollection</param>
        public void Initialize(IPropertyContainer propertyAdapters, NameObjectCollection parameters)
        {
            // parameters is dereferenced first, so it is checked before anything else.
            // propertyAdapters is checked only after m_ConfigObject and the subtype are set up.
            if (parameters == null)
            {
                throw new ArgumentNullException(@"parameters");
            }

            // The direct cast throws InvalidCastException if ConfigObject is not an IConfigBase.
            // WorkingContext is read with as and may end up null; it is passed on to the password
            // adapters.
            m_ConfigObject = (IConfigBase)parameters[@"ConfigObject"];
            m_WorkingContext = parameters[@"WorkingContext"] as IWorkingContext;

            // The subtype comes from the configured object's parent, the same parent that
            // OnToolTipRequest queries for alternative help ids.
            var pcStationInterface = NavigationUtilities.GetParent((IConfigObject)m_ConfigObject);
            m_SubType = Subtype.Get(pcStationInterface);

            // Layout stays suspended until the grid and labels have been added, so ResumeLayout
            // lays them out once.
            SuspendLayout();

            // A null adapter container throws here, after layout has already been suspended.
            m_MainPropertyAdapters = propertyAdapters ?? throw new ArgumentNullException(@"propertyAdapters");
            m_Childcount = 0;
            // Clearing the tables first means that ReadfromConfigObject, which runs next, fills
            // m_PasswordTable only from the confirmation flags stored in the configuration.
            m_PasswordTable.Clear();
            m_ConfirmationPasswordTable.Clear();

            // Variables
            ReadfromConfigObject();

            // OnlineService
            m_PeOnlineService = m_ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(s_PeOnlineServiceId) as IOnlineService;

            // The number of enumerated ProtectionLevel values becomes the row count. The adapter
            // helpers below build three rows (Pass1, Pass2 and Pass4), so FindAdapter's positions
            // line up only when this count is also three.
            var enumeratedStructure = GetCompositeAttribute(@"ProtectionLevel", @"Enumerated");
            // Read before GetTemporaryPasswordAdapters, which derives each password cell's flag
            // from it.
            m_ProtectionLevel = m_ConfigObject.AttributeAccess.GetAnyAttribute<uint>(@"ProtectionLevel", new AttributeAccessCode(), 0);

            m_Childcount = enumeratedStructure.Count;
            // Dictionary.Add throws on a duplicate key, so this mapping can be filled only once
            // per instance.
            MapPropertyValue();

            // A fresh list for this Initialize call. The helpers below append to it through the
            // field; their return values only pass along the last adapter created.
            m_AdapterList = new List<IPropertyAdapter>();
            m_RowCount = m_Childcount;
            // Four columns: protection radio, read-blocks image, write-blocks image and password.
            m_ColumnCount = 4;

            // Adapters are appended column by column: Pass1, Pass2 and Pass4; ReadBlocks0 to 2;
            // writeBlocks0 to 2; TPassword0 and TPassword1; then DummyPass and DummyConfirmation.
            // With three rows the password column therefore starts at position 9, which matches
            // FindAdapter's stride of m_RowCount.
            IPropertyAdapter adapterlist = GetProtectionadapterlist();
            adapterlist = GetReadBlocksAdapterlist(adapterlist);
            adapterlist = GetWriteblocksAdapterList(adapterlist);
            adapterlist = GetTemporaryPasswordAdapters(adapterlist, @"TPassword");
           
            // Two more adapters with empty values and a false flag follow the two password
            // adapters. FillData then binds the whole list.
            adapterlist = new GenPropertyAdapter(@"DummyPass", string.Empty, false);
            m_AdapterList.Add(adapterlist);
            adapterlist = new GenPropertyAdapter(@"DummyConfirmation", string.Empty, false);
            m_AdapterList.Add(adapterlist);
            // Must run before InitializeGrid, because the grid body binds to the view data created
            // here; it also subscribes to the container's ObjectChanged event.
            FillData(m_AdapterList);

            // The header and label strings must exist before InitializeGrid and
            // DisplayLabelsBasedOnProtectionLevel use them.
            InitializeColumnHeaders();
            InitializeLabelTexts();

            // Creates the tip provider that InitializeGrid then registers with the column header's
            // tooltip manager.
            InitializeToolTipMessages();
            InitializeGrid();
            // Sets the label texts for the stored level. Level 3 and unknown values leave the
            // texts as InitializeComponent set them.
            DisplayLabelsBasedOnProtectionLevel();
            // Set the autoscaling
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            Controls.Add(m_LableHeader);
            Controls.Add(m_LabelHeaderText);
            Controls.Add(m_LabelHeaderDescription);
            Controls.Add(m_LabelMandatoryText);
            Controls.Add(m_LabelMandatoryDescription);
            Controls.Add(m_LabelOptionalText);
            Controls.Add(m_LabelOptionalDescription);
            Controls.Add(m_Grid);

            // Any change to the configured object re-evaluates whether the grid can be edited;
            // Dispose removes this handler.
            m_ConfigObject.Events.ObjectChanged += Events_ObjectChanged;

            ResumeLayout();

            // Runs after layout resumes, so the enabled state reflects the online state when the
            // control is shown. If there is no online target or no loaded online service, the grid
            // keeps its default enabled state.
            SetSettingsforGridOnline(m_ConfigObject);


        }

        /// <summary>
        /// Rereads ProtectionLevel instead of trusting m_ProtectionLevel, because
        /// PropertyContainerObjectChanged calls this right after writing a new level through the
        /// main adapters. Level 1 shows only the header pair, level 2 adds the mandatory pair, and
        /// level 4 shows both the mandatory and optional pairs. Level 3 or any other value leaves
        /// the labels as they were.
        /// </summary>
        private void DisplayLabelsBasedOnProtectionLevel()
        {
            m_ProtectionLevel = m_ConfigObject.AttributeAccess.GetAnyAttribute<uint>(@"ProtectionLevel", new AttributeAccessCode(), 0);
            switch (m_ProtectionLevel)
            {
                case 1: 
                    SetLabelTextForFirstProtectionLevel(m_FullAccessNoProtection, m_StandardFullAccessNoProtectionText);
                    break;
                case 2: 
                    SetLabelTextForFailSafeFullAndStandardReadAccess(m_ReadAccess, m_StandardReadAccessText, m_StandardReadAccessMandatoryText);
                    break;
                case 3: 
                    break;
                case 4:
                    SetLabelTextForProtectionLevel(m_NoAccessFullProtection, m_StandardNoAccessFullProtectionText, m_StandardNoAccessFullProtectionMandatoryText, m_StandardNoAccessFullProtectionOptionalText);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Used for level 2: the mandatory password label pair is shown and the optional pair is
        /// hidden.
        /// </summary>
        private void SetLabelTextForFailSafeFullAndStandardReadAccess(MultiLanguageString headerText, MultiLanguageString headerDescription, MultiLanguageString mandatoryText)
        {
            m_LabelHeaderText.MultiLanguageText = headerText;
            m_LabelHeaderDescription.MultiLanguageText = headerDescription;
            m_LabelMandatoryDescription.MultiLanguageText = mandatoryText;
            SetVisibilityForStandardReadAccessOrFailsafeFullAccess();
        }

        /// <summary>
        /// Used for level 1, where no password applies, so all four description labels are hidden.
        /// </summary>
        private void SetLabelTextForFirstProtectionLevel(MultiLanguageString headerText, MultiLanguageString headerDescription)
        {
            m_LabelHeaderText.MultiLanguageText = headerText;
            m_LabelHeaderDescription.MultiLanguageText = headerDescription;
            SetVisibilityForDescriptionLabels(false);
        }

        /// <summary>
        /// Used for level 4, where both password pairs are described and shown.
        /// </summary>
        private void SetLabelTextForProtectionLevel(MultiLanguageString header, MultiLanguageString headerText, MultiLanguageString mandatoryText, MultiLanguageString optionalText)
        {
            m_LabelHeaderText.MultiLanguageText = header;
            m_LabelHeaderDescription.MultiLanguageText = headerText;
            m_LabelMandatoryDescription.MultiLanguageText = mandatoryText;
            m_LabelOptionalDescription.MultiLanguageText = optionalText;
            SetVisibilityForDescriptionLabels(true);
        }

        private void SetVisibilityForStandardReadAccessOrFailsafeFullAccess()
        {
            m_LabelMandatoryText.Visible = true;
            m_LabelMandatoryDescription.Visible = true;
            m_LabelOptionalText.Visible = false;
            m_LabelOptionalDescription.Visible = false;
        }

        private void SetVisibilityForDescriptionLabels(bool visible)
        {
            m_LabelMandatoryText.Visible = visible;
            m_LabelMandatoryDescription.Visible = visible;
            m_LabelOptionalText.Visible = visible;
            m_LabelOptionalDescription.Visible = visible;
        }


        /// <summary>
        /// Keys are the radio adapter names from GetProtectionadapterlist;
        /// PropertyContainerObjectChanged writes the values to the ProtectionLevel attribute when
        /// the radio changes.
        /// </summary>
        private void MapPropertyValue()
        {
            m_PropertyValue.Add(@"Pass1", 1);
            m_PropertyValue.Add(@"Pass2", 2);
            m_PropertyValue.Add(@"Pass4", 4);

        }
        /// <summary>
        /// Only the first online target is checked. The grid is disabled when that target is in any
        /// state other than Offline or ReadOnly, when the configured object is read-only, or when
        /// the subtype is WinAC1500; otherwise it is enabled. With no target or no loaded online
        /// service, nothing changes.
        /// </summary>
        private void SetSettingsforGridOnline(IConfigBase configObject)
        {
            IHwcnCoreObjectCollection onlineTargets = configObject.HwcnBasicsFacade.LinkNavigator.GetObjects(configObject.CoreObject, @"LinkNavigator", @"GetOnlineTarget");

            if (onlineTargets != null && 0 < onlineTargets.Count) //If the coreobject has a online target
            {
                if (m_PeOnlineService != null)
                {
                    var onlineDevice = onlineTargets[0];

                    //Checking the online state for the online target
                    TargetOnlineState state = m_PeOnlineService.GetOnlineState(onlineDevice);

                    if ((state != TargetOnlineState.Offline && state != TargetOnlineState.ReadOnly) || m_ConfigObject.IsReadOnly() || m_SubType.WinAC1500)
                    {
                        m_Grid.Enabled = false;
                    }
                    else
                    {
                        m_Grid.Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing until InitializeGrid has created the grid. It passes the changed object
        /// from the event, but the read-only test inside still uses m_ConfigObject.
        /// </summary>
        private void Events_ObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            if (m_Grid != null)
            {
                SetSettingsforGridOnline(e.ConfigObject);
            }
        }

        /// <summary>
        /// Clears the value to an empty string and, for a GenPropertyAdapter, turns editing off;
        /// other adapter types only lose their value.
        /// </summary>
        private void DisablePropertyAdapter(IPropertyAdapter adapter)
        {
            adapter.PropertyValue = string.Empty;
            if (adapter is GenPropertyAdapter grenadapter)
            {
                grenadapter.Enable = false;
            }
        }

        /// <summary>
        /// Update the combinations of CPU Protection Values for RadioButtons and Passwords.
        /// </summary>
        /// <param name="tableData">Property adapters of the grid.</param>
        /// <param name="selectedRow">Event data of the selected protection level.</param>
        private void ResetPropertyAdapterValue(Hashtable tableData, ObjectChangedEventArgsForAdapter selectedRow)
        {
            // The flag is passed by ref so that the one-time password reset in
            // ResetStandardCpuPropertyAdapter runs for the first entry only. Hashtable order is
            // unspecified, so the reset does not depend on which adapter comes first.
            bool resetPasswordValues = true;
            foreach (DictionaryEntry propertAdaper in tableData)
            {
                string currentPropertyName = ((IPropertyAdapter)propertAdaper.Value).PropertyName;
                ResetStandardCpuPropertyAdapter(propertAdaper, selectedRow, currentPropertyName, ref resetPasswordValues);
                ResetProtectionPropertyAdapter(propertAdaper, selectedRow, currentPropertyName);
                // Checked for every entry; each write stores the same value, so repeating it only
                // costs extra attribute writes.
                if (m_ErrorProtectionLevelTextList.Count < 1)
                {
                    GetPropertyAdapterSetValue(@"SamePassword", 0);
                }
            }
        }
        /// <summary>
        /// Makes the radio column exclusive: the Pass adapter named by the event becomes true and
        /// every other Pass adapter becomes false. Adapters whose names do not start with Pass are
        /// untouched.
        /// </summary>
        private void ResetProtectionPropertyAdapter(DictionaryEntry propertAdaper, ObjectChangedEventArgsForAdapter selectedRow, string currentPropertyName)
        {
            if (currentPropertyName.StartsWith(@"Pass"))
            {
                if (currentPropertyName == (selectedRow.PropertyAdapter.PropertyName))
                {
                    ((IPropertyAdapter)propertAdaper.Value).PropertyValue = true;
                }
                else
                {
                    ((IPropertyAdapter)propertAdaper.Value).PropertyValue = false;
                }
            }
        }
        /// <summary>
        /// Selecting Pass1 disables every TPassword adapter. Once per call it clears both
        /// confirmation flags, writes the default value to both encrypted passwords, and empties
        /// the error list and m_PasswordTable. Selecting Pass2 disables TPassword1,
        /// TPasswordConfirmation1 and their 2 and 3 variants, and once resets only the second
        /// password. Pass4 or any other name changes nothing here.
        /// </summary>
        private void ResetStandardCpuPropertyAdapter(DictionaryEntry propertAdaper, ObjectChangedEventArgsForAdapter selectedRow, string currentPropertyName, ref bool resetPasswordValues)
        {
            string selectedAdapterName = selectedRow.PropertyAdapter.PropertyName;
            switch (selectedAdapterName)
            {
                case @"Pass1":
                    {


                        if (currentPropertyName.StartsWith(@"TPassword"))
                        {
                            DisablePropertyAdapter((IPropertyAdapter)propertAdaper.Value);
                        }

                        // The ref flag turns false here, so later entries of the same loop skip
                        // the reset.
                        if (resetPasswordValues)
                        {
                            resetPasswordValues = false;
                            // Reset Both Passwords
                            GetPropertyAdapterSetValue(@"PasswordConfirmationValid1", 0);
                            GetPropertyAdapterSetValue(@"PasswordConfirmationValid2", 0);
                            // isUndoRequired is false, so SetAttributeValue writes these
                            // attributes directly, inside a new transaction if none is active.
                            SetEncryptedPasswordValue(0, m_PasswordDefault, false);
                            SetEncryptedPasswordValue(1, m_PasswordDefault, false);
                            m_ErrorProtectionLevelTextList.Clear();
                            m_PasswordTable.Clear();
                        }

                        break;
                    }

                case @"Pass2":
                    {
                        if (currentPropertyName.Equals(@"TPassword1") || currentPropertyName.Equals(@"TPasswordConfirmation1") || IsPassword2Or3PropertyAdapter(currentPropertyName))
                        {
                            DisablePropertyAdapter((IPropertyAdapter)propertAdaper.Value);
                        }

                        if (resetPasswordValues)
                        {
                            resetPasswordValues = false;
                            GetPropertyAdapterSetValue(@"PasswordConfirmationValid2", 0);
                            SetEncryptedPasswordValue(1, m_PasswordDefault, false);
                            m_ErrorProtectionLevelTextList.Clear();
                            // Only row 1 is removed, so a confirmed first password keeps
                            // PasswordValid at 1.
                            m_PasswordTable.Remove(1);
                        }

                        break;
                    }

                default:
                    break;
            }

        }

        /// <summary>
        /// Exact ordinal name tests used by the Pass2 branch.
        /// </summary>
        private bool IsPassword2PropertyAdapter(string currentPropertyName)
        {
            return currentPropertyName.Equals(@"TPassword2") || currentPropertyName.Equals(@"TPasswordConfirmation2");
        }

        private bool IsPassword2Or3PropertyAdapter(string currentPropertyName)
        {
            return IsPassword2PropertyAdapter(currentPropertyName) || IsPassword3PropertyAdapter(currentPropertyName);
        }

        private bool IsPassword3PropertyAdapter(string currentPropertyName)
        {
            return currentPropertyName.Equals(@"TPassword3") || currentPropertyName.Equals(@"TPasswordConfirmation3");
        }

        /// <summary>
        /// Event raise while selecting radioButtons
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void PropertyContainerObjectChanged(object sender, EventArgs e)
        {
            // The sender is cast directly, so this handler expects to be raised only by a
            // PropertyContainer.
            Hashtable tableData = ((PropertyContainer)sender).PropertyAdapterHashtable;
            if (e is ObjectChangedEventArgsForAdapter currentAdapter)
            {
                // The changed adapter's name must be one of the keys from MapPropertyValue; any
                // other name makes the indexer throw KeyNotFoundException. This write must come
                // before DisplayLabelsBasedOnProtectionLevel, which rereads the attribute.
                m_MainPropertyAdapters[@"ProtectionLevel"].PropertyValue = m_PropertyValue[currentAdapter.PropertyAdapter.PropertyName];
                DisplayLabelsBasedOnProtectionLevel();
                ResetPropertyAdapterValue(tableData, currentAdapter);
            }
            // Rebuilds the view and grid data for every event, so reset values and disabled cells
            // appear immediately.
            m_Grid.Body.Rebuild(RebuildModes.ReloadViewData | RebuildModes.ReloadGridData);
        }

        /// <summary>
        /// Initialize TooTip messages.
        /// </summary>
        private void InitializeToolTipMessages()
        {
            ErrorProvider.RegisterErrorProvider(m_Grid, m_ErrorProvider);
            // The provider created here is registered with the column header in InitializeGrid and
            // disposed in Dispose.
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            m_ProtectionToolTipText = new MultiLanguageString(@"Column_ProtectionLevel", typeof(DialogResource));
            m_ReadBlocksToolTipText = new MultiLanguageString(@"ToolTipReadBlocks", typeof(DialogResource));
            m_WriteBlocksToolTipText = new MultiLanguageString(@"ToolTipWriteBlocks", typeof(DialogResource));
            m_PasswordToolTipText = new MultiLanguageString(@"ToolTipPassword", typeof(DialogResource));
        }
        /// <summary>
        /// Builds TPassword0 and TPassword1 from passwordType plus the index. Below level 4, the
        /// first adapter's flag is true unless the level is 1, and the second is true only above
        /// level 2. So level 1 gives both false, level 2 gives true then false, and level 3 gives
        /// both true. At level 4 or above both are true. Their values are the masks set by
        /// ReadfromConfigObject, or empty.
        /// </summary>
        private IPropertyAdapter GetTemporaryPasswordAdapters(IPropertyAdapter adapter, string passwordType)
        {
            if (m_ProtectionLevel < 4)
            {
                for (int i = 0; i < 2; i++)
                {
                    switch (i)
                    {
                        case 0:
                            adapter = new GenPropertyAdapter(passwordType + i.ToString(), m_Password1, !(m_ProtectionLevel == 1), m_WorkingContext);
                            break;

                        case 1:
                            adapter = new GenPropertyAdapter(passwordType + i.ToString(), m_Password2, !(m_ProtectionLevel == 1) && m_ProtectionLevel > 2, m_WorkingContext);
                            break;
                    }

                    m_AdapterList.Add(adapter);
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    switch (i)
                    {
                        case 0:
                            adapter = new GenPropertyAdapter(passwordType + i.ToString(), m_Password1, true, m_WorkingContext);
                            break;

                        case 1:
                            adapter = new GenPropertyAdapter(passwordType + i.ToString(), m_Password2, true, m_WorkingContext);
                            break;
                    }

                    m_AdapterList.Add(adapter);
                }
            }
            return adapter;
        }

        /// <summary>
        /// A confirmation flag equal to 1 means a password is already stored: the matching cell
        /// shows the mask and the row is marked true in m_PasswordTable. Absent attributes read as
        /// 0 and leave the defaults.
        /// </summary>
        private void ReadfromConfigObject()
        {
            if (m_ConfigObject != null)
            {
                if (m_ConfigObject.AttributeAccess.GetAnyAttribute<int>("PasswordConfirmationValid1", new AttributeAccessCode(), 0) == 1)
                {
                    m_Password1 = s_PasswordCharacters;
                    m_PasswordTable[0] = true;
                }
                if (m_ConfigObject.AttributeAccess.GetAnyAttribute<int>("PasswordConfirmationValid2", new AttributeAccessCode(), 0) == 1)
                {
                    m_Password2 = s_PasswordCharacters;
                    m_PasswordTable[1] = true;
                }
            }
        }

        /// <summary>
        /// Write-blocks images: only row 0 (Pass1) is true; rows 1 and 2 are false.
        /// </summary>
        private IPropertyAdapter GetWriteblocksAdapterList(IPropertyAdapter adaptee)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == 0)
                {
                    adaptee = new GenPropertyAdapter(@"writeBlocks" + i.ToString(), true, false);
                }
                else
                {
                    adaptee = new GenPropertyAdapter(@"writeBlocks" + i.ToString(), false, false);
                }

                m_AdapterList.Add(adaptee);
            }
            return adaptee;
        }

        /// <summary>
        /// Read-blocks images: rows 0 and 1 (Pass1 and Pass2) are true; row 2 (Pass4) is false.
        /// </summary>
        private IPropertyAdapter GetReadBlocksAdapterlist(IPropertyAdapter adaptee)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == 1 || i == 0)
                {
                    adaptee = new GenPropertyAdapter(@"ReadBlocks" + i.ToString(), true, false);
                }
                else
                {
                    adaptee = new GenPropertyAdapter(@"ReadBlocks" + i.ToString(), false, false);
                }

                m_AdapterList.Add(adaptee);
            }
            return adaptee;
        }

        /// <summary>
        /// Each radio is true when the current ProtectionLevel value, compared as a string, equals
        /// its number. A level of 3 or any other value leaves all three false.
        /// </summary>
        private IPropertyAdapter GetProtectionadapterlist()
        {
            IPropertyAdapter adaptee = new GenPropertyAdapter(@"Pass1", m_MainPropertyAdapters[@"ProtectionLevel"].PropertyValue.ToString() == "1", true);
            m_AdapterList.Add(adaptee);
            adaptee = new GenPropertyAdapter(@"Pass2", m_MainPropertyAdapters[@"ProtectionLevel"].PropertyValue.ToString() == "2", true);
            m_AdapterList.Add(adaptee);
            adaptee = new GenPropertyAdapter(@"Pass4", m_MainPropertyAdapters[@"ProtectionLevel"].PropertyValue.ToString() == "4", true);
            m_AdapterList.Add(adaptee);

            return adaptee;
        }

        /// <summary>
        /// Initialize Column headers.
        /// </summary>
        private void InitializeColumnHeaders()
        {
            // The Column_Protection texts name rows 0, 1 and 2. They also serve as keys of
            // m_EncryptedPasswordTable and as the level names in the duplicate-password message.
            m_ColumnHeaderProtectionLevel = new MultiLanguageString(@"Column_ProtectionLevel", typeof(DialogResource));
            m_ColumnHeaderAccess = new MultiLanguageString(@"Column_Access", typeof(DialogResource));
            m_ColumnHeaderAccessPermission = new MultiLanguageString(@"Column_AccessPermission", typeof(DialogResource));
            m_ColumnProtectionFirst = new MultiLanguageString(@"Column_Protection_first", typeof(DialogResource));
            m_ColumnProtectionSecond = new MultiLanguageString(@"Column_Protection_Second", typeof(DialogResource));
            m_ColumnProtectionFourth = new MultiLanguageString(@"Column_Protection_fourth", typeof(DialogResource));
            m_SamePasswordMessageText = new MultiLanguageString(@"SamePasswordMessage", typeof(DialogResource));
        }

        /// <summary>
        /// Initialize the label texts
        /// </summary>
        private void InitializeLabelTexts()
        {
            m_FullAccessNoProtection = new MultiLanguageString(@"FullAccessNoProtection", typeof(DialogResource));
            m_StandardFullAccessNoProtectionText = new MultiLanguageString(@"NcmStandardFullAccessNoProtectionText", typeof(DialogResource));
            m_ReadAccess = new MultiLanguageString(@"ReadAccess", typeof(DialogResource));
            m_StandardReadAccessText = new MultiLanguageString(@"NcmStandardReadAccessText", typeof(DialogResource));
            m_StandardReadAccessMandatoryText = new MultiLanguageString(@"StandardReadAccessMandatoryText", typeof(DialogResource));
            m_NoAccessFullProtection = new MultiLanguageString(@"NoAccessCompleteProtection", typeof(DialogResource));
            m_StandardNoAccessFullProtectionText = new MultiLanguageString(@"NcmStandardNoAccessCompleteProtectionText", typeof(DialogResource));
            m_StandardNoAccessFullProtectionMandatoryText = new MultiLanguageString(@"StandardNoAccessCompleteProtectionMandatoryText", typeof(DialogResource));
            m_StandardNoAccessFullProtectionOptionalText = new MultiLanguageString(@"NcmStandardNoAccessCompleteProtectionOptionalText", typeof(DialogResource));
        }

        /// <summary>
        /// This function gets attribute
        /// </summary>
        /// <param name="propertyName">It is the name of the property</param>
        /// <param name="attributeName">It is the name of the attribute</param>
        /// <returns>It return the  composite attribute </returns>
        public virtual ICompositeAttribute GetCompositeAttribute(string propertyName, string attributeName)
        {
            // Builds the path as "Xdd:" + property + "/" + attribute, for example
            // Xdd:ProtectionLevel/Enumerated, and passes null as the fallback value.
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(@"Xdd:" + propertyName + @"/" + attributeName, new AttributeAccessCode(), null);
        }

        /// <summary>
        /// This function adds data into m_adapterList because  all data is store only in m_adapterList so ,whenever  
        /// we need add data in m_adapterList then this type of function called
        /// </summary>
        /// <param name="propertyAdapters">List object of IPropertyAdapter</param>
        private void FillData(IList<IPropertyAdapter> propertyAdapters)
        {
            // The view data is sized m_RowCount by m_ColumnCount over the container, so both
            // counts must be set before this call. The ObjectChanged subscription routes radio
            // clicks to PropertyContainerObjectChanged.
            m_PropertyContainer = new PropertyContainer(propertyAdapters);
            m_NcmDataBindingViewData = new NcmDataBindingViewData(m_RowCount, m_ColumnCount, false, m_PropertyContainer);
            m_NcmDataBindingViewData.InitializeColumnsAndRows();
            m_PropertyContainer.ObjectChanged += new EventHandler(PropertyContainerObjectChanged);
        }

        /// <summary>
        /// This function initializes grid and adds column headers
        /// </summary>
        private void InitializeGrid()
        {
            // Column widths add up to 526 (262 + 72 + 72 + 120) inside a 670-pixel grid placed 43
            // pixels from the top, below the header label.
            m_Grid = new Grid();
            m_Grid.Create(null);
            m_Grid.Width = 670;
            m_Grid.Location = new Point(0, 43);
            m_Grid.StockLayout = StockLayout.LargeFields;
            m_Grid.Body.GridData = m_NcmDataBindingViewData;
            m_Grid.Body.SelectionManager.SelectionMode = SelectionMode.CellSelect;
            m_Grid.GridLayout.GridBorder = true;
            m_Grid.ColumnHeader.AllowColumnReorder = false;
            m_Grid.Name = @"ProtectionGrid";
            //// columns
            m_Grid.AddColumn(s_ColumnHeaderProtection, null);
            m_Grid.AddColumn(s_ColumnHeaderReadBlocks, null);
            m_Grid.AddColumn(s_ColumnHeaderWriteBlocks, null);
            m_Grid.AddColumn(s_ColumnHeaderPassword, null);
            ((Cell)m_Grid.Body.Columns[s_ColumnHeaderProtection]).Painter = new RadioButtonCellPainter();
            // Only the protection and password columns are editable; the two image columns are
            // read-only indicators.
            m_Grid.Body.Columns[s_ColumnHeaderProtection].ReadOnly = false;
            m_Grid.Body.Columns[s_ColumnHeaderProtection].Width = 262;


            ((Cell)m_Grid.Body.Columns[s_ColumnHeaderReadBlocks]).Painter = new ImageCellPainter();
            m_Grid.Body.Columns[s_ColumnHeaderReadBlocks].ReadOnly = true;
            m_Grid.Body.Columns[s_ColumnHeaderReadBlocks].Width = 72;

            ((Cell)m_Grid.Body.Columns[s_ColumnHeaderWriteBlocks]).Painter = new ImageCellPainter();
            m_Grid.Body.Columns[s_ColumnHeaderWriteBlocks].ReadOnly = true;
            m_Grid.Body.Columns[s_ColumnHeaderWriteBlocks].Width = 72;

            m_Grid.Body.Columns[s_ColumnHeaderPassword].Width = 120;
            ((Cell)m_Grid.Body.Columns[s_ColumnHeaderPassword]).Painter = new StringCellPainter();
            ((Cell)m_Grid.Body.Columns[s_ColumnHeaderPassword]).Editor = new StringCellEditor();
            m_Grid.Body.Columns[s_ColumnHeaderPassword].ReadOnly = false;

            // The extra header row groups the columns: protection on its own, read and write
            // blocks under one caption spanning both columns, and password on its own.
            List<ColumnHeaderObject> columnHeaderObject = new List<ColumnHeaderObject>
            {
                new ColumnHeaderObject(m_ColumnHeaderProtectionLevel.ToString(), 1,s_ColumnHeaderProtection,s_ColumnHeaderProtection, "Protection Level"),
                new ColumnHeaderObject(m_ColumnHeaderAccess.ToString(), 1,s_ColumnHeaderReadBlocks, s_ColumnHeaderWriteBlocks, "Access"),
                new ColumnHeaderObject(m_ColumnHeaderAccessPermission.ToString(), 1, s_ColumnHeaderPassword, s_ColumnHeaderPassword, "Access Permission")
            };

            // The per-column captions come from DialogResource; the grouping row is then added as
            // the top row above them.
            m_Grid.ColumnHeader.CaptionItems[s_ColumnHeaderProtection, 0].Content.WriteAttribute(DialogResource.Column_Protection);
            m_Grid.ColumnHeader.CaptionItems[s_ColumnHeaderReadBlocks, 0].Content.WriteAttribute(DialogResource.Column_ReadBlocks);
            m_Grid.ColumnHeader.CaptionItems[s_ColumnHeaderWriteBlocks, 0].Content.WriteAttribute(DialogResource.Column_WriteBlocks);
            m_Grid.ColumnHeader.CaptionItems[s_ColumnHeaderPassword, 0].Content.WriteAttribute(DialogResource.Column_Password);
            Siemens.Automation.UI.Controls.Grid.IReadOnlyCollection<ColumnHeaderObject> rowCollection = new Siemens.Automation.UI.Controls.Grid.ReadOnlyCollection<ColumnHeaderObject>(columnHeaderObject);


            ((GridColumnHeader)m_Grid.ColumnHeader).AddRow(AreaDescription.TopRow, false, null, rowCollection);
            columnHeaderObject.Clear();

            // EndEdit fires for both radio and password edits, and GridBodyEdit tells them apart
            // by column identifier.
            m_Grid.Body.EndEdit += GridBodyEdit;

            // Header tooltip requests are routed to OnToolTipRequest, and the tip provider is
            // registered with the same tooltip manager.
            m_Grid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += new EventHandler<GridToolTipInfoEventArgs>(OnToolTipRequest);
            m_TipInfoProvider.Register(m_Grid.ColumnHeader.ToolTipManager);

            m_Grid.DoOperation();
        }

        /// <summary>
        /// Stored passwords come from the same GetPasswordHash used for the duplicate check, so
        /// stored and entered values are comparable.
        /// </summary>
        private byte[] EncryptPassword(string password)
        {
            return GetPasswordHash(password);
        }

        /// <summary>
        /// Only rows 0 and 1 have encrypted password attributes; any other row index writes
        /// nothing.
        /// </summary>
        private void SetEncryptedPasswordValue(int rowIdent, byte[] encryptedPassword, bool isUndoRequired)
        {
            SetStandardEncryptionPassword(rowIdent, encryptedPassword, isUndoRequired);

        }

        private void SetStandardEncryptionPassword(int rowIdent, byte[] encryptedPassword, bool isUndoRequired)
        {
            if (rowIdent == 0)
            {
                SetAttributeValue(m_MainPropertyAdapters[@"EncryptedPassword1"], encryptedPassword, isUndoRequired);
            }

            if (rowIdent == 1)
            {
                SetAttributeValue(m_MainPropertyAdapters[@"EncryptedPassword2"], encryptedPassword, isUndoRequired);
            }
        }

        /// <summary>
        /// With isUndoRequired true, the value goes through the property adapter, and the encoding
        /// for EncryptedPassword1 gets its own transaction only when none is active. With false,
        /// the attribute is written as a CoreBlob inside a new transaction if none is active. In
        /// that case EncryptedPassword1 is encoded only on the new-transaction path; inside an
        /// existing transaction only the blob is written.
        /// </summary>
        private void SetAttributeValue(IPropertyAdapter currentPropertyAdapter, byte[] encryptedPasswordValue, bool isUndoRequired)
        {
            if (isUndoRequired)
            {
                // In this case, undo transaction is happening So,No need to raise new undo transaction.
                currentPropertyAdapter.PropertyValue = encryptedPasswordValue;

                 if (currentPropertyAdapter.PropertyName.Equals(@"EncryptedPassword1") && !m_ConfigObject.CoreObject.Persistence.IsTransactionActive)
                {
                    Transaction transaction = m_ConfigObject.CoreObject.Persistence.BeginTransaction();
                    EncodePasswordForOcfFile(m_PasswordText);
                    transaction.Commit();
                }
            }
            else
            {
                if (!m_ConfigObject.CoreObject.Persistence.IsTransactionActive)
                {
                    Transaction transaction = m_ConfigObject.CoreObject.Persistence.BeginTransaction();
                    m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>(currentPropertyAdapter.PropertyName, new CoreBlob(encryptedPasswordValue));
                    if (currentPropertyAdapter.PropertyName.Equals(@"EncryptedPassword1"))
                    {
                        EncodePasswordForOcfFile(m_PasswordText);
                    }
                    transaction.Commit();
                }
                else
                {
                    m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>(currentPropertyAdapter.PropertyName, new CoreBlob(encryptedPasswordValue));
                }

            }
        }

        /// <summary>
        /// value must be a boxed int, or the cast throws InvalidCastException. A transaction is
        /// begun and committed here only when none is active; otherwise the write joins the active
        /// one.
        /// </summary>
        private void GetPropertyAdapterSetValue(string propertyName, object value)
        {
            int propertyTypevalue = (int)value;
            if (!m_ConfigObject.CoreObject.Persistence.IsTransactionActive)
            {
                Transaction transaction = m_ConfigObject.CoreObject.Persistence.BeginTransaction();
                m_ConfigObject.AttributeAccess.SetAnyAttribute<int>(propertyName, propertyTypevalue);
                transaction.Commit();
            }
            else
            {
                m_ConfigObject.AttributeAccess.SetAnyAttribute<int>(propertyName, propertyTypevalue);
            }
        }

        /// <summary>
        /// Returns null when the stored value is not a byte array.
        /// </summary>
        private byte[] GetPropertyAdaperValue(string propertyName)
        {
            return m_MainPropertyAdapters[propertyName].PropertyValue as byte[];
        }

        /// <summary>
        /// Row 0 maps to PasswordConfirmationValid1 and row 1 to PasswordConfirmationValid2. Any
        /// other row returns the name stored by the previous call, or an empty string before any
        /// call.
        /// </summary>
        private string GetPropertyAdapterName(int rowIndex)
        {
            switch (rowIndex)
            {
                case 0:
                    m_PropertyName = @"PasswordConfirmationValid1";
                    break;
                case 1:
                    m_PropertyName = @"PasswordConfirmationValid2";
                    break;
            }
            return m_PropertyName;
        }

        /// <summary>
        /// The adapter is cast with as, so a password cell whose adapter is not a
        /// GenPropertyAdapter throws NullReferenceException here.
        /// </summary>
        private void SetCellStatus(Grid gridObj, int rowIdent, bool status)
        {
            (gridObj.Cells[s_ColumnHeaderPassword, rowIdent].CellData.Content.PropertyAdapter as GenPropertyAdapter).Enable = status;
        }

        /// <summary>
        /// Set Cell Enable
        /// </summary>
        /// <param name="gridObj">Grid Object</param>
        /// <param name="rowIdent">Edited Row</param>
        private void SetCellEnable(Grid gridObj, int rowIdent)
        {
            // Editing row 1 enables row 0's password cell, and editing row 2 enables rows 0 and 1.
            // The edited row's own cell is set to false only when it is already disabled, so its
            // state is kept.
            switch (rowIdent)
            {
                case 0:
                    {
                        if (!gridObj.Cells[s_ColumnHeaderPassword, rowIdent].CellData.Content.PropertyAdapter.Enable)
                        {
                            SetCellStatus(gridObj, rowIdent, false);
                        }

                        break;
                    }

                case 1:
                    {
                        SetCellStatus(gridObj, rowIdent - 1, true);

                        if (!gridObj.Cells[s_ColumnHeaderPassword, rowIdent].CellData.Content.PropertyAdapter.Enable)
                        {
                            SetCellStatus(gridObj, rowIdent, false);
                        }

                        break;
                    }

                case 2:
                    {
                        SetCellStatus(gridObj, rowIdent - 2, true);
                        SetCellStatus(gridObj, rowIdent - 1, true);
                        if (!gridObj.Cells[s_ColumnHeaderPassword, rowIdent].CellData.Content.PropertyAdapter.Enable)
                        {
                            SetCellStatus(gridObj, rowIdent, false);
                        }

                        break;
                    }
            }
        }
        /// <summary>
        /// Set Default Error Information
        /// </summary>
        /// <param name="errorInfo">Error Information</param>
        /// <param name="gridObj">Grid Object</param>
        /// <param name="rowIndex">Edited Row</param>
        private void SetDefaultErrorInfo(IErrorInfo errorInfo, Grid gridObj, int rowIndex)
        {
            // Each edit starts from a valid state with no text, so an error from an earlier edit
            // disappears unless the new validation sets it again.
            errorInfo.ErrorState = ErrorState.Valid;
            errorInfo.ErrorDescription = string.Empty;
            gridObj.Cells[s_ColumnHeaderPassword, rowIndex].Editor.ErrorInfo = errorInfo;
        }

        /// <summary>
        /// EndEdit Event Handler for Grid
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void GridBodyEdit(object sender, EditEventArgs e)
        {
            // sender is read with as, so the handler expects the grid itself as sender. Clearing
            // m_EncryptedPasswordTable means the duplicate check sees only values refilled during
            // this edit.
            Grid gridObj = sender as Grid;
            m_EncryptedPasswordTable.Clear();

            RowIdentifier rowIden = e.RowIdentifiers as RowIdentifier;
            if (rowIden != null)
            {
                // The identifier's data is used as the row index, matching the adapter rows 0 to
                // 2.
                int rowindex = rowIden.Data;
                IErrorInfo errorInfo = new RolloutInfo();
                SetDefaultSettingsForGrid(gridObj, rowindex, errorInfo);

                ValidatePasswordConfirmationColumnAndEncrypt(e, gridObj, rowindex, errorInfo);
            }

            // Runs for every edit, even without a row identifier, so PasswordValid always follows
            // m_PasswordTable.
            UpdateConsistencyErrorValues();
        }

        private void ValidatePasswordConfirmationColumnAndEncrypt(EditEventArgs e, Grid gridObj, int rowindex, IErrorInfo errorInfo)
        {
            // A password edit is validated only while a cell editor control exists; a
            // protection-column edit only recomputes IsPasswordEmpty.
            if (gridObj.CellEditorControl != null && e.ColumnIdentifier != null && e.ColumnIdentifier.Equals(s_ColumnHeaderPassword))
            {
                ValidatePasswordAndEncrypt(e, gridObj, rowindex, errorInfo);
            }
            else if (e.ColumnIdentifier != null && e.ColumnIdentifier.Equals(s_ColumnHeaderProtection))
            {
                SetEmptyPasswordConsistency(gridObj);
            }

        }



        /// <summary>
        /// IsPasswordEmpty becomes 1 only when row 0's password adapter is TPassword0, is enabled,
        /// and holds an empty value; in every other case it becomes 0. For example, at level 2 with
        /// nothing typed in row 0, the flag is 1.
        /// </summary>
        private void SetEmptyPasswordConsistency(Grid gridObj)
        {
            IPropertyAdapter propertyAdapter = gridObj.Cells[s_ColumnHeaderPassword, 0].CellData.Content.PropertyAdapter;
            //Grid first Row
            if (propertyAdapter.PropertyName.Equals(@"TPassword0"))
            {
                if (propertyAdapter.Enable.Equals(true) && string.IsNullOrEmpty(gridObj.Cells[s_ColumnHeaderPassword, 0].CellData.Content.PropertyAdapter.PropertyValue.ToString()))
                {
                    GetPropertyAdapterSetValue("IsPasswordEmpty", 1);
                }
                else
                {
                    GetPropertyAdapterSetValue("IsPasswordEmpty", 0);
                }
            }
            else
            {
                GetPropertyAdapterSetValue("IsPasswordEmpty", 0);

            }
        }
        /// <summary>
        /// Row 0 maps to EncryptedPassword1, row 1 to EncryptedPassword2, and any other row to an
        /// empty name.
        /// </summary>
        private string GetEncryptedPasswordPropertyName(int rowIndex)
        {
            string propertName = string.Empty;
            switch (rowIndex)
            {
                case 0:
                    propertName = "EncryptedPassword1";
                    break;
                case 1:
                    propertName = "EncryptedPassword2";
                    break;
            }
            return propertName;
        }
        /// <summary>
        /// Collects the level text of every other row whose stored hash equals the entered one,
        /// comparing their Base64 strings. The current row is skipped by comparing its level text
        /// with the table key. For example, entering row 0's stored password in row 1 adds the
        /// first level's text.
        /// </summary>
        private void ValidateForSamePassword(int currentRowindex, byte[] hashOfEnteredPassword)
        {
            m_ErrorProtectionLevelTextList?.Clear();
            // Check if new password differs from the other stored encrypted passwords
            if ((m_EncryptedPasswordTable != null) && (m_EncryptedPasswordTable.Count >= 1))
            {
                foreach (DictionaryEntry propertAdaper in m_EncryptedPasswordTable)
                {
                    // Reference to the other encrypted password
                    if (!GetProtectionLevelText(currentRowindex).Equals(propertAdaper.Key as MultiLanguageString) && Convert.ToBase64String(propertAdaper.Value as byte[]) == Convert.ToBase64String(hashOfEnteredPassword))
                    {
                        m_ErrorProtectionLevelTextList.Add(propertAdaper.Key as MultiLanguageString);
                    }
                }
            }
        }


        /// <summary>
        /// Encrypt Password
        /// </summary>
        /// <param name="password">Entered Password</param>
        /// <returns>Encrypted Byte value</returns>
        private byte[] GetPasswordHash(string password)
        {
            // Convert password into byte format
            byte[] hashvalue = Encoding.UTF8.GetBytes(password);
            // SHA will encode our original password (plain text) to a hash value (encrypted string).
            SHA1CryptoServiceProvider cryptoTransfromSHA1 = new SHA1CryptoServiceProvider();
            // cryptoTransformSHA1.ComputeHash function will return our original password in encoded format (in bytes).
            hashvalue = cryptoTransfromSHA1.ComputeHash(hashvalue);
            // The SHA-1 digest of the UTF-8 bytes is passed to SecUtilities.GetEncryptedPassword,
            // and that result is returned; the duplicate check compares these results as they are.
            return Siemens.Welrator.HwConfiguration.Basics.Utilities.SecUtilities.GetEncryptedPassword(hashvalue);
        }

        /// <summary>
        /// A confirmation flag of 0 means no confirmed password, so the default value is written
        /// and the row takes no part in the duplicate check. Any other value, including the
        /// fallback 99 when the flag cannot be read, puts the row's current encrypted value into
        /// m_EncryptedPasswordTable under its level text, replacing any older entry.
        /// </summary>
        private void SetDefaultEncryptionAndUpdateEncryptionTable(int rowIndex, string consistencyVariable)
        {
            if (m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(consistencyVariable, new AttributeAccessCode(), 99) == 0)
            {
                SetEncryptedPasswordValue(rowIndex, m_PasswordDefault, false);
            }
            else
            {
                if (m_EncryptedPasswordTable.ContainsKey(GetProtectionLevelText(rowIndex)))
                {
                    m_EncryptedPasswordTable[GetProtectionLevelText(rowIndex)] = GetPropertyAdaperValue(GetEncryptedPasswordPropertyName(rowIndex));
                }
                else
                {
                    m_EncryptedPasswordTable.Add(GetProtectionLevelText(rowIndex), GetPropertyAdaperValue(GetEncryptedPasswordPropertyName(rowIndex)));
                }
            }
        }

        /// <summary>
        /// Rows 0, 1 and 2 give the first, second and fourth level texts; any other row gives a
        /// MultiLanguageString made from an empty string.
        /// </summary>
        MultiLanguageString GetProtectionLevelText(int rowIndex)
        {
            MultiLanguageString protectionText = (MultiLanguageString)string.Empty;
            switch (rowIndex)
            {
                case 0:
                    protectionText = m_ColumnProtectionFirst;
                    break;
                case 1:
                    protectionText = m_ColumnProtectionSecond;
                    break;
                case 2:
                    protectionText = m_ColumnProtectionFourth;
                    break;
            }
            return protectionText;
        }
        /// <summary>
        /// Validate Password and Encrypt 
        /// </summary>
        /// <param name="e">DialogBox Event</param>
        /// <param name="gridObj">Grid Object</param>
        /// <param name="rowindex">Edited Row</param>
        /// <param name="errorInfo">Error CPU Protection Information</param>
        private void ValidatePasswordAndEncrypt(EditEventArgs e, Grid gridObj, int rowindex, IErrorInfo errorInfo)
        {
            //Verify if Input Entered is correct and Update the Confirmation Property accordingly
            m_PasswordText = GetConfirmTextValue(e.ColumnIdentifier, rowindex);
            // Both rows are refreshed before hashing, so the duplicate check sees the values
            // stored at this moment, including resets made by earlier level changes.
            SetDefaultEncryptionAndUpdateEncryptionTable(0, @"PasswordConfirmationValid1");
            SetDefaultEncryptionAndUpdateEncryptionTable(1, @"PasswordConfirmationValid2");

            byte[] hashOfEnteredPassword = GetPasswordHash(m_PasswordText);
            ValidateForSamePassword(rowindex,hashOfEnteredPassword);
            // On a duplicate, the message names the first conflicting level and the edited level.
            // SamePassword becomes 1, the row's confirmation flag becomes 0, its encrypted value
            // becomes the default, and its m_PasswordTable entry becomes false.
            if ((m_ErrorProtectionLevelTextList != null) && (m_ErrorProtectionLevelTextList.Count > 0))
            {
                // Same Password entered for different Protection Levels 
                errorInfo.ErrorDescription = string.Format(m_SamePasswordMessageText.ToString(), m_ErrorProtectionLevelTextList[0], GetProtectionLevelText(rowindex));
                // Written before the read-back below, which then blocks storing the duplicate.
                GetPropertyAdapterSetValue("SamePassword", 1);
                GetPropertyAdapterSetValue(GetPropertyAdapterName(rowindex), 0);
                SetEncryptedPasswordValue(rowindex, m_PasswordDefault, false);
                m_PasswordTable[rowindex] = false;
                errorInfo.ErrorState = ErrorState.Error;
                gridObj.Cells[e.ColumnIdentifier, rowindex].Editor.ErrorInfo = errorInfo;
            }
            else
            {
                GetPropertyAdapterSetValue("SamePassword", 0);
            }

            // SamePassword is read back with a fallback of 99, so storing happens only when the
            // read succeeds, the value is 0 and the text is non-empty. An empty entry leaves the
            // stored value and flags as they are. The store passes isUndoRequired true, so the
            // value goes through the property adapter.
            AttributeAccessCode code = new AttributeAccessCode();
            int samePasswordAvailability = m_ConfigObject.AttributeAccess.GetAnyAttribute<int>("SamePassword", code, 99);
            if (!string.IsNullOrEmpty(m_PasswordText) && code.IsOkay && samePasswordAvailability == 0)
            {
                SetEncryptedPasswordValue(rowindex, EncryptPassword(m_PasswordText), true);
                GetPropertyAdapterSetValue(GetPropertyAdapterName(rowindex), 1);
                m_PasswordTable[rowindex] = true;
            }
        }

        
        /// <summary>
        /// This function gets the string passed while editing cell and set to grid. this string might be empty in some case 
        /// </summary>
        private string GetConfirmTextValue(string columnIdentifier, int rowIndex)
        {
            // Returns an empty string when no adapter is found. Otherwise it returns
            // ConfirmationText, except that an empty string is returned when that text is empty
            // and OK was not clicked in the password dialog.
            var propertAdapters = FindAdapter(columnIdentifier, rowIndex);
            if (propertAdapters == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(propertAdapters.ConfirmationText))
            {
                if (!propertAdapters.IsOkayButtonClicked)
                {
                    return string.Empty;
                }

                return propertAdapters.ConfirmationText;
            }

            return propertAdapters.ConfirmationText;
        }

        /// <summary>
        /// Adapters are laid out column-major with m_RowCount rows per column, so the position is
        /// m_RowCount times the column number plus the row. For example, with three rows, the
        /// password column at row 1 gives 3 * 3 + 1 = 10, which is TPassword1. The container is
        /// indexed with that position as a decimal string, and an unrecognised column identifier
        /// gives a base of 1.
        /// </summary>
        private GenPropertyAdapter FindAdapter(string columnIdentifier, int rowIndex)
        {
            if (string.IsNullOrEmpty(columnIdentifier))
            {
                return null;
            }

            int propertyIndex = m_RowCount * 0;
            propertyIndex = columnIdentifier.Equals(s_ColumnHeaderProtection.ToString()) ? propertyIndex : 1;
            propertyIndex = columnIdentifier.Equals(s_ColumnHeaderReadBlocks.ToString()) ? m_RowCount : propertyIndex;
            propertyIndex = columnIdentifier.Equals(s_ColumnHeaderWriteBlocks.ToString()) ? m_RowCount * 2 : propertyIndex;
            propertyIndex = columnIdentifier.Equals(s_ColumnHeaderPassword.ToString()) ? m_RowCount * 3 : propertyIndex;
            return (GenPropertyAdapter)m_PropertyContainer[(propertyIndex + rowIndex).ToString()];
        }

        /// <summary>
        /// Asks the parent object to run its NcmSecEncodeVariable method, with Sec_OcfUsedPassword
        /// as the attribute name, the given text as the value and the configured object as the
        /// owner.
        /// </summary>
        void EncodePasswordForOcfFile(string password)
        {
            IConfigBase parentObject= m_ConfigObject.LinkAccess.ParentObject;
            IMethodData encode =  parentObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            encode.Name = "NcmSecEncodeVariable";
            encode.Arguments["AttributeName"] = "Sec_OcfUsedPassword";
            encode.Arguments["AttributeValue"] = password;
            encode.Arguments["AttributeOwner"] = m_ConfigObject;
            parentObject.BaseActions.CallMethod(encode);
        }


        /// <summary>
        /// Set Default settings for Grid
        /// </summary>
        /// <param name="gridObj">Grid Object</param>
        /// <param name="rowindex">Edited Row</param>
        /// <param name="errorInfo">CPU Error Information</param>
        private void SetDefaultSettingsForGrid(Grid gridObj, int rowindex, IErrorInfo errorInfo)
        {
            // IsPasswordEmpty is first set to 0 and then recomputed from row 0's password adapter
            // by the same rule as SetEmptyPasswordConsistency. m_PasswordText is cleared so that
            // an edit which is not a password edit carries no earlier text into later encoding.
            GetPropertyAdapterSetValue("IsPasswordEmpty", 0);
            SetCellEnable(gridObj, rowindex);
            SetDefaultErrorInfo(errorInfo, gridObj, rowindex);
            m_PasswordText = string.Empty;
            var propertyAdapter= gridObj.Cells[s_ColumnHeaderPassword, 0].CellData.Content.PropertyAdapter;
            //Grid first Row
            if (propertyAdapter.PropertyName.Equals("TPassword0"))

            {
                
                if (propertyAdapter.Enable.Equals(true) && string.IsNullOrEmpty(gridObj.Cells[s_ColumnHeaderPassword, 0].CellData.Content.PropertyAdapter.PropertyValue.ToString()))

                {
                    GetPropertyAdapterSetValue("IsPasswordEmpty", 1);
                }
                else
                {
                    GetPropertyAdapterSetValue("IsPasswordEmpty", 0);
                }
            }
            else
            {
                GetPropertyAdapterSetValue("IsPasswordEmpty", 0);

            }
        }

        /// <summary>
        /// Update Consistency error values based on entered password
        /// </summary>
        private void UpdateConsistencyErrorValues()
        {
            // PasswordValid is 1 while at least one row in m_PasswordTable is true, so one
            // confirmed password is enough.
            if (m_PasswordTable.ContainsValue(true))
            {
                GetPropertyAdapterSetValue("PasswordValid", 1);
            }
            else
            {
                GetPropertyAdapterSetValue("PasswordValid", 0);
            }
        }

        /// <summary>
        /// Event Handler for ToolTip requests in the Grid.
        /// </summary>
        /// <param name="sender">sender (the Grid)</param>
        /// <param name="e">EventArgs, includes access to the mouse point</param>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs e)
        {
            // Only four cells produce a tip: row 0 of the protection column, and row 1 of the
            // read-blocks, write-blocks and password columns. Each first reads an alternative help
            // id from the parent object and falls back to the built-in one. Other cells receive
            // whatever a fresh ToolTipInfo holds.
            string colName = e.Cell.ColumnIdentifier;
            AttributeAccessCode accesscode = new AttributeAccessCode();
            // The row index comes from the grid data, so it matches the adapter rows.
            int cellrowindex = ((Grid)sender).GridData.IndexFromRow(e.Cell.RowIdentifier);
            ToolTipInfo toolTip = new ToolTipInfo();
            string helpId;
            if (cellrowindex == 0 && colName == s_ColumnHeaderProtection)
            {
                helpId = NavigationUtilities.GetParent((IConfigObject)m_ConfigObject).AttributeAccess.GetAnyAttribute<string>(@"ProtectionAcceslevelAlternativeToolTip", accesscode, string.Empty);
                if (string.IsNullOrEmpty(helpId))
                {
                    helpId = string.Format(@"oh-hlp:CTSimNetPC/{0}", s_HelpIdProtection);
                }

                SetToolTipInfo(toolTip, m_ProtectionToolTipText, helpId);
            }
            else if (cellrowindex == 1 && colName == s_ColumnHeaderReadBlocks)
            {
                helpId = NavigationUtilities.GetParent((IConfigObject)m_ConfigObject).AttributeAccess.GetAnyAttribute<string>(@"ProtectionReadBlocksAlternativeToolTip", accesscode, string.Empty);
                if (string.IsNullOrEmpty(helpId))
                {
                    helpId = string.Format(@"oh-hlp:CTSimNetPC/{0}", s_HelpIdReadBlocks);
                }

                SetToolTipInfo(toolTip, m_ReadBlocksToolTipText, helpId);
            }
            else if (cellrowindex == 1 && colName == s_ColumnHeaderWriteBlocks)
            {
                helpId = NavigationUtilities.GetParent((IConfigObject)m_ConfigObject).AttributeAccess.GetAnyAttribute<string>(@"ProtectionWriteBlocksAlternativeToolTip", accesscode, string.Empty);
                if (string.IsNullOrEmpty(helpId))
                {
                    helpId = string.Format(@"oh-hlp:CTSimNetPC/{0}", s_HelpIdWriteBlocks);
                }

                SetToolTipInfo(toolTip, m_WriteBlocksToolTipText, helpId);
            }
            else if (cellrowindex == 1 && colName == s_ColumnHeaderPassword)
            {
                helpId = NavigationUtilities.GetParent((IConfigObject)m_ConfigObject).AttributeAccess.GetAnyAttribute<string>(@"ProtectionPasswordAlternativeToolTip", accesscode, string.Empty);
                if (string.IsNullOrEmpty(helpId))
                {
                    helpId = string.Format(@"oh-hlp:CTSimNetPC/{0}", s_HelpIdPassword);
                }

                SetToolTipInfo(toolTip, m_PasswordToolTipText, helpId);
            }

            // Both values are assigned even when no branch matched.
            e.ToolTipText = toolTip.ToolTipStandardText;
            e.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
        }

        /// <summary>
        /// Set ToolTip 
        /// </summary>
        /// <param name="toolTip"> ToolTip Object</param>
        /// <param name="multiLangaugeToolTipText">Tooltip Info Text</param>
        /// <param name="helpId">HelpID</param>
        private void SetToolTipInfo(ToolTipInfo toolTip, MultiLanguageString multiLangaugeToolTipText, string helpId)
        {
            // The text is always set; the formatted tip is attached only when the provider
            // resolves the help id.
            toolTip.ToolTipStandardText = multiLangaugeToolTipText;
            Siemens.Automation.Basics.FormattedText.Model.TipInfo tipInfo;
            if (m_TipInfoProvider.TryResolve(helpId, null, out tipInfo))
            {
                toolTip.CascadedTipInfo = tipInfo;
            }
        }

        /// <summary>
        /// dispose the allocated resources.
        /// </summary>
        /// <param name="disposing">To Dispose the allocated resource</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Grid = null;
                m_ColumnHeaderProtectionLevel = null;
                m_ColumnHeaderAccess = null;
                m_ColumnHeaderAccessPermission = null;
                m_ProtectionToolTipText = null;
                m_ReadBlocksToolTipText = null;
                m_WriteBlocksToolTipText = null;
                m_PasswordToolTipText = null;
                if (m_TipInfoProvider != null)
                {
                    // The tip provider, error provider and view data are disposed here; most other
                    // fields are only released by setting them to null.
                    m_TipInfoProvider.Dispose();
                    m_TipInfoProvider = null;
                }

                m_LableHeader = null;
                m_LabelHeaderText = null;
                m_LabelHeaderDescription = null;
                m_LabelMandatoryText = null;
                m_LabelMandatoryDescription = null;
                m_LabelOptionalText = null;
                m_LabelOptionalDescription = null;
                m_NoAccessFullProtection = null;
                m_StandardNoAccessFullProtectionText = null;
                m_StandardNoAccessFullProtectionMandatoryText = null;
                m_StandardNoAccessFullProtectionOptionalText = null;
                m_ReadAccess = null;
                m_StandardReadAccessText = null;
                m_StandardReadAccessMandatoryText = null;
                m_FullAccessNoProtection = null;
                m_StandardFullAccessNoProtectionText = null;
                m_SubType = null;
                m_PropertyContainer = null;
                m_PasswordTable = null;
                m_ConfirmationPasswordTable = null;
                m_PasswordText = null;
                m_PropertyValue = null;
                m_PasswordDefault = null;
                m_MainPropertyAdapters = null;
                m_AdapterList = null;
                m_Password1 = null;
                m_Password2 = null;
                m_PropertyName = null;
                m_PeOnlineService = null;

                if (m_ErrorProvider != null)
                {
                    m_ErrorProvider.Dispose();
                }

                m_ErrorProvider = null;

                if (m_ConfigObject != null)
                {
                    // Removing the handler stops the configured object from holding a reference to
                    // this control and from calling into it after disposal.
                    m_ConfigObject.Events.ObjectChanged -= Events_ObjectChanged;
                    m_ConfigObject = null;
                }

                if (m_NcmDataBindingViewData != null)
                {
                    m_NcmDataBindingViewData.Dispose();
                    m_NcmDataBindingViewData = null;
                }

                m_ColumnProtectionFirst = null;
                m_ColumnProtectionSecond = null;
                m_ColumnProtectionFourth = null;
                m_SamePasswordMessageText = null;
                m_ErrorProtectionLevelTextList = null;
                m_EncryptedPasswordTable = null;
                if (m_Grid != null)
                {
                    m_Grid.Dispose();
                    m_Grid = null;
                }
            }

            // The base class is disposed only after the fields and event handler have been
            // released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize Component
        /// </summary>
        private void InitializeComponent()
        {
            m_LableHeader = new Label();
            m_LabelHeaderText = new Label();
            m_LabelHeaderDescription = new Label();
            m_LabelMandatoryText = new Label();
            m_LabelMandatoryDescription = new Label();
            m_LabelOptionalText = new Label();
            m_LabelOptionalDescription = new Label();
            this.AccessibleName = @"ProtectionGridUserControl";
            var yLocatopm = 150;
            m_LabelHeaderText.Location = new Point(0, yLocatopm + 60);
            m_LabelHeaderText.Size = new Size(600, 15);
            m_LabelHeaderText.Font = new Font(ThemeManager.Instance.GetTheme().Font.Default, FontStyle.Bold);
            m_LabelHeaderText.AccessibleName = @"ProtectionGrid.HeaderTextLabel";
            m_LabelHeaderDescription.Location = new Point(0, yLocatopm+ m_LabelHeaderText.Size.Height + 60);
            m_LabelHeaderDescription.AccessibleName = @"ProtectionGrid.HeaderDescriptionLabel";
            m_LabelHeaderDescription.Size = new Size(850, 40);
            m_LabelMandatoryText.Location = new Point(0, yLocatopm + m_LabelHeaderText.Size.Height + m_LabelHeaderDescription.Size.Height + 60);
            m_LabelMandatoryText.AccessibleName = @"ProtectionGrid.MandatoryTextLabel";
            m_LabelMandatoryText.Font = new Font(ThemeManager.Instance.GetTheme().Font.Default, FontStyle.Bold);
            m_LabelMandatoryText.Size = new Size(600, 15);
            m_LabelMandatoryText.MultiLanguageText = new MultiLanguageString("MandatoryPassword", typeof(DialogResource));
            m_LabelMandatoryDescription.Location = new Point(0, yLocatopm + m_LabelHeaderText.Size.Height + m_LabelHeaderDescription.Size.Height + m_LabelMandatoryText.Size.Height + 60);
            m_LabelMandatoryDescription.AccessibleName = @"ProtectionGrid.MandatoryDescriptionLabel";
            m_LabelMandatoryDescription.Size = new Size(850, 30);
            m_LabelOptionalText.Location = new Point(0, yLocatopm + m_LabelHeaderText.Size.Height + m_LabelHeaderDescription.Size.Height + m_LabelMandatoryText.Size.Height + m_LabelMandatoryDescription.Size.Height + 60);
            m_LabelOptionalText.AccessibleName = @"ProtectionGrid.OptionalTextLabel";
            m_LabelOptionalText.Size = new Size(600, 15);
            m_LabelOptionalText.MultiLanguageText = new MultiLanguageString("OptionalPassword", typeof(DialogResource));
            m_LabelOptionalText.Font = new Font(ThemeManager.Instance.GetTheme().Font.Default, FontStyle.Bold);
            m_LabelOptionalDescription.Location = new Point(0, yLocatopm + m_LabelHeaderText.Size.Height + m_LabelHeaderDescription.Size.Height + m_LabelMandatoryText.Size.Height + m_LabelMandatoryDescription.Size.Height + m_LabelOptionalText.Size.Height + 60);
            m_LabelOptionalDescription.AccessibleName = @"ProtectionGrid.OptionalDescriptionLabel";
            m_LabelOptionalDescription.Size = new Size(850, 30);
            m_LableHeader.Location = new Point(0, 0);
            
           m_LableHeader.AccessibleName = @"ProtectionGrid.HeaderLabel";
            m_LableHeader.MultiLanguageText = new MultiLanguageString("HeaderTextForPCStationManager", typeof(DialogResource));
            m_LableHeader.Size = new Size(578, 15);

        }

        #endregion
    }
}
