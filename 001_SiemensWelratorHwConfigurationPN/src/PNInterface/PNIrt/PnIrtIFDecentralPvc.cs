/*
 * Runs the synchronization part of the PROFINET interface parameter page for a decentral IO
 * device. It builds on the base presenter. At construction it loads a business-logic service, and
 * every displayed value is read from or written to that service by property name. FillNodeInfo
 * reshapes the realtime-settings tree node. CreatePropertyAdaptersForPage adds the synchronization
 * controls (sync domain name, settings button, two RT class radio buttons and a sync role combo
 * box) and subscribes to the change events that keep their enabled state and the
 * missing-sync-master icon current. Those subscriptions and the service are released in Dispose.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.UI.Controls;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    #region internal sealed class PnIrtIFDecentralPvc : PnIOIFDecentralPvc
    /// <summary>
    ///     あらゆる独立IO設備のインターフェイスパラメータページ プレゼンテーション層コントローラークラス (表示するE/Aデータなし)
    /// </summary>
    internal sealed class PnIrtIFDecentralPvc : PnIOIFDecentralPvc
    {
        /// <summary>
        /// Type name handed to GeneralUtilities.GotoSection as the frame group manager when the
        /// sync settings button navigates to a sync domain section.
        /// </summary>
        private const string
            m_IdFrameGroupManager =
                "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager";

        /// <summary>
        /// Created only when IrtSyncMasterPictureContainerCallback receives a container; until then
        /// SetIrtSyncMasterPictureContainerVisible does nothing because this field is null.
        /// </summary>
        private         Siemens.Automation.UI.Controls.PictureBox      m_NoSyncMasterErrorIconPictureBox;
        /// <summary>
        /// Set only when a sync domain existed at callback time, so Dispose has a click handler to
        /// detach only in that case.
        /// </summary>
        private         System.Windows.Forms.Button                    m_SyncSettingsButton;
        /// <summary>
        /// Stored so Dispose can unregister the listener registered in
        /// CreatePropertyAdaptersForPage; it stays null if the access check there never succeeded.
        /// </summary>
        private         ConfigObjectEventHandler                       m_ParametrizationDisallowedHandler;
        /// <summary>
        /// Every UI value in this class is read from and written to this service by a string
        /// property name; it is created in the constructor and disposed and set to null in Dispose.
        /// </summary>
        private         IBLService                                     m_BLService;
        /// <summary>
        /// Anchor IDs for which FillNodeInfo builds its own realtime-settings node instead of
        /// delegating to the base class.
        /// </summary>
        private         string[]                                       m_TreeNodeIds =
            { "ParameterRealtimeSettingsMenu", "IDeviceRealTimeSettings_Anchor" };
        /// <summary>
        /// Starts as a no-op so InitializeRtClassControls can always call it;
        /// CreatePropertyAdaptersForPage replaces it with OnPnPdevParametrizationDecentralChanged
        /// once the parametrization property is readable.
        /// </summary>
        private         Action<IConfigBase> m_InitAction              = _ => { };

        #region public PnIRTIFDecentralPVC (IServiceProvider viewContext,...)

        /// <summary>
        ///     Konstruktor.
        /// </summary>
        /// <param name="viewContext"> このクラスのインスタンスを生成する IServiceProvider 情報。 </param>
        /// <param name="interfaceSubmodule"> このクラスで処理する接口インスタンス </param>
        /// <param name="dialogId"> パラメータ化ページのダイアログ ID。 </param>
        /// <param name="treeAnchors"> 画面表示上でPnIOIFDecentralPvcにあたるノード </param>
        public PnIrtIFDecentralPvc(IServiceProvider viewContext, IConfigBase interfaceSubmodule,
            string dialogId, IList<String> treeAnchors)
            : base
                    (viewContext, interfaceSubmodule, dialogId,
                        treeAnchors
                    )
        {       
            // The factory is loaded by its full type name through the working context's DLC
            // manager; the next line needs the result to come back as an IBLServiceFactory.
            IBLServiceFactory bLServiceFactory = interfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory")
                                as IBLServiceFactory;

            // Binds the service to this interface submodule and to the business logic registered
            // as "PnIrtIFDecentralBL".
            m_BLService = bLServiceFactory.GetBLService<IBaseBehavior>(interfaceSubmodule, "PnIrtIFDecentralBL");
        }

        #endregion


        
        #region スマート コントロールアクセスメソッド

        /// <summary>
        /// IRTの同期設定 ドメインテキストボックス IdSyncDomain 
        /// </summary>
        internal string IdSyncDomainNameTextBox
        {
            // Control IDs are the base class's ControlPrefix followed by a fixed suffix, so they
            // line up with the prefixed control names of the page; a prefix "P_" would give
            // "P_SyncDomainNameTextBox".
            get { return this.ControlPrefix + "SyncDomainNameTextBox"; }
        }


        /// <summary>
        /// IRT RT通信クラス、IRTのRT通信クラスのラジオボタン IdClass
        /// </summary>
        internal string IdRtClassRtRadioButton
        {
            get { return this.ControlPrefix + "RtClassRtRadioButton"; }
        }

        /// <summary>
        /// IRT IRT通信クラス、IRTのRT通信クラスのラジオボタン  IdClass
        /// </summary>
        internal string IdRtClassIrtRadioButton
        {
            get { return this.ControlPrefix + "RtClassIrtRadioButton"; }
        }

        /// <summary>
        /// 同期割付方式 IdOffset 
        /// </summary>
        internal string IdSyncRoleComboBox
        {
            get { return this.ControlPrefix + "SyncRoleComboBox"; }
        }

        private string IdIrtSyncMasterPictureContainer
        {
            get { return this.ControlPrefix + "IrtSyncMasterPictureContainer"; }
        }

        /// <summary>
        /// Used both as the adapter name in CreateAdapterSyncSettingsButton and to look up the
        /// control when the button must be disabled.
        /// </summary>
        private string IdSyncSettingsButton
        {
            get { return this.ControlPrefix + "SyncSettingsButton"; }
        }

        #endregion スマート コントロールアクセスメソッド

        
        /// <summary>
        /// Returns the same service instance the page uses; after Dispose it returns null.
        /// </summary>
        internal IBLService BLService
        {
            get
            {
                return m_BLService;
            }
        }


        #region 個々の起動コールバック

        /// <summary>
        ///     同期マスター不在エラーアイコンをコンテナーに追加する
        /// </summary>
        /// <param name="control"> アイコンを配置するコンテナー </param>
        public void IrtSyncMasterPictureContainerCallback(Control control)
        {
            // With no container the icon is never created, and later visibility updates are
            // skipped.
            if (control == null)
            {
                return;
            }
            m_NoSyncMasterErrorIconPictureBox = new Siemens.Automation.UI.Controls.PictureBox();

            // ToBitmap produces a separate bitmap, so the icon can be disposed right after the
            // image is assigned.
            Icon icon = new Icon(PNFunctions.ICO_PE_InfoError, 16, 16);
            if (m_NoSyncMasterErrorIconPictureBox.Image == null)
            {
                m_NoSyncMasterErrorIconPictureBox.Image = icon.ToBitmap();
                // The icon starts hidden; the call at the end of this method decides whether it is
                // shown.
                m_NoSyncMasterErrorIconPictureBox.Visible = false;
            }
            icon.Dispose();

            // The tooltip text comes from the PNFunctions resources by key; the second ToolTipInfo
            // argument is left empty.
            ToolTipInfo tti = new ToolTipInfo(new MultiLanguageString("Tooltip_IrtSyncMasterPictureContainer", typeof(PNFunctions)).ToString(), string.Empty);
            tti.SetToolTip(m_NoSyncMasterErrorIconPictureBox);

            control.Controls.Add(m_NoSyncMasterErrorIconPictureBox);

            // Applies the current state at once, because the RT class may already be nonzero with
            // no sync master when the page opens.
            this.SetIrtSyncMasterPictureContainerVisible();
        }

        /// <summary>
        ///     同期設定ボタンを初期化する
        /// </summary>
        /// <param name="control"> 同期設定ボタン </param>
        public void SyncSettingsButtonCallback(Control control)
        {
            if (control == null)
            {
                return;
            }

            // Without a sync domain there is nothing for the button to navigate to, so this lookup
            // decides whether the button is usable.
            IBLProperty<IConfigBase> sync = m_BLService.GetBLProperty<IConfigBase>("GetSyncDomain");

            if (sync.PropertyValue == null)
            {
                if (this[this.IdSyncSettingsButton] != null)
                {
                    // The button is only disabled and no click handler is attached, so
                    // m_SyncSettingsButton stays null and Dispose has nothing to detach.
                    EnableControl(this.IdSyncSettingsButton, false);
                }
                return;
            }

            // A control that is not a Windows Forms Button gets no handler and is otherwise
            // ignored.
            m_SyncSettingsButton = control as System.Windows.Forms.Button;
            if (m_SyncSettingsButton != null)
            {
                // Dispose removes this handler with a new delegate of the same target and method;
                // delegate removal matches on those, so that removal works.
                m_SyncSettingsButton.Click += new EventHandler(OnSyncSettingsButtonPressed);
            }
        }

        #endregion 個々の起動コールバック


        #region Protected method

        /// <summary>
        ///     IBP独自GUI動作をライブラリーファイルから構成されるアンカーに対するXMLノードにHWCNコンソールに埋め込み,返却するMethod
        /// </summary>
        /// <param name="anchorId"> ノードアンカーのユニークな名称 </param>
        /// <param name="parentNodeId"> anchorIdの親ノードのユニークな名称 </param>
        /// <param name="parentNodeText"> anchorIdの親ノードに表示されている文字列 </param>
        /// <param name="parentNodeAccName"> anchorIdの親ノードをASに喋らせるとき認識される文字列 </param>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId,
            string parentNodeText, string parentNodeAccName)
        {
            // Stays null unless the anchor is one of m_TreeNodeIds; in that case the base
            // implementation answers.
            XmlNode requestXmlNode = null;

            if (m_TreeNodeIds.Contains(anchorId))
            {
                // The realtime-settings TreeNode is looked up by its nodeID inside the dialog's
                // tree hierarchy, using the section ID the base class provides.
                XmlNode treeNode = this.GetXmlDialogContainingNode();
                XmlNode hierarchyNode = base.GetXmlTreeHierarchyNode(treeNode);

                StringBuilder xPathStr = new StringBuilder();
                xPathStr.AppendFormat("TreeNode[@nodeID='{0}']", m_SectionIdRealtimeSettings);
                requestXmlNode = hierarchyNode.SelectSingleNode(xPathStr.ToString());

                // The realtime node is relabelled with this class's heading before its children
                // are filtered.
                requestXmlNode.Attributes["text"].Value = PNFunctions.Heading_RealtimeSettings;

                // Children to drop are collected first and removed after the loop, because
                // removing nodes from ChildNodes while enumerating it would disturb the
                // enumeration.
                List<XmlNode> collectionOfXmlNodesToRemove = new List<XmlNode>();
                foreach (XmlNode childNode in requestXmlNode.ChildNodes)
                {
                    XmlAttribute nodeId = childNode.Attributes["nodeID"];

                    // Children without a nodeID attribute are left in place unchanged.
                    if (nodeId != null)
                    {
                        if (nodeId.Value == m_SectionIdSynchronization)
                        {
                            // The synchronization section is removed when IRT is not supported, or
                            // when the project compatibility major version is below 12. For
                            // example, major version 11 removes it even for an IRT-capable
                            // interface. Otherwise the section is kept and relabelled.
                            if (m_BLService.GetBLProperty<bool>("IsIrtNotSupported").PropertyValue || this.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 12)
                            {
                                collectionOfXmlNodesToRemove.Add(childNode);
                            }
                            else
                            {
                                childNode.Attributes["text"].Value = PNFunctions.Heading_Synchronization;
                            }
                        }
                        else if (nodeId.Value == m_SectionIdIoCycleIePbLink)
                        {
                            // The IE/PB link IO cycle section is removed for every interface
                            // handled here.
                            collectionOfXmlNodesToRemove.Add(childNode);
                        }
                        else if (nodeId.Value == m_SectionIdMediaRedundancy)
                        {
                            // The media redundancy section is kept only when the business logic
                            // reports MRP support.
                            if (!m_BLService.GetBLProperty<bool>("IsMrpSupported").PropertyValue)
                            {
                                collectionOfXmlNodesToRemove.Add(childNode);
                            }
                        }
                    }
                }

                // 削除すべきノードがあれば削除
                foreach (XmlNode nodeToRemove in collectionOfXmlNodesToRemove)
                {
                    requestXmlNode.RemoveChild(nodeToRemove);
                }

            }


            // A matched anchor returns the edited realtime node; any other anchor goes to the base
            // class.
            if (requestXmlNode != null)
            {
                return new RequestedNodeInfo(requestXmlNode);
            }
            return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
        }

        /// <summary>
        ///     クライアントコールバックとして登録する要素を取得する
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // 親のメソッドで登録されたもの
            IDictionary<String, Object> allCallbacks = base.GetClientCallbacks();
            // The base class may return null; a fresh dictionary then holds only this class's
            // entries.
            if (allCallbacks == null)
            {
                allCallbacks = new Dictionary<String, Object>();
            }

            // 自分で登録したもの
            allCallbacks.Add("IrtSyncMasterPictureContainerTargetId", this);
            allCallbacks.Add("SyncSettingsButtonTargetId", this);

            return allCallbacks;
        }

        /// <summary>
        /// デバイスビュー要素の起動や画面の切り替えを切り替えたときに呼ばれるメソッド
        /// </summary>
        /// <param name="nodeId"> 画面上に選択された要素をツリー表示している要素 </param>
        /// <param name="pageId"> PropertiesPanel上に表示するPropertyAdaptersの集合を指す名称 </param>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            // The base adapters are always created first; only the synchronization page adds the
            // adapters and subscriptions below.
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            if (pageId == m_SectionIdSynchronization)
            {
                // <<< 同期
                CreatePropertyAdaptersSynchronization(propertyContainer);

                // Removing before adding keeps a single subscription when the page is built more
                // than once; the same pattern is used for the RtClass PropertyChanged handler.
                this.m_BLService.RemoveAttributeChangedEventListener("PnIrtSyncRole", OnSyncRoleChanged);
                this.m_BLService.AddAttributeChangedEventListener("PnIrtSyncRole", OnSyncRoleChanged);

                IBLProperty<Byte> rtClassProperty = this.m_BLService.GetBLProperty<Byte>("RtClass");
                rtClassProperty.PropertyChanged -= this.OnSyncRoleStateAtSettingRTClass;
                rtClassProperty.PropertyChanged += this.OnSyncRoleStateAtSettingRTClass;

                // PnPdevParametrizationDecentral値が変わるたびに間接的に割り込まれる。
                IBLProperty<bool> paramDecentralProperty = this.m_BLService.GetBLProperty<bool>("PnPdevParametrizationDecentral");
                // The access code reports whether the parametrization property can be read for
                // this object; if it cannot, no listener is added and m_InitAction keeps its
                // current delegate.
                AttributeAccessCode accessCode = new AttributeAccessCode();
                paramDecentralProperty.GetProperty(accessCode);

                if (accessCode.IsOkay)
                {
                    m_ParametrizationDisallowedHandler = delegate(object sender, ConfigObjectEventArgs e)
                    {
                        OnPnPdevParametrizationDecentralChanged(e.ConfigObject);
                    };
                    this.m_BLService.RemoveAttributeChangedEventListener("PnPdevParametrizationDecentral", m_ParametrizationDisallowedHandler);
                    this.m_BLService.AddAttributeChangedEventListener("PnPdevParametrizationDecentral", m_ParametrizationDisallowedHandler);

                    // On the first build, CreatePropertyAdaptersSynchronization already ran
                    // InitializeRtClassControls while m_InitAction was still the no-op. The direct
                    // call below therefore applies the parametrization-based enable state for the
                    // first time, and later InitializeRtClassControls calls reapply it.
                    m_InitAction = OnPnPdevParametrizationDecentralChanged;
                    this.m_InitAction(this.ConfigObject);
                }
                // >>> 同期
            }
        }

        /// <summary>
        /// Called after the base refresh sequence; the synchronization controls are refreshed only
        /// while an AcfSyncDomain object exists.
        /// </summary>
        protected override void RefreshGUIAfterCytatoAndSlcSequence(bool force)
        {
            base.RefreshGUIAfterCytatoAndSlcSequence(force);

            if (this.m_BLService.GetBLProperty<IAcfSyncDomain>("AcfSyncDomain").PropertyValue != null)
            {
                this.RefreshControls();
                this.InitializeSyncRoleComboBox();
            }
        }
        
        /// <summary>
        /// Clean up any resources being used.<BR/>
        /// This method is invoked, when the presenter is closed.<BR/>
        /// </summary>
        /// <param name="disposing"> false when the method is invoked during the finalize process. </param>
        protected override void Dispose(Boolean disposing)
        {
            // All cleanup, including base.Dispose, happens only on the disposing path; the
            // finalizer path does nothing here.
            if (disposing)
            {
                if (m_NoSyncMasterErrorIconPictureBox != null)
                {
                    m_NoSyncMasterErrorIconPictureBox.Dispose();
                    m_NoSyncMasterErrorIconPictureBox = null;
                }

                // Listeners are removed while m_BLService is still alive, because they are
                // registered on it and it is disposed and nulled a few lines below.
                m_BLService.RemoveAttributeChangedEventListener("PnIrtSyncRole", OnSyncRoleChanged);
                if (m_ParametrizationDisallowedHandler != null)
                {
                    m_BLService.RemoveAttributeChangedEventListener("PnPdevParametrizationDecentral", m_ParametrizationDisallowedHandler);
                }
                // Detaches the RT class handler that CreatePropertyAdaptersForPage attached.
                this.m_BLService.GetBLProperty<Byte>("RtClass").PropertyChanged -= this.OnSyncRoleStateAtSettingRTClass;

                if (m_BLService != null)
                {
                    m_BLService.Dispose();
                    m_BLService = null;
                }

                if (m_SyncSettingsButton != null)
                {
                    // A new delegate with the same target and method removes the handler added in
                    // SyncSettingsButtonCallback.
                    m_SyncSettingsButton.Click -= new EventHandler(OnSyncSettingsButtonPressed);
                    m_SyncSettingsButton.Dispose();
                    m_SyncSettingsButton = null;
                }

                // The base class is disposed last, after this class has released its own controls
                // and listeners.
                base.Dispose(disposing);
            }
        }

        #endregion Protected method

        #region 同期設定

        #region インターフェイスアダプターの作成

        /// <summary>
        /// 新しいプロパティアダプタ IdSync, IDRTクラスおよび同期割り付け方式のインスタンスを設定します。
        /// </summary>
        internal void CreatePropertyAdaptersSynchronization(IConfigPropertyContainer configPropertyContainer)
        {
            // Adapters are created only once per container: if the sync domain text box ID is
            // already registered, nothing is added or reinitialized.
            IPropertyContainer propertyContainer = configPropertyContainer as IPropertyContainer;
            if (propertyContainer.Properties == null
                || !propertyContainer.Properties.Contains(this.IdSyncDomainNameTextBox))
            {
                // 同期
                PropertyAdapterBase propertyAdapter = this.CreateAdapterSyncDomainNameTextBox();
                configPropertyContainer.TryAddPropertyAdapter(
                       propertyAdapter.PropertyName, propertyAdapter);

                propertyAdapter = this.CreateAdapterSyncSettingsButton();
                configPropertyContainer.TryAddPropertyAdapter(
                       propertyAdapter.PropertyName, propertyAdapter);

                propertyAdapter = this.CreateAdapterRtClassRtRadioButton();
                configPropertyContainer.TryAddPropertyAdapter(
                      propertyAdapter.PropertyName, propertyAdapter);

                propertyAdapter = this.CreateAdapterRtClassIrtRadioButton();
                configPropertyContainer.TryAddPropertyAdapter(
                      propertyAdapter.PropertyName, propertyAdapter);

                propertyAdapter = this.CreateAdapterSyncRoleComboBox();
                configPropertyContainer.TryAddPropertyAdapter(
                      propertyAdapter.PropertyName, propertyAdapter);

                // After all adapters exist, the values are refreshed, the sync role list is
                // loaded, and the RT class enable rules are applied.
                this.RefreshControls();
                this.InitializeSyncRoleComboBox();
                this.InitializeRtClassControls();
            }
        }

        /// <summary>
        /// 同期ドメイン 名称テキストボックス用のプロパティアダプターのインスタンスを作成します
        /// </summary>
        internal PropertyAdapterBase CreateAdapterSyncDomainNameTextBox()
        {
            // Display only: the adapter has a getter but no setter or validation, so the domain
            // name cannot be edited here.
            return this.CreateThinPropertyAdapter(this.IdSyncDomainNameTextBox, typeof(String),
                this.GetHandlerSyncDomainNameTextBox, null, null);
        }

        /// <summary>
        /// 同期設定ボタン用のプロパティアダプターのインスタンスを作成します
        /// </summary>
        internal PropertyAdapterBase CreateAdapterSyncSettingsButton()
        {
            // The adapter has no getter or setter; the button's behavior is attached separately in
            // SyncSettingsButtonCallback.
            return this.CreateThinPropertyAdapter(this.IdSyncSettingsButton, typeof(bool),
                null, null, null);
        }

        /// <summary>
        /// IRT RT通信クラス、IRTのRT通信クラスのラジオボタン用のプロパティアダプターのインスタンスを作成します
        /// </summary>
        internal PropertyAdapterBase CreateAdapterRtClassRtRadioButton()
        {
            // Both RT class radio buttons bind to the same byte RtClass value through identical
            // getter, setter, validator and undo description provider.
            PropertyAdapterBase propertyAdapter = this.CreateThinPropertyAdapter(this.IdRtClassRtRadioButton, typeof(byte),
                   this.GetHandlerRtClassRadioButton,
                   this.SetHandlerRtClassRadioButton, null);
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = this.SecondLevelValidationRtClassIrtRadioButton;
            propertyAdapter.DescriptionProvider = this.SynchronizationDescriptionProvider;
            return propertyAdapter;
        }

        /// <summary>
        /// IRT IRT通信クラス、IRTのRT通信クラスのラジオボタン用のプロパティアダプターのインスタンスを作成します
        /// </summary>
        internal PropertyAdapterBase CreateAdapterRtClassIrtRadioButton()
        {
            PropertyAdapterBase propertyAdapter = this.CreateThinPropertyAdapter(this.IdRtClassIrtRadioButton, typeof(byte),
                   this.GetHandlerRtClassRadioButton,
                   this.SetHandlerRtClassRadioButton, null);
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = this.SecondLevelValidationRtClassIrtRadioButton;
            propertyAdapter.DescriptionProvider = this.SynchronizationDescriptionProvider;
            return propertyAdapter;
        }

        /// <summary>
        /// RT通信クラス ラジオボタンの２次チェック
        /// </summary>
        private bool SecondLevelValidationRtClassIrtRadioButton(object inputValue,
            ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Checks the proposed RT class through the BL property's typed validator; only the
            // result RtCommClassInterfaceNotAssigned is turned into an error here.
            IBLProperty<byte, PnIrtIFDecentralBLC.RTClassBLPCheck> rtClassBLPCheck = m_BLService.GetBLProperty<Byte, PnIrtIFDecentralBLC.RTClassBLPCheck>("RtClass");

            if (rtClassBLPCheck != null)
            {
                if (rtClassBLPCheck.Validate(Convert.ToByte(inputValue, CultureInfo.InvariantCulture)) == PnIrtIFDecentralBLC.RTClassBLPCheck.RtCommClassInterfaceNotAssigned)
                {
                    // The error text names the head module found from this interface and the
                    // interface object itself.
                    IConfigObject hiModule = NavigationUtilities.GetHeadmodule((IConfigObject)this.ConfigObject);
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = String.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_SharedDevice_IRTNotPossibleWhenInterfaceNotAssigned"), AttributeUtilities.GetName(hiModule), this.ConfigObject);
                }
            }

            // Always returns true; an error reaches the UI only through errorInfo, not through the
            // return value.
            return true;
        }

        /// <summary>
        /// 同期割り付け用のプロパティアダプターのインスタンスを作成します
        /// </summary>
        internal PropertyAdapterBase CreateAdapterSyncRoleComboBox()
        {
            PropertyAdapterBase propertyAdapter = this.CreateThinPropertyAdapter(this.IdSyncRoleComboBox, typeof(byte),
                this.GetHandlerSyncRoleComboBox,
                this.SetHandlerSyncRoleComboBox, null);
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = this.SecondLevelValidationSyncRole;
            propertyAdapter.DescriptionProvider = this.SynchronizationDescriptionProvider;
            return propertyAdapter;
        }

        /// <summary>
        /// ２次チェック
        /// </summary>
        private bool SecondLevelValidationSyncRole(object inputValue,
            ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Stays false when no AcfSyncDomain property is returned; otherwise it takes the
            // validator's result.
            bool isValid = false;

            IBLProperty<IAcfSyncDomain> acfSyncDomainBLP = m_BLService.GetBLProperty<IAcfSyncDomain>("AcfSyncDomain");

            if (acfSyncDomainBLP != null)
            {
                SecondLevelValidationForSyncRole secondLevelValidator = new SecondLevelValidationForSyncRole(acfSyncDomainBLP.PropertyValue as DomainManagement.AcfSyncDomain);

                // The proposed value is not passed on; the validator checks the sync domain's
                // current state and fills errorInfo.
                isValid = secondLevelValidator.SecondLevelValidationSyncRole(errorInfo, null);
            }

            return isValid;
        }

        /// <summary>
        /// TextBox:Text における HandlerのGetter
        /// </summary>
        /// <param name="info"> このPropertyAdapterBaseはGetHandlerを登録したもの </param>
        /// <returns> TextBox側に反映されるType=objectの値 </returns>
        private object GetHandlerSyncDomainNameTextBox(PropertyAdapterBase info)
        {
            // Shows an empty text when there is no sync domain, instead of reading the name.
            if (m_BLService.GetBLProperty<IConfigBase>("GetSyncDomain").PropertyValue != null)
            {
                return this.m_BLService.GetBLProperty<string>("SyncDomainName").PropertyValue;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        ///     InterfaceAdapterに対応する RTクラス RadioButton の Get 時のハンドラ
        /// </summary>
        /// <param name="info"> InterfaceAdapter </param>
        private object GetHandlerRtClassRadioButton(PropertyAdapterBase info)
        {
            return m_BLService.GetBLProperty<byte>("RtClass").PropertyValue;
        }

        /// <summary>
        /// Set値をconfigObjectに反映するSetter
        /// </summary>
        /// <param name="info"> GUIコントロールに紐づいた値情報 </param>
        private void SetHandlerRtClassRadioButton(PropertyAdapterBase info, object propertyValue)
        {
            // The unboxing cast needs a boxed byte; any other boxed numeric type throws
            // InvalidCastException. After the write, the sync role list is reloaded so the combo
            // box shows what the business logic returns for the new RT class, and validation runs
            // again.
            m_BLService.GetBLProperty<byte>("RtClass").PropertyValue = (byte)propertyValue;

            InitializeSyncRoleComboBox();

            info.ReValidate();
        }
        
        /// <summary>
        ///     同期マスター不在エラーアイコンの表示状態を設定する
        /// </summary>
        private void SetIrtSyncMasterPictureContainerVisible()
        {
            if (m_NoSyncMasterErrorIconPictureBox != null)
            {
                IBLProperty<IConfigBase> syncMasterOfDomain = m_BLService.GetBLProperty<IConfigBase>("SyncMasterOfDomain");

                // The icon is shown only for a nonzero RT class with no sync master in the domain;
                // with RtClass 0 it stays hidden whether a master exists or not.
                if (m_BLService.GetBLProperty<byte>("RtClass").PropertyValue != 0 && syncMasterOfDomain.PropertyValue == null)
                {
                    m_NoSyncMasterErrorIconPictureBox.Visible = true;
                }
                else
                {
                    m_NoSyncMasterErrorIconPictureBox.Visible = false;
                }
            }
        }

        /// <summary>
        /// ComboBox:SelectedValue における HandlerのGetter
        /// </summary>
        /// <param name="info"> このPropertyAdapterBaseはGetHandlerを登録したもの </param>
        /// <returns> ComboBox側に反映されるType=objectの値 </returns>
        private object GetHandlerSyncRoleComboBox(PropertyAdapterBase info)
        {
            return this.m_BLService.GetBLProperty<Byte>("SyncRole").PropertyValue;
        }

        /// <summary>
        /// ComboBox:SelectedValue における HandlerのSetter
        /// </summary>
        /// <param name="info"> ComboBox側からHandlerの呼び出し元を判断するためのもの </param>
        /// <param name="propertyValue"> ComboBoxで選択されたType=objectの値 </param>
        private void SetHandlerSyncRoleComboBox(PropertyAdapterBase info, object propertyValue)
        {
            // Same byte unboxing rule as the RT class setter; the icon is recomputed afterwards
            // because SyncMasterOfDomain is read fresh on each call.
            m_BLService.GetBLProperty<Byte>("SyncRole").PropertyValue = (byte)propertyValue;

            SetIrtSyncMasterPictureContainerVisible();
        }

        /// <summary>
        ///     コントロールの有効状態を指定された値にする
        /// </summary>
        private void EnableControl(string controlId, bool state)
        {
            // Missing controls are ignored, so callers may pass IDs of controls that are not on
            // the current page.
            if (this[controlId] != null)
            {
                this[controlId].Enable = state;
            }
        }

        /// <summary>
        ///     同期割付コンボボックスを初期化する
        /// </summary>
        private void InitializeSyncRoleComboBox()
        {
            // Nothing to fill when the combo box is not on the current page.
            if (this[this.IdSyncRoleComboBox] == null)
            {
                return;
            }

            List<Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.NamedValue> namedValues =
                m_BLService.GetBLProperty<List<NamedValue>>("SyncRolesList").PropertyValue;
            this[IdSyncRoleComboBox].NamedValues = namedValues;
            // The combo box is enabled only when there is a real choice; a list with a single
            // entry leaves it disabled.
            this.EnableControl(IdSyncRoleComboBox, namedValues.Count > 1);

            // Forces the combo box to redraw with the newly assigned list and value.
            this[IdSyncRoleComboBox].Refresh(PropertyChangedReason.AnotherPropertyChanged, true);
        }

        /// <summary>
        ///     IRT 通信クラスの IRT をサポートしない端末の場合にIRT 通信クラス のRT とIRT をdisableにして、
        ///     RT通信クラスによってdisableになる可能性のあるRT通信クラス のRT とIRT を再びenableにする。 1) RT通信クラスによるenableとdisalbe
        ///     2) IRT 通信クラス (IRT をサポートしない端末)
        /// </summary>
        private void InitializeRtClassControls()
        {
            // This step only disables controls. It never enables them: the parametrization handler
            // re-enables them only when IRT is supported, so unsupported interfaces stay disabled.
            if (m_BLService.GetBLProperty<bool>("IsIrtNotSupported").PropertyValue)
            {
                this.EnableControl(IdRtClassRtRadioButton, false);
                this.EnableControl(IdRtClassIrtRadioButton, false);
            }

            m_InitAction(this.ConfigObject);
        }

        #endregion インターフェイスアダプターの作成

        #region 事象 イベントコールバック

        /// <summary>
        ///     PnPdevParametrizationDecentralの値が変更したときに呼ばれるメソッド
        /// </summary>
        /// <param name="configObject"> この変更にて発火する引き金となったモジュールに対するConfigObject情報 </param>
        private void OnPnPdevParametrizationDecentralChanged(IConfigBase configObject)
        {
            // Nothing is done for a null object, or when the IRT radio button is not on the
            // current page.
            if (configObject == null)
            {
                return;
            }

            if (this[this.IdRtClassIrtRadioButton] == null)
            {
                return;
            }

            // The RT radio button's enabled state stands for all three controls. When
            // parametrization is allowed, they are enabled only if they are currently disabled and
            // IRT is supported.
            if (this.m_BLService.GetBLProperty<bool>("PnPdevParametrizationDecentral").PropertyValue)
            {
                if (!this[this.IdRtClassRtRadioButton].Enable)
                {
                    if (!this.m_BLService.GetBLProperty<bool>("IsIrtNotSupported").PropertyValue)
                    {
                        // Disableであり、IRTをサポートしていれば
                        this.EnableControl(this.IdRtClassRtRadioButton, true);
                        this.EnableControl(this.IdRtClassIrtRadioButton, true);
                        this.EnableControl(this.IdSyncRoleComboBox, true);
                    }
                }
            }
            else
            {
                // disable
                if (this[this.IdRtClassRtRadioButton].Enable)
                {
                    this.EnableControl(this.IdRtClassRtRadioButton, false);
                    this.EnableControl(this.IdRtClassIrtRadioButton, false);
                    this.EnableControl(this.IdSyncRoleComboBox, false);
                }
            }
        }

        /// <summary>
        ///     同期割付の値が変更したときに、WindowsFormイベント処理システムで呼ばれるメソッド
        /// </summary>
        /// <param name="sender"> 変更した同期割付 </param>
        /// <param name="e"> 変更に関する情報 </param>
        private void OnSyncRoleChanged(object sender, ConfigObjectEventArgs e)
        {
            // Changes raised while an undo is replayed are skipped, so the controls are not
            // refreshed in that case.
            if (!e.CreatedDuringUndo)
            {
                this.RefreshControls();

                // 同期ドメインの設定に応じて、RT通信クラスのIOサイクルを更新する。
                UpdateIoCycleVariables();

                // The role list and the icon are refreshed after the values, so they reflect the
                // new sync role.
                this.InitializeSyncRoleComboBox();
                this.SetIrtSyncMasterPictureContainerVisible();
            }
        }

        /// <summary>
        ///     同期設定ボタンが押されたときに、同期ドメインの設定画面へ移動する
        /// </summary>
        /// <param name="sender"> 押されたボタン </param>
        /// <param name="e"> イベント情報 </param>
        private void OnSyncSettingsButtonPressed(object sender, EventArgs e)
        {
            // All three properties are fetched up front, but navigation happens only with a sync
            // domain and a view context.
            IBLProperty<IConfigBase> syncDomain = m_BLService.GetBLProperty<IConfigBase>("GetSyncDomain");
            IBLProperty<int> numberOfSyncDomain = m_BLService.GetBLProperty<int>("NumberOfSyncDomain");
            IBLProperty<ICoreObject> sub = m_BLService.GetBLProperty<ICoreObject>("Subnet");

            if (syncDomain.PropertyValue == null)
            {
                return;
            }

            if (this.ViewContext == null)
            {
                return;
            }

            // The section ID is built from the sync domain count; a NumberOfSyncDomain of 2 gives
            // "secSync_2_MainHeader".
            string sectionID = "secSync_" + numberOfSyncDomain.PropertyValue.ToString() + "_MainHeader";

            // Opens that section on the subnet object in the "LogicalNet" view through the frame
            // group manager named by m_IdFrameGroupManager.
            GeneralUtilities.GotoSection(sub.PropertyValue, sectionID, String.Empty, this.ViewContext, "LogicalNet", m_IdFrameGroupManager);
        }

        /// <summary>
        ///     RTクラスが変化したことによって同期割り付ける状態が変化したときに呼ばれる
        /// </summary>
        /// <param name="blProperty"> 変更したRTクラスのプロパティ </param>
        /// <param name="args"> 変更前後の値 </param>
        private void OnSyncRoleStateAtSettingRTClass(IBLProperty<Byte> blProperty, BLPropertyChangedEventArgs<byte> args)
        {
            // 1) IRT ⇒ RT/None。同期ドメイン:IRT同期を割り当てる場合 2) RT/None ⇒ IRT。 同期ドメイン:RT/Noneを割り当てる場合
            Byte oldValue = args.OldValue;

            // The current sync role is read after the RT class change and cast from its stored
            // byte to PnIrtSyncRole.
            PnIrtSyncRole pnIrtSyncRole = (PnIrtSyncRole)this.m_BLService.GetBLProperty<Byte>("SyncRole").PropertyValue;

            // IRT から変更され、同期割付がない場合
            if (oldValue == 3 && pnIrtSyncRole == PnIrtSyncRole.None)
            {
                this.EnableControl(this.IdSyncRoleComboBox,false);

                this.RefreshControl(this.IdSyncRoleComboBox);
            }

            // なしから変更され、同期割付がある場合
            if (oldValue == 0 && pnIrtSyncRole != PnIrtSyncRole.None)
            {
                this.EnableControl(this.IdSyncRoleComboBox, true);

                this.RefreshControl(this.IdSyncRoleComboBox);
            }
        }

        #endregion 事象 イベントコールバック

        /// <summary>
        /// Only the RT radio button and the sync role combo box are refreshed; the IRT radio button
        /// and the domain name text box are not refreshed here.
        /// </summary>
        private void RefreshControls()
        {
            RefreshControl(this.IdRtClassRtRadioButton);
            RefreshControl(this.IdSyncRoleComboBox);
        }

        /// <summary>
        ///     Undo/Redoで利用される名称を返す。
        /// </summary>
        /// <param name="propertyAdapter"> プロパティアダプター </param>
        /// <param name="command"> コマンドの種類 </param>
        /// <param name="simpleDescription"> 単純な記述 </param>
        /// <param name="detailedDescription"> 詳細な記述 </param>
        /// <param name="tooltipText"> ツールチップのテキスト </param>
        private void SynchronizationDescriptionProvider(IPropertyAdapter propertyAdapter,
            ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            // With no command, all three descriptions fall back to the literal "default".
            if (command == null)
            {
                simpleDescription = (MultiLanguageString)"default";
                detailedDescription = (MultiLanguageString)"default";
                tooltipText = (MultiLanguageString)"default";
                return;
            }

            // The Undo_Modify text is formatted with three arguments: slot 0 is the heading of the
            // changed setting, slot 1 the PROFINET interface heading, slot 2 the interface name.
            object[] subArgs = new object[3];
            subArgs[1] = new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions));
            subArgs[2] = this.m_BLService.GetBLProperty<string>("NameOfIF").PropertyValue;

            // Both RT class radio buttons produce the same undo description with the RT class
            // heading; the combo box uses the sync role heading instead.
            if (propertyAdapter.PropertyName == this.IdRtClassIrtRadioButton)
            {
                subArgs[0] = Utility.GetResourceString("Heading_RtClasses");
                simpleDescription = new MultiLanguageString(
                    "Undo_Modify", typeof(PNFunctions), subArgs);
                detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (MultiLanguageString)"ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == this.IdRtClassRtRadioButton)
            {
                subArgs[0] = Utility.GetResourceString("Heading_RtClasses");
                simpleDescription = new MultiLanguageString(
                    "Undo_Modify", typeof(PNFunctions), subArgs);
                detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (MultiLanguageString)"ReturnTooltipText";
            }
            else if (propertyAdapter.PropertyName == this.IdSyncRoleComboBox)
            {
                subArgs[0] = Utility.GetResourceString("Heading_SyncRole");
                simpleDescription = new MultiLanguageString(
                    "Undo_Modify", typeof(PNFunctions), subArgs);
                detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (MultiLanguageString)"ReturnTooltipText";
            }
            else
            {
                // Adapters not handled here get the same "default" texts as the null-command case.
                simpleDescription = (MultiLanguageString)"default";
                detailedDescription = (MultiLanguageString)"default";
                tooltipText = (MultiLanguageString)"default";
            }
        }

        #endregion 同期設定

        #region テストコード用

        /// <summary>
        /// Exposes ControlPrefix so that control IDs built by this class can be rebuilt outside it.
        /// </summary>
        internal String GetControlPrefix()
        {
            return this.ControlPrefix;
        }

        #endregion

    }
    #endregion internal sealed class PnIrtIFDecentralPvc : PnIOIFDecentralPvc
}
