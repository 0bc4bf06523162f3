/*
 * Hosts a Windows Forms page for turning on a custom logo on a device front-panel display,
 * choosing an image file, optionally stretching it, and previewing it. Initialize must run before
 * the page loads or handles events. It binds the property adapters and config object, picks the
 * logo size limits from the display resolution type, seeds the image cache with the stored image
 * and subscribes to online-state changes. The checkbox, browse and reload handlers then write the
 * 8-bit "CompanyLogo" blob, the "OriginalLogo" blob and a checksum, either through the adapters or
 * directly on the config object inside a transaction. The "PreviewLogo" cache entry is the image
 * shared by those paths, and controls are enabled according to the read-only flag, the online
 * state and the logo checkbox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices.Transactions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Button = Siemens.Automation.UI.Controls.Button;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using Label = Siemens.Automation.UI.Controls.Label;
using UserControl = Siemens.Automation.UI.Controls.UserControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    /// <summary>
    /// Class that that hosts the user defined logo page.
    /// </summary>
    public class UserDefinedLogoPage : UserControl, IUserControlInit
    {
        #region Fields

        #region Local constants fields

        /// <summary>
        /// Current logo directory.
        /// </summary>
        private string m_LastLogoDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        #endregion

        /// <summary>
        /// ConfigObject that represents the object from which UserDefinedLogoPage was invoked.
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// ImageConverter instance.
        /// </summary>
        private ImageConverter m_ImageConverter;

        /// <summary>
        /// Custom serialized logo details of the user.
        /// </summary>
        private LogoDetails m_LogoDetails;

        /// <summary>
        /// List of propertyadapter to bind to properties.
        /// </summary>
        private IList<IPropertyAdapter> m_PropertyAdapters;

        /// <summary>
        /// PE online state indication service instance.
        /// </summary>
        private IOnlineService m_PEOnlineService;

        /// <summary>
        /// Dictionary which contains the images.
        /// </summary>
        private IDictionary<string, Image> m_ImageCache = new Dictionary<string, Image>();

        /// <summary>
        /// Helper instance which provides the tip info from tip info XML files.
        /// </summary>
        private ITipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// Specifies whether the loading operation is still in progress.
        /// </summary>
        private bool IsLoadInProgress;

        /// <summary>
        /// Indicates whether the control should be ReadOnly.
        /// </summary>
        private bool m_IsReadOnlyControl;

        #endregion

        #region Controls

        /// <summary>
        /// The checkbox control.
        /// </summary>
        private CheckBox m_UserDefinedLogo;
        private CheckBox m_StretchLogo;
        private ComboBox m_Resolution;
        private ComboBox m_BackGroundColor;
        private Button m_Browse;
        /// <summary>
        /// Preview panel whose OnReloadPreviewLogo event triggers OnReloadPreviewLogo, which saves
        /// the cached image again with both blobs.
        /// </summary>
        private LogoPreviewLayout m_LogoPreview;
        private Label m_ResolutionText;
        private Label m_BackGroundColorText;
        private Label m_UploadImageFileText;
        private Label m_PreviewText;
        #endregion

        #region ToolTips and HELP ids

        /// <summary>
        /// Tool tip text of UserDefinedLogo.
        /// </summary>
        private MultiLanguageString m_UserDefinedLogoToolTipText;

        /// <summary>
        /// Tool tip text of StretchLogo.
        /// </summary>
        private MultiLanguageString m_StretchLogoToolTipText;

        /// <summary>
        /// Tool tip text of Resolution.
        /// </summary>
        private MultiLanguageString m_ResolutionToolTipText;

        /// <summary>
        /// Tool tip text of BackGroundColor.
        /// </summary>
        private MultiLanguageString m_BackGroundColorToolTipText;

        /// <summary>
        /// Tool tip text of BrowseFileToUpload.
        /// </summary>
        private MultiLanguageString m_BrowseFileToUploadToolTipText;

        /// <summary>
        /// Tool tip text of Preview.
        /// </summary>
        private MultiLanguageString m_PreviewToolTipText;

        /// <summary>
        /// Controls Tool Tip Information.
        /// </summary>
        private ToolTipInfo m_ToolTipInfo;

        #endregion

        #region Public Methods /Properties

        /// <summary>
        /// Gets the last used logo directory.
        /// </summary>
        /// <returns>The last used logo directory</returns>
        public string GetLastLogoDirectory()
        {
            return m_LastLogoDirectory;
        }

        /// <summary>
        /// Sets the last used logo directory.
        /// </summary>
        /// <param name="value">The directory to remember</param>
        public void SetLastLogoDirectory(string value)
        {
            // Stored as given; BrowseForImage passes the folder of the last chosen file, even when
            // that file could not be loaded, and Dispose sets it to null.
            m_LastLogoDirectory = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UserDefinedLogoPage()
        {
            // Builds every child control and attaches its handlers first, so the control fields
            // that OnToolTipRequest and later steps read are already assigned.
            InitializeComponent();
            m_ImageConverter = new ImageConverter();
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            m_ToolTipInfo = new ToolTipInfo();
            m_ToolTipInfo.AutoConnect(this);
            // Every tool tip request raised for this page's controls is answered by
            // OnToolTipRequest, which matches the control by its AccessibleName.
            m_ToolTipInfo.ToolTipInfoRequest += OnToolTipRequest;
            m_TipInfoProvider.Register(m_ToolTipInfo);
            // The tool tip texts are created once here and reused for every request until Dispose
            // sets them to null.
            InitializeToolTipMessages();
        }

        /// <summary>
        /// Assigns IPropertyAdapter properties to the controls
        /// </summary>
        /// <param name="propertyAdapters"></param>
        /// <param name="parameters"></param>
        public void Initialize(IList<IPropertyAdapter> propertyAdapters, NameObjectCollection parameters)
        {
            // Both arguments are checked before any field changes, so a null argument leaves the
            // page unbound.
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            this.m_PropertyAdapters = propertyAdapters ?? throw new ArgumentNullException("propertyAdapters");

            // The "as" cast yields null when the entry is missing or is not an IConfigBase; then
            // the preview setup and the online-service subscription below are both skipped.
            this.m_ConfigObject = parameters["ConfigObject"] as IConfigBase;

            // The preview is bound only once, so a second Initialize call skips this branch and
            // keeps the first call's resolution text, logo size limits and cached image.
            // m_LogoDetails is only created here, and the save paths read its limits.
            if (this.m_LogoPreview!= null && this.m_LogoPreview.ConfigObject == null && this.m_ConfigObject != null)
            {
                this.m_LogoPreview.ConfigObject = this.m_ConfigObject;

                // Resolution type 0 selects the larger limits of 240 wide by 260 high; any other
                // value selects 128 by 120, with the matching resolution text in the read-only
                // combo box.
                if (this.m_LogoPreview.GetDisplayImageResolutionType() == 0)
                {
                    this.m_Resolution.Text = new MultiLanguageString("Text_HighEndCpuResolution", typeof(UserDefinedLogoResource)).ToString();
                    this.m_LogoDetails = new LogoDetails() { MaxLogoWidth = 240,
                                                             MaxLogoHeight = 260 };
                }
                else
                {
                    this.m_Resolution.Text = new MultiLanguageString("Text_LowEndCpuResolution", typeof(UserDefinedLogoResource)).ToString();
                    this.m_LogoDetails = new LogoDetails() { MaxLogoWidth = 128, 
                                                             MaxLogoHeight = 120};
                }

                //get original image bits of the logo
                byte[] originalImageBytes = FrontPanelHelper.GetOriginalImageAttribute(this.m_ConfigObject);
                Image previewImage = null;

                //if original image bits are not found construct the image from 8bit preview image bits. In that case image resolution
                //might be poor
                if (originalImageBytes == null)
                {
                    // The stored 8-bit preview pixels are rebuilt at the chosen limit pair, for
                    // example 128 by 120 when the resolution type is non-zero.
                    previewImage = this.m_ImageConverter.ConstructImageFromPixelBytes(FrontPanelHelper.GetLogoImagePreviewAttribute(this.m_ConfigObject), this.m_LogoDetails.MaxLogoWidth,
                                                                                    this.m_LogoDetails.MaxLogoHeight);
                }
                else
                {
                    previewImage = this.m_ImageConverter.ConvertByteArrayToImage(originalImageBytes);
                }

                // Seeding the cache lets a later stretch toggle or reload re-transform this image
                // without reading the attributes again.
                this.UpdateImageCache("PreviewLogo", previewImage);
            }

            // bool.TryParse ignores case and surrounding white space, so "True" or " false "
            // parse; any other text leaves m_IsReadOnlyControl false.
            bool.TryParse(parameters["ReadOnly"].ToString(), out this.m_IsReadOnlyControl);

            if (this.m_ConfigObject != null)
            {
                // The online service is loaded by name; when it cannot be obtained as an
                // IOnlineService the method returns, SetLogoPageOnlineState is not called, and
                // controls keep the enabled states set in InitializeComponent.
                this.m_PEOnlineService = this.m_ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService") as IOnlineService;

                if (this.m_PEOnlineService == null)
                {
                    return;
                }

                // Removing the handler before adding it keeps exactly one subscription when
                // Initialize runs more than once.
                this.m_PEOnlineService.OnlineStateChanged -= this.OnlineServiceOnlineStateChanged;
                this.m_PEOnlineService.OnlineStateChanged += this.OnlineServiceOnlineStateChanged;

                // Applies the online and read-only rules to the controls right away instead of
                // waiting for the first state change event.
                this.SetLogoPageOnlineState(this.m_IsReadOnlyControl);
            }
        }

        /// <summary>
        /// OnLoad method.
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // While this flag is set, the checkbox handlers skip writing back to the property
            // adapters and skip clearing blobs, so loading model values into the checkboxes does
            // not change the model.
            this.IsLoadInProgress = true;

            // In the two device configuration editor modes, or without a config object, the
            // checkboxes keep their unchecked defaults.
            if (this.m_UserDefinedLogo!= null && this.m_ConfigObject != null &&
                this.m_ConfigObject.OperationalMode != OperationalModes.DeviceConfigurationEditorCpu &&
                this.m_ConfigObject.OperationalMode != OperationalModes.DeviceConfigurationEditorNamespace)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // Reads the attribute with a default of false; the access code records whether the
                // read succeeded.
                bool isLogoEnabled = this.m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsUserDefinedLogoEnabled", attributeAccessCode, false);

                //UserDefinedLogoCheckbox should be populated with the model value
                this.m_UserDefinedLogo.Checked = attributeAccessCode.IsOkay && isLogoEnabled;

                //StretchLogoCheckbox should be populated with the model value
                bool isStretchRequired = this.m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("StretchLogo", attributeAccessCode.GetNew(), false);
                this.m_StretchLogo.Checked = attributeAccessCode.IsOkay && isStretchRequired;

                // The stretch option is usable only when the logo is enabled in the model, the
                // device is not online and the page is not read-only.
                this.m_StretchLogo.Enabled = isLogoEnabled && !this.IsOnlineState() && !this.m_IsReadOnlyControl;
            }
            // Cleared after both checkboxes are set, so later user clicks write to the model
            // again.
            this.IsLoadInProgress = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialize ToolTip Messages
        /// </summary>
        private void InitializeToolTipMessages()
        {
            // The logo checkbox tool tip uses the same resource text as the file dialog title in
            // BrowseForImage.
            this.m_UserDefinedLogoToolTipText = new MultiLanguageString("Text_UserdefinedLogoPrompt", typeof(UserDefinedLogoResource));
            this.m_StretchLogoToolTipText = new MultiLanguageString("Text_StretchLogo", typeof(UserDefinedLogoResource));
            this.m_ResolutionToolTipText = new MultiLanguageString("Text_Resolution", typeof(UserDefinedLogoResource));
            this.m_BackGroundColorToolTipText = new MultiLanguageString("Text_BackgroundColor", typeof(UserDefinedLogoResource));
            this.m_BrowseFileToUploadToolTipText = new MultiLanguageString("Text_UploadImageFile", typeof(UserDefinedLogoResource));
            this.m_PreviewToolTipText = new MultiLanguageString("Text_Preview", typeof(UserDefinedLogoResource));
        }

        /// <summary>
        /// Sets tool tip info
        /// </summary>
        /// <param name="toolTip">Toot tip to be set</param>
        /// <param name="multiLangaugeToolTipText">Text to be included in tool tip</param>
        /// <param name="helpId">Help id</param>
        private void SetToolTipInfo(ToolTipInfo toolTip, MultiLanguageString multiLangaugeToolTipText, int helpId)
        {
            // The standard text is always set; a help tip is attached only when the provider
            // resolves the help id.
            toolTip.ToolTipStandardText = multiLangaugeToolTipText;
            
            // The help id is put into this fixed reference format and passed to the provider; when
            // it does not resolve, CascadedTipInfo stays unset and only the standard text is
            // shown.
            if (this.m_TipInfoProvider.TryResolve($"oh-hlp:CTHWC/{helpId}", null, out TipInfo tipInfo))
            {
                toolTip.CascadedTipInfo = tipInfo;
            }
        }

        /// <summary>
        /// This Event will be fired when ever tool tip needs to be shown for a control.
        /// </summary>
        /// <param name="sender">Control on which tool tip should be shown</param>
        /// <param name="e">Event arguments which contains content of the tool tip</param>
        private void OnToolTipRequest(object sender, ToolTipInfoEventArgs e)
        {
            Control control = sender as Control;
            // Disabled controls and senders that are not controls get no tool tip text from this
            // handler.
            if (control != null && control.Enabled)
            {
                ToolTipInfo toolTip = new ToolTipInfo();

                // Matching relies on the AccessibleName values assigned in InitializeComponent; a
                // control that matches none of the six leaves the new ToolTipInfo with its default
                // text.
                if (control.AccessibleName == this.m_UserDefinedLogo.AccessibleName.ToString())
                {
                    SetToolTipInfo(toolTip, this.m_UserDefinedLogoToolTipText, 4746);
                }
                else if (control.AccessibleName == this.m_StretchLogo.AccessibleName.ToString())
                {
                    SetToolTipInfo(toolTip, this.m_StretchLogoToolTipText, 4747);
                }
                else if (control.AccessibleName == this.m_Resolution.AccessibleName.ToString())
                {
                    SetToolTipInfo(toolTip, this.m_ResolutionToolTipText, 4748);
                }
                else if (control.AccessibleName == this.m_BackGroundColor.AccessibleName.ToString())
                {
                    SetToolTipInfo(toolTip, this.m_BackGroundColorToolTipText, 4749);
                }
                else if (control.AccessibleName == this.m_Browse.AccessibleName.ToString())
                {
                    SetToolTipInfo(toolTip, this.m_BrowseFileToUploadToolTipText, 4750);
                }
                else if (control.AccessibleName == this.m_LogoPreview.AccessibleName.ToString())
                {
                    SetToolTipInfo(toolTip, this.m_PreviewToolTipText, 4751);
                }

                // Copies the result into the event arguments; the formatted help tip is added only
                // when SetToolTipInfo resolved one.
                e.ToolTipText = toolTip.ToolTipStandardText;
                if (toolTip.CascadedTipInfo != null)
                {
                    e.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
                }
            }
        }

        /// <summary>
        /// Unregisters all events.
        /// </summary>
        private void UnRegisterEvents()
        {
            // Removes the handlers added in InitializeComponent, Initialize and the constructor;
            // each field is null-checked because Initialize may not have run or the service may
            // never have been obtained.
            if (this.m_UserDefinedLogo != null)
            {
                this.m_UserDefinedLogo.CheckedChanged -= this.UserDefinedLogoCheckedChanged;
            }

            if (this.m_StretchLogo != null)
            {
                this.m_StretchLogo.CheckedChanged -= this.StretchLogoCheckedChanged;
            }

            if (this.m_LogoPreview != null)
            {
                this.m_LogoPreview.OnReloadPreviewLogo -= this.OnReloadPreviewLogo;
            }

            if (this.m_PEOnlineService != null)
            {
                this.m_PEOnlineService.OnlineStateChanged -= this.OnlineServiceOnlineStateChanged;
            }

            if(this.m_ToolTipInfo != null)
            {
                this.m_ToolTipInfo.ToolTipInfoRequest -= this.OnToolTipRequest;
            }
        }

        /// <summary>
        /// Browse for image.
        /// </summary>
        /// <param name="sender">sender control</param>
        /// <param name="e">event parameter.</param>
        private void BrowseForImage_Click(object sender, EventArgs e)
        {
            // Ignores the click when the bound model object is gone or being deleted, so no blob
            // is written to a deleted object.
            if (this.CheckIsDeleted())
            {
                return;
            }

            this.BrowseForImage();
        }

        /// <summary>
        /// Browse for image.
        /// </summary>
        private void BrowseForImage()
        {
            // Open dialog with different file type
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The first filter entry limits the list to BMP, JPG, GIF and PNG files; the
                // second shows every file.
                dialog.Filter = "Image Files (*.bmp;*.jpg;*.gif;*.png)|*.BMP;*.JPG;*.GIF;*.PNG|All files (*.*)|*.*";
                dialog.Title = new MultiLanguageString("Text_UserdefinedLogoPrompt", typeof(UserDefinedLogoResource)).ToString();
                dialog.InitialDirectory = this.GetLastLogoDirectory();
                dialog.Multiselect = false;
                // RestoreDirectory puts the process working directory back after the dialog
                // closes; the chosen folder is kept separately through SetLastLogoDirectory.
                dialog.RestoreDirectory = true;

                // Cancelling leaves the cache, the model and the remembered directory unchanged.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                Image logoImage = null;
                try
                {
                    // GDI+ reports a file that is not a readable image with OutOfMemoryException,
                    // which is caught below. If FromFile throws, nothing is cached or saved. The
                    // Image keeps its file open while it lives, here until the cache entry is
                    // replaced or cleared.
                    logoImage = Image.FromFile(dialog.FileName);
                    this.UpdateImageCache("PreviewLogo", logoImage);
                    this.SaveImageData(logoImage);
                }
                catch (OutOfMemoryException)
                {
                }

                // Runs after both the success and the caught failure, so the next dialog opens in
                // the folder of this selection.
                SetLastLogoDirectory(System.IO.Path.GetDirectoryName(dialog.FileName));
            }
        }

        /// <summary>
        /// Save Image in file with different sizes.
        /// </summary>
        /// <param name="logoImage">Stream to store the image</param>
        private void SaveImageData(Image logoImage)
        {
            // This stream receives a BMP copy of the source image, which is stored unchanged in
            // size as "OriginalLogo" so a later stretch toggle can re-transform from it.
            using (System.IO.MemoryStream original = new System.IO.MemoryStream())
            {
                // resize the original image before saving
                using (Bitmap bitmap = DpiAwarenessHelper.GetBitmapFromImageResource(new Bitmap(logoImage)))
                {
                    // The DPI helper's bitmap is saved as BMP and disposed at the end of this
                    // block; only the bytes in the stream are kept.
                    bitmap.Save(original, ImageFormat.Bmp);
                }

                System.IO.MemoryStream pixels = new System.IO.MemoryStream();
                // The image is fitted to the current logo limits, stretched when the stretch
                // checkbox is checked, and then written into the stream as 8-bit pixel data.
                using (Image imageToStore = this.m_ImageConverter.GetTransformedImage(logoImage, this.m_LogoDetails.MaxLogoWidth, this.m_LogoDetails.MaxLogoHeight, this.m_StretchLogo.Checked))
                {
                    this.m_ImageConverter.SaveAs8BitImage(imageToStore, pixels);
                }

                // Without a config object neither blob is written and the preview is not redrawn.
                if (this.m_ConfigObject != null)
                {
                    // Both byte arrays are taken before their streams are disposed. "CompanyLogo"
                    // goes through the property adapters as an undoable change and also refreshes
                    // the checksum. "OriginalLogo" is serialized as an object and written directly
                    // without undo.
                    this.SaveLogoToConfigObject(pixels.ToArray(), "CompanyLogo", false, true);
                    pixels.Dispose();
                    this.SaveLogoToConfigObject(original.ToArray(), "OriginalLogo", true, false);
                    // After both blobs are written, the header attributes are updated and the
                    // preview is redrawn from the new model data.
                    FrontPanelHelper.SetLogoHeaderAttributes(this.m_ConfigObject);
                    this.m_LogoPreview.Invalidate();
                }
            }
        }

        /// <summary>
        /// Save Transformed Image.
        /// </summary>
        /// <param name="logoImage">logoImage</param>
        private void SaveTransformedImage(Image logoImage)
        {
             // Unlike SaveImageData, only "CompanyLogo" is rewritten, directly without undo,
             // because a stretch change leaves the source image as it was.
             using (System.IO.MemoryStream pixels = new System.IO.MemoryStream())
            {
                using (Image imageToStore = this.m_ImageConverter.GetTransformedImage(logoImage, this.m_LogoDetails.MaxLogoWidth, this.m_LogoDetails.MaxLogoHeight, this.m_StretchLogo.Checked))
                {
                    this.m_ImageConverter.SaveAs8BitImage(imageToStore, pixels);
                }

                if (this.m_ConfigObject != null)
                {
                    this.SaveLogoToConfigObject(pixels.ToArray(), "CompanyLogo",false,false);
                    FrontPanelHelper.SetLogoHeaderAttributes(this.m_ConfigObject);
                    // Redraws the preview after the pixel blob and header attributes are updated.
                    this.m_LogoPreview.Invalidate();
                }
            }
        }

        /// <summary>
        /// Save Logo to ConfigObject
        /// </summary>
        /// <param name="imageBytes">The logo image bytes</param>
        /// <param name="attributeName">The logo image attribute name</param>
        /// <param name="isObject">Whether the logo image convert from object</param>
        /// <param name="isUndoRequired">Whether undo required</param>
        private void SaveLogoToConfigObject(byte[] imageBytes, string attributeName, bool isObject, bool isUndoRequired)
        {
            // isObject selects how the bytes are serialized: the "OriginalLogo" calls pass true
            // and use object serialization, and the "CompanyLogo" calls use raw byte array
            // serialization.
            BlobCreator blobCreator = new BlobCreator();
            if (isObject)
            {
                blobCreator.SerializeObject(imageBytes);
            }
            else
            {
                blobCreator.SerializeByteArray(imageBytes);
            }
            //to avoid creating transaction when URT is loading.
            if (isUndoRequired)
            {
                // Every adapter whose name equals the attribute name receives the blob. When none
                // matches, nothing is written for the attribute, but the checksum step below still
                // runs.
                foreach (IPropertyAdapter propertyAdapter in this.m_PropertyAdapters)
                {
                    if (propertyAdapter.PropertyName.Equals(attributeName))
                    {
                        propertyAdapter.PropertyValue = blobCreator.ToBlob();
                    }
                }
            }
            else if (this.m_ConfigObject.CoreObject.Persistence.IsTransactionActive)
            {
                //to not open the transaction for each property getting set
                //when the transaction already active and open outside
                this.m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>(attributeName, blobCreator.ToBlob());
            }
            else
            {
                //Open transaction for setting values directly
                Transaction transaction = this.m_ConfigObject.CoreObject.Persistence.BeginTransaction();
                // The transaction is committed right after the single attribute write, so each
                // direct save outside an active transaction is its own commit.
                this.m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>(attributeName, blobCreator.ToBlob());
                transaction.Commit();
            }

            // The checksum is taken only for "CompanyLogo" and is computed over the 8-bit pixel
            // bytes just stored, so it follows both the browse path and the stretch path.
            if (attributeName.CompareTo("CompanyLogo") == 0)
            {
                FrontPanelHelper.SetLogoImageCheckSum(m_ImageConverter.GetImageCheckSum(imageBytes), this.m_ConfigObject);
            }
        }

        /// <summary>
        /// Method that perform the activities for userDefinedLogo checkedChanged event
        /// </summary>
        /// <param name="sender">sender control</param>
        /// <param name="e">event arguments</param>
        private void UserDefinedLogoCheckedChanged(object sender, EventArgs e)
        {
            // Ignores the change when the bound model object is gone or being deleted.
            if (this.CheckIsDeleted())
            {
                return;
            }
            bool selected = this.m_UserDefinedLogo.Checked;
            // Model updates, enabling and clearing all run only while the engineering system state
            // is not LoadingCompleted; otherwise the checkbox change has no effect beyond its own
            // display.
            if (this.m_ConfigObject != null && this.m_ConfigObject.ConfigObject.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.LoadingCompleted)
            {
                // During OnLoad the checkbox only mirrors the model, so the value is not written
                // back.
                if (!this.IsLoadInProgress)
                {
                    foreach (IPropertyAdapter p in this.m_PropertyAdapters)
                    {
                        if (p.PropertyName.Equals("IsUserDefinedLogoEnabled"))
                        {
                            // The adapter value is written as 1 for checked and 0 for unchecked.
                            p.PropertyValue = selected ? 1 : 0;
                        }
                    }
                }

                // When online, the adapter write above has already happened, but control enabling
                // and the stored logo data are left as they are.
                if (this.IsOnlineState())
                {
                    return;
                }

                if (selected)
                {
                    // Re-enabling follows the read-only flag, so a read-only page keeps all logo
                    // controls disabled even after checking.
                    this.SetControlsReadOnly(this.m_IsReadOnlyControl);
                }
                else
                {
                    // Unchecking removes both logo blobs and resets the checksum to 0, except
                    // during OnLoad, where the model must stay untouched.
                    if (!this.IsLoadInProgress)
                    {
                        // An already active transaction is reused, so both blobs are cleared as
                        // part of it; otherwise one transaction is opened for the pair.
                        if (this.m_ConfigObject.CoreObject.Persistence.IsTransactionActive)
                        {
                            this.m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>("CompanyLogo", null);
                            this.m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>("OriginalLogo", null);
                        }
                        else
                        {
                            Transaction trans = this.m_ConfigObject.CoreObject.Persistence.BeginTransaction();
                            this.m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>("CompanyLogo", null);
                            this.m_ConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>("OriginalLogo", null);
                            trans.Commit();
                        }
                        FrontPanelHelper.SetLogoImageCheckSum((uint)0, this.m_ConfigObject);
                    }
                    // The cache is emptied even during load. Unchecking stretch afterwards raises
                    // StretchLogoCheckedChanged if it was checked. With an empty cache and
                    // "OriginalLogo" already cleared, that handler finds no image to save.
                    this.ClearImageCatche();
                    this.m_StretchLogo.Checked = false;
                    // Disables the detail controls; the logo checkbox itself stays enabled so the
                    // logo can be turned on again.
                    this.SetLogoPageStatus(false);
                }
                // Redraws the preview after the enabled or cleared state changes.
                this.m_LogoPreview.Invalidate();
            }
        }

        /// <summary>
        /// Enable/Disable Userdefined Logo controls
        /// </summary>
        /// <param name="status">Status to be set</param>
        private void SetLogoPageStatus(bool status)
        {
            // The logo checkbox and the two combo boxes are not touched here; the combo boxes stay
            // disabled as set in InitializeComponent.
            this.m_StretchLogo.Enabled = status;
            this.m_LogoPreview.Enabled = status;
            this.m_ResolutionText.Enabled = status;
            this.m_BackGroundColorText.Enabled = status;
            this.m_UploadImageFileText.Enabled = status;
            this.m_PreviewText.Enabled = status;
            this.m_Browse.Enabled = status;
        }

        /// <summary>
        /// PE Online state changed event handler.
        /// </summary>
        /// <param name="sender">PE Online service object</param>
        /// <param name="e">Online statechanged event arguments</param>
        private void OnlineServiceOnlineStateChanged(object sender, OnlineStateChangedEventArgs e)
        {
            // The read-only flag captured in Initialize is applied again on every online state
            // change.
            this.SetLogoPageOnlineState(this.m_IsReadOnlyControl);
        }

        /// <summary>
        /// MEthod to set the Logo page online status
        /// </summary>
        /// <param name="isReadOnlyControl">indicates control browse mode</param>
        private void SetLogoPageOnlineState(bool isReadOnlyControl)
        {
            // When online, everything is disabled, including the logo checkbox. Otherwise the
            // read-only rules decide.
            if (this.IsOnlineState())
            {
                this.m_UserDefinedLogo.Enabled = false;
                this.SetLogoPageStatus(false);
                return;
            }
            this.SetControlsReadOnly(isReadOnlyControl);
        }

        /// <summary>
        /// Set Controls to ReadOnly mode
        /// </summary>
        /// <param name="isReadOnlyControl">Indicates read only</param>
        private void SetControlsReadOnly(bool isReadOnlyControl)
        {
            bool status = !isReadOnlyControl;
            // The logo checkbox follows only the read-only flag. The detail controls are enabled
            // only while the logo is checked; when it is unchecked they keep their current state.
            this.m_UserDefinedLogo.Enabled = !isReadOnlyControl;

            if (this.m_UserDefinedLogo.Checked)
            {
                this.SetLogoPageStatus(status);
            }
        }

        /// <summary>
        /// Check whether the online device is PN-Only online state
        /// </summary>
        /// <returns>true  if the device is PN-Only online state; other wise false</returns>
        private bool IsOnlineState()
        {
            // Asks the link navigator for the online target of this object; only the first
            // returned object is checked.
            IHwcnCoreObjectCollection onlineTargetCoreObjectCollection = m_ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(m_ConfigObject.CoreObject, "LinkNavigator",
                "GetOnlineTarget");

            // Without an online target or an online service the page counts as offline, even when
            // the config object is read-only.
            if ((onlineTargetCoreObjectCollection != null) && (onlineTargetCoreObjectCollection.Count > 0) && m_PEOnlineService != null)
            {
                ICoreObject onlineTargetObject = onlineTargetCoreObjectCollection[0];
                TargetOnlineState targetOnlineState = m_PEOnlineService.GetOnlineState(onlineTargetObject);

                // Any state other than Offline or Undefined counts as online. A read-only config
                // object also counts, but only once an online target and service are present.
                if ((targetOnlineState != TargetOnlineState.Offline && targetOnlineState != TargetOnlineState.Undefined)
                    || (m_ConfigObject.IsReadOnly()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method to perform the activities for StretchLogo checkbox CheckedChanged event
        /// </summary>
        /// <param name="sender">Fault Tolerance checkbox</param>
        /// <param name="e">event arguments</param>
        private void StretchLogoCheckedChanged(object sender, EventArgs e)
        {
            if (this.CheckIsDeleted())
            {
                return;
            }

            // While OnLoad is setting the checkbox from the model, nothing is written and the logo
            // is not re-transformed.
            if (this.IsLoadInProgress)
            {
                return;
            }

            Image previewImage;

            // Uses the same engineering state condition as the logo checkbox handler; the image
            // below is re-transformed even when this condition skips the adapter write.
            if (this.m_ConfigObject != null && this.m_ConfigObject.ConfigObject.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.LoadingCompleted)
            {
                foreach (IPropertyAdapter propertyAdapter in this.m_PropertyAdapters)
                {
                    if (propertyAdapter.PropertyName.Equals("StretchLogo"))
                    {
                        // The adapter value is written as 1 for checked and 0 for unchecked.
                        propertyAdapter.PropertyValue = this.m_StretchLogo.Checked ? 1 : 0;
                    }
                }
            }

            // A cached image is re-transformed directly. On a cache miss the stored "OriginalLogo"
            // is decoded, cached and re-transformed. When no original exists, nothing is saved.
            previewImage = this.GetImageFromCache("PreviewLogo");
            if (previewImage == null)
            {
                byte[] originalImageBytes = FrontPanelHelper.GetOriginalImageAttribute(this.m_ConfigObject);
                if (originalImageBytes != null)
                {
                    previewImage = this.m_ImageConverter.ConvertByteArrayToImage(originalImageBytes);
                    this.UpdateImageCache("PreviewLogo", previewImage);
                    this.SaveTransformedImage(previewImage);
                }
            }
            else
            {
                this.SaveTransformedImage(previewImage);
            }
        }

        /// <summary>
        /// Get image from cache
        /// </summary>
        /// <param name="imageToRetrieve">This image to be retrieved from cache</param>
        /// <returns>Corresponding Image</returns>
        private Image GetImageFromCache(string imageToRetrieve)
        {
            // Returns null for a missing key; a stored null value is returned as null too, and
            // callers treat both the same.
            if (!this.m_ImageCache.TryGetValue(imageToRetrieve, out Image image))
            {
                return null;
            }

            return image;
        }

        /// <summary>
        /// Add image to the cache
        /// </summary>
        /// <param name="imageToUpdate">Image name to update</param>
        /// <param name="newImage">New Image to be updated</param>
        private void UpdateImageCache(string imageToUpdate, Image newImage)
        {
            // Replacing an entry disposes the image that was previously cached under that key.
            if (this.m_ImageCache.ContainsKey(imageToUpdate))
            {
                // Example: Initialize caches image A; a browse then stores image B under the same
                // key, so A is disposed. Storing A again over A does not dispose it, because of
                // the reference check.
                Image oldImage = this.m_ImageCache[imageToUpdate];
                if (oldImage != null && !ReferenceEquals(oldImage, newImage))
                {
                    oldImage.Dispose();
                }
                this.m_ImageCache[imageToUpdate] = newImage;
                return;
            }

            // First use of a key simply adds it; there is nothing to dispose.
            this.m_ImageCache.Add(imageToUpdate, newImage);
        }

        /// <summary>
        /// Reload image from cache and Draws LogoPreview.
        /// </summary>
        private void OnReloadPreviewLogo()
        {
            // Expects a "PreviewLogo" entry; the Dictionary indexer throws KeyNotFoundException
            // when there is none. Both blobs are written again using the current limits and
            // stretch setting.
            this.SaveImageData(this.m_ImageCache["PreviewLogo"]);
        }

        /// <summary>
        /// Clear all Image referrences
        /// </summary>
        private void ClearImageCatche()
        {
            // Every non-null cached image is disposed before the dictionary is emptied, so later
            // lookups return null.
            System.Collections.IEnumerator imgEnum = m_ImageCache.GetEnumerator();
            while (imgEnum.MoveNext())
            {
                KeyValuePair<string, Image> imageEntry = (KeyValuePair<string, Image>)imgEnum.Current;
                if (imageEntry.Value != null)
                {
                    imageEntry.Value.Dispose();
                }
            }
            this.m_ImageCache.Clear();
        }

        /// <summary>
        /// Check whether the model object is deleted.
        /// </summary>
        /// <returns>
        /// Returns true when the model object is deleted, otherwise false.
        /// </returns>
        private bool CheckIsDeleted()
        {
            bool result = false;
            // The deletion state is read from the owner of the first property adapter, so
            // Initialize must have supplied a non-empty adapter list before any handler calls
            // this.
            if (this.m_PropertyAdapters[0] == null || this.m_PropertyAdapters[0].PropertyOwner == null)
            {
                return true;
            }

            IConfigObject configObject = this.m_PropertyAdapters[0].PropertyOwner as IConfigObject;

            // An owner that is not an IConfigObject is treated as deleted, so handlers do nothing.
            if (configObject == null)
            {
                return true;
            }

            // Deleted covers a missing inner config object as well as a core object that is
            // deleted or being deleted.
            if (configObject.ConfigObject == null || configObject.ConfigObject.CoreObject.IsDeleted
                || configObject.ConfigObject.CoreObject.IsDeleting)
            {
                result = true;
            }

            return result;
        }

        #endregion

        #region override methods

        /// <summary>
        /// Dispose all UI elements of UserDefinedLogoPage.
        /// </summary>
        /// <param name="disposing">A value specifying whether to dispose all managed and unmanaged resources or only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached before the child controls are disposed, so no event can
                // reach a disposed control or a cleared field.
                this.UnRegisterEvents();
                this.m_UserDefinedLogo.Dispose();
                this.m_StretchLogo.Dispose();
                this.m_Resolution.Dispose();
                this.m_BackGroundColor.Dispose();
                this.m_Browse.Dispose();
                this.m_LogoPreview.Dispose();
                this.m_ResolutionText.Dispose();
                this.m_BackGroundColorText.Dispose();
                this.m_UploadImageFileText.Dispose();
                this.m_PreviewText.Dispose();
                this.m_ConfigObject = null;
                if (this.m_ImageCache != null)
                {
                    // Disposes every cached image, including one still holding an image file open,
                    // before dropping the dictionary.
                    this.ClearImageCatche();
                    this.m_ImageCache = null;
                }
                this.m_ImageConverter = null;
                this.m_PEOnlineService = null;
                this.m_PropertyAdapters = null;
                if (this.m_TipInfoProvider != null)
                {
                    // The tip info provider is disposed here because this page created it in the
                    // constructor.
                    this.m_TipInfoProvider.Dispose();
                    this.m_TipInfoProvider = null;
                }
                this.m_UserDefinedLogoToolTipText = null;
                this.m_StretchLogoToolTipText = null;
                this.m_ResolutionToolTipText = null;
                this.m_BackGroundColorToolTipText = null;
                this.m_BrowseFileToUploadToolTipText = null;
                this.m_PreviewToolTipText = null;
                this.m_ToolTipInfo = null;
                this.m_LastLogoDirectory = null;
            }

            // The base class disposal runs on both the disposing and the finalizer path.
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// InitializeComponent Method of UserDefinedLogoPage.
        /// </summary>
        private void InitializeComponent()
        {
            //construct the UI control
            this.m_UserDefinedLogo = new CheckBox();
            this.m_StretchLogo = new CheckBox();
            this.m_Resolution = new ComboBox();
            this.m_BackGroundColor = new ComboBox();
            this.m_Browse = new Button();
            this.m_LogoPreview = new LogoPreviewLayout();
            this.m_ResolutionText = new Label();
            this.m_BackGroundColorText = new Label();
            this.m_UploadImageFileText = new Label();
            this.m_PreviewText = new Label();

            //Suspend the Layout of the control so that the individual control placement
            //will not fire the layout.
            this.SuspendLayout();

            // m_UserDefinedLogo initialization
            this.m_UserDefinedLogo.AccessibleRole = AccessibleRole.CheckButton;
            this.m_UserDefinedLogo.Checked = false;
            this.m_UserDefinedLogo.Name = "m_UserDefinedLogo";
            this.m_UserDefinedLogo.AccessibleName = "UserDefinedLogo";
            this.m_UserDefinedLogo.UseVisualStyleBackColor = true;
            this.m_UserDefinedLogo.Text = new MultiLanguageString("Text_UserDefinedLogo", typeof(UserDefinedLogoResource)).ToString();
            this.m_UserDefinedLogo.Location = new System.Drawing.Point(185, 0);
            this.m_UserDefinedLogo.Width = 210;
            this.m_UserDefinedLogo.CheckedChanged += this.UserDefinedLogoCheckedChanged;

            // m_StretchLogo initialization
            this.m_StretchLogo.AccessibleRole = AccessibleRole.CheckButton;
            this.m_StretchLogo.Checked = false;
            this.m_StretchLogo.Name = "m_StretchLogo";
            this.m_StretchLogo.AccessibleName = "StretchLogo";
            this.m_StretchLogo.UseVisualStyleBackColor = true;
            this.m_StretchLogo.Text = new MultiLanguageString("Text_StretchLogo", typeof(UserDefinedLogoResource)).ToString();
            this.m_StretchLogo.Location = new System.Drawing.Point(185, 25);
            this.m_StretchLogo.Width = 200;
            this.m_StretchLogo.CheckedChanged += this.StretchLogoCheckedChanged;
            this.m_StretchLogo.Enabled = false;

            // m_Resolution initialization
            this.m_Resolution.AccessibleRole = AccessibleRole.ComboBox;
            this.m_Resolution.Name = "m_Resolution";
            this.m_Resolution.AccessibleName = "Resolution";
            this.m_Resolution.Location = new System.Drawing.Point(185, 50);
            this.m_Resolution.ReadOnly = true;
            this.m_Resolution.Enabled = false;

            // m_BackGroundColor initialization
            this.m_BackGroundColor.AccessibleRole = AccessibleRole.ComboBox;
            this.m_BackGroundColor.BackColor = Color.FromArgb(170, 182, 219);
            this.m_BackGroundColor.Name = "m_BackGroundColor";
            this.m_BackGroundColor.AccessibleName = "BackGroundColor";
            this.m_BackGroundColor.Enabled = false;
            this.m_BackGroundColor.Width = 40;
            this.m_BackGroundColor.Location = new System.Drawing.Point(185, 75);

            // m_Browse initialization
            this.m_Browse.AccessibleRole = AccessibleRole.PushButton;
            this.m_Browse.Name = "m_Browse";
            this.m_Browse.AccessibleName = "Browse";
            this.m_Browse.UseVisualStyleBackColor = true;
            this.m_Browse.Text = new MultiLanguageString("Text_Browse", typeof(UserDefinedLogoResource)).ToString();
            this.m_Browse.Location = new System.Drawing.Point(185, 100);
            this.m_Browse.Click += this.BrowseForImage_Click;
            this.m_Browse.Enabled = false;
            this.m_Browse.Width = 119;

            // m_LogoPreview initialization
            this.m_LogoPreview.AccessibleRole = AccessibleRole.Grouping;
            this.m_LogoPreview.AllowDrop = true;
            this.m_LogoPreview.BackColor = Color.Black;
            this.m_LogoPreview.GroupBoxStyle = Automation.UI.Controls.GroupBoxStyles.WithoutHeaderAndBorder;
            this.m_LogoPreview.Location = new System.Drawing.Point(185, 125);
            this.m_LogoPreview.Name = "m_LogoPreview";
            this.m_LogoPreview.AccessibleName = "LogoPreview";
            this.m_LogoPreview.TabStop = false;
            this.m_LogoPreview.Width = 300;
            this.m_LogoPreview.Height = 422;
            this.m_LogoPreview.Enabled = false;
            this.m_LogoPreview.OnReloadPreviewLogo += this.OnReloadPreviewLogo;

            // m_ResolutionText initialization
            this.m_ResolutionText.AccessibleRole = AccessibleRole.StaticText;
            this.m_ResolutionText.Name = "m_ResolutionText";
            this.m_ResolutionText.AccessibleName = "ResolutionText";
            this.m_ResolutionText.Text = new MultiLanguageString("Text_Resolution", typeof(UserDefinedLogoResource)).ToString();
            this.m_ResolutionText.Location = new System.Drawing.Point(111, 50);

            // m_BackgroundColor initialization
            this.m_BackGroundColorText.AccessibleRole = AccessibleRole.StaticText;
            this.m_BackGroundColorText.Name = "m_BackGroundColorText";
            this.m_BackGroundColorText.AccessibleName = "BackGroundColorText";
            this.m_BackGroundColorText.Text = new MultiLanguageString("Text_BackgroundColor", typeof(UserDefinedLogoResource)).ToString();
            this.m_BackGroundColorText.Width = 150;

            // m_UploadImageFileText initialization
            this.m_UploadImageFileText.AccessibleRole = AccessibleRole.StaticText;
            this.m_UploadImageFileText.Name = "m_UploadImageFileText";
            this.m_UploadImageFileText.AccessibleName = "UploadImageFileText";
            this.m_UploadImageFileText.Text = new MultiLanguageString("Text_UploadImageFile", typeof(UserDefinedLogoResource)).ToString();
            this.m_UploadImageFileText.Width = 150;

            // m_PreviewText initialization
            this.m_PreviewText.AccessibleRole = AccessibleRole.StaticText;
            this.m_PreviewText.Name = "m_PreviewText";
            this.m_PreviewText.AccessibleName = "PreviewText";
            this.m_PreviewText.Text = new MultiLanguageString("Text_Preview", typeof(UserDefinedLogoResource)).ToString();

            switch (CultureInfo.CurrentCulture.Name)
            {
                case ("de-DE"):
                    this.m_BackGroundColorText.Location = new System.Drawing.Point(77, 75);
                    this.m_PreviewText.Location = new System.Drawing.Point(117, 125);
                    this.m_UploadImageFileText.Location = new System.Drawing.Point(60, 100);
                    this.m_ResolutionText.Location = new System.Drawing.Point(116, 50);
                    break;
                case ("es-ES"):
                    this.m_BackGroundColorText.Location = new System.Drawing.Point(88, 75);
                    this.m_UploadImageFileText.Location = new System.Drawing.Point(25, 100);
                    this.m_PreviewText.Location = new System.Drawing.Point(79, 125);
                    this.m_ResolutionText.Location = new System.Drawing.Point(109, 50);
                    break;
                case ("fr-FR"):
                    this.m_BackGroundColorText.Location = new System.Drawing.Point(45, 75);
                    this.m_UploadImageFileText.Location = new System.Drawing.Point(31, 100);
                    this.m_PreviewText.Location = new System.Drawing.Point(122, 125);
                    this.m_ResolutionText.Location = new System.Drawing.Point(107, 50);
                    break;
                case ("it-IT"):
                    this.m_BackGroundColorText.Location = new System.Drawing.Point(79, 75);
                    this.m_UploadImageFileText.Location = new System.Drawing.Point(42, 100);
                    this.m_PreviewText.Location = new System.Drawing.Point(109, 125);
                    this.m_ResolutionText.Location = new System.Drawing.Point(107, 50);
                    break;
                case ("zh-CN"):
                    this.m_BackGroundColorText.Location = new System.Drawing.Point(114, 75);
                    this.m_ResolutionText.Location = new System.Drawing.Point(126, 50);
                    this.m_UploadImageFileText.Location = new System.Drawing.Point(90, 100);
                    this.m_PreviewText.Location = new System.Drawing.Point(139, 125);
                    break;
                    case ("en-US"):
                    this.m_BackGroundColorText.Location = new System.Drawing.Point(72, 75);
                    this.m_PreviewText.Location = new System.Drawing.Point(123, 125);
                    this.m_UploadImageFileText.Location = new System.Drawing.Point(70, 100);
                    break;
                case ("fo-FO"):                    
                    this.m_ResolutionText.Location = new System.Drawing.Point(50, 50);
                    this.m_ResolutionText.Width = 170;

                    this.m_BackGroundColorText.Location = new System.Drawing.Point(10, 75);
                    this.m_BackGroundColorText.Width = 165;

                    
                    this.m_PreviewText.Location = new System.Drawing.Point(61, 125);
                    this.m_PreviewText.Width = 170;

                    this.m_UploadImageFileText.Location = new System.Drawing.Point(6, 100);
                    this.m_UploadImageFileText.Width = 200;

                    this.m_Resolution.Width = 160;
                    break;
                default:
                    break;
            }
            

            //Set the auto-scale dimension for the control
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            //Set the auto-scale mode for the control
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            //Add controls to the page
            this.Controls.Add(this.m_Browse);
            this.Controls.Add(this.m_UserDefinedLogo);
            this.Controls.Add(this.m_StretchLogo);
            this.Controls.Add(this.m_Resolution);
            this.Controls.Add(this.m_BackGroundColor);
            this.Controls.Add(this.m_LogoPreview);
            this.Controls.Add(this.m_ResolutionText);
            this.Controls.Add(this.m_BackGroundColorText);
            this.Controls.Add(this.m_UploadImageFileText);
            this.Controls.Add(this.m_PreviewText);

            // Set page status.
            this.SetLogoPageStatus(false);

            //Enable the Layout event
            this.ResumeLayout(false);
        }
    }
}
