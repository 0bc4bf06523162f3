/*
 * Binds an editable cell to the main safety block of a runtime group, and supplies read-only cells
 * for the rows of a failsafe block table. MainSafetyAdapter reads the current block from the
 * runtime group logic on every access. It changes the block by executing a command and offers the
 * valid blocks as its standard values. It watches two things: link notifications on the runtime
 * group info object, and the current block's name adapter. When either changes, it refreshes the
 * bound UI and raises BlockTypeChanged. TableRowAdapter resolves its value through a dictionary
 * that maps a property name to a getter. BlockTableRowAdapter fills that dictionary, picks a
 * converter per column, and subscribes to the element event that matches its column. Subscriptions
 * made during construction are removed again in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.TechnologyObject;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockProcess;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Common.Enums;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Common.Interfaces.IOCapabilities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Model.Exceptions;
using Siemens.Welrator.Safety.SafetyData;
using Siemens.Welrator.Safety.SafetyData.FailsafeBlocks;
using Siemens.Welrator.Safety.UI.Common.Helper;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.Controls.ObjectPicker;
using Siemens.Welrator.Safety.UI.Resources;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Adapter for the "MainSafetyBlock" property. Its value is an ICoreObject while a main safety
    /// block exists, and the localized not-available text otherwise. m_IsDeleted records whether
    /// the value lacks a live block. That flag decides whether the name watcher is attached and
    /// whether GetStandardValues puts the current value first.
    /// </summary>
    internal class MainSafetyAdapter : BaseAdapter, IStandardValues, Siemens.Automation.Basics.DataBinding.IPropertyValidateValue, IBlockTypeChanged
    {
        #region Events

        /// <summary>
        /// Raised with the block class of the current value: after a change that IsUIUpdateNeeded
        /// does not flag, and after each relevant link change. The explicit IBlockTypeChanged event
        /// forwards to this one.
        /// </summary>
        public event EventHandler<BlockTypeChangedEventArgs> BlockTypeChanged;

        #endregion Events

        #region Fields

        /// <summary>
        /// Text returned by PropertyValue when the runtime group has no main safety block; its
        /// resource lookup is keyed to PlusRuntimegroupLeaf.
        /// </summary>
        private readonly MultiLanguageString m_NotAvailableMls = new MultiLanguageString("NotAvailable", typeof(PlusRuntimegroupLeaf));

        private readonly IRuntimegroupLogic m_RuntimegroupLogic;
        private readonly IRuntimegroupInfo m_RuntimegroupInfo;
        private readonly IFRuntimegroup m_Runtimegroup;
        private readonly ICoreObject m_ControllerTarget;
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly INotificationService m_NotificationService;
        private readonly IGenericBrowser m_GenericBrowser;
        private readonly ISafetyView m_SafetyView;

        private TypeConverter m_TypeConverter;
        /// <summary>
        /// Handle returned by SubscribeNotification; it is needed both to unsubscribe and to pick
        /// out this subscription's objects in LinkChanged.
        /// </summary>
        private NotificationId m_NotificationLink;
        /// <summary>
        /// True when the value is not a live core object. The constructor sets it for null, TRef or
        /// deleted values, and the setter sets it when the new value is not an ICoreObject at all.
        /// </summary>
        private bool m_IsDeleted;
        /// <summary>
        /// Name adapter of the current block; it is non-null exactly while BlockNameChanged is
        /// attached to it.
        /// </summary>
        private IPropertyAdapter m_NamePropertyAdapter;

        private FailsafeTypeEditor m_FailsafeTypeEditor;

        /// <summary>
        /// Loaded through the working context's DlcManager. The as-cast leaves it null if the
        /// loaded service is not an IClassifier. LinkChanged uses it to test whether the current
        /// block is in the failsafe domain.
        /// </summary>
        private readonly IClassifier m_Classifier;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only runtimegroupLogic is checked for null. safetyView is dereferenced at once for its
        /// NotificationService and WorkingContext, so it must be non-null as well.
        /// </summary>
        public MainSafetyAdapter(ICommandProcessor commandProcessor, IRuntimegroupLogic runtimegroupLogic, ICoreObject controllerTarget, IFRuntimegroup runtimeGroup, IRuntimegroupInfo runtimegroupInfo, IGenericBrowser genericBrowser, ISafetyView safetyView)
        {
            if (runtimegroupLogic == null)
            {
                throw new ArgumentNullException("runtimegroupLogic");
            }

            m_NotificationService = safetyView.NotificationService;
            m_CommandProcessor = commandProcessor;
            m_ControllerTarget = controllerTarget;
            m_RuntimegroupInfo = runtimegroupInfo;
            m_Runtimegroup = runtimeGroup;
            m_RuntimegroupLogic = runtimegroupLogic;
            m_GenericBrowser = genericBrowser;
            m_SafetyView = safetyView;
            m_Classifier = safetyView.WorkingContext.DlcManager.Load(Dlcs.FailsafeClassifierService, true) as IClassifier;

            // The link subscription is made whether or not a block exists yet, so a block linked
            // later still reaches LinkChanged.
            RegisterLinkEvents();

            // When no block exists, PropertyValue returns the fallback text, the cast yields null,
            // and the adapter starts in the deleted state without a name watcher.
            var mainSafetyAsCore = PropertyValue as ICoreObject;

            if (null == mainSafetyAsCore || mainSafetyAsCore.IsTRef || mainSafetyAsCore.IsDeleted)
            {
                m_IsDeleted = true;
                return;
            }
            RegisterBlockNameChangedEvent();
            m_IsDeleted = false;

        }

        #endregion Constructors

        #region Properties

        protected override string PropertyName
        {
            get { return "MainSafetyBlock"; }
        }

        protected override Type PropertyType
        {
            get { return typeof(ICoreObject); }
        }

        /// <summary>
        /// There is no caching: every read asks the runtime group logic again. Sealing means the
        /// constructor's read of PropertyValue always runs this implementation.
        /// </summary>
        protected sealed override object PropertyValue
        {
            get
            {
                var mainSafetyBlock = m_RuntimegroupLogic.GetMainSafety(m_ControllerTarget, m_Runtimegroup);
                if (null != mainSafetyBlock)
                {
                    return mainSafetyBlock;
                }

                return m_NotAvailableMls.ToString();
            }

            // The setter acts only when a command processor exists and the new value differs by
            // reference from the current block. Picking the same block again does nothing. Picking
            // the fallback text while a block is set makes the cast null, so m_IsDeleted becomes
            // true and GetBlock receives null.
            set
            {
                var currentValue = PropertyValue as ICoreObject;
                var mainSafetyBlockFromInput = BusinessLogicHelper.GetBlock(value as ICoreObject);
                if ((m_CommandProcessor != null) && (currentValue != (value as ICoreObject)))
                {
                    // The link subscription is dropped for the duration of Execute and restored
                    // once the command has run.
                    UnregisterLinkEvents();

                    m_IsDeleted = !(value is ICoreObject);

                    // The name watcher is removed only when the old value was a live block, which
                    // is the same condition under which it was attached.
                    if (null != currentValue && !currentValue.IsTRef && !currentValue.IsDeleted)
                    {
                        UnregisterAttributeChangeEvent();
                    }
                    var command = m_CommandProcessor.CreateCommand("S7FP.ChangeMainSafetyBlock");
                    command.Arguments.Add("RuntimegroupInfo", m_RuntimegroupInfo);
                    command.Arguments.Add("ControllerTarget", m_ControllerTarget);
                    command.Arguments.Add("MainSafetyBlock", mainSafetyBlockFromInput);
                    command.Arguments.Add("RequiresInputValidation", false);
                    // Execute returns the command, and the result is stored back so that
                    // IsUIUpdateNeeded inspects the executed instance.
                    command = m_CommandProcessor.Execute(command);

                    // If IsUIUpdateNeeded reports true, a property change fires; otherwise
                    // listeners receive BlockTypeChanged instead.
                    if (IsUIUpdateNeeded(command))
                    {
                        FirePropertyChanged();
                    }
                    else
                    {
                        FireBlockTypeChangedEvent();
                    }

                    // RegisterBlockNameChangedEvent reads PropertyValue again, so it watches the
                    // block stored by the command. PropertyChanged then fires once more in either
                    // branch.
                    RegisterBlockNameChangedEvent();
                    RegisterLinkEvents();
                    FirePropertyChanged();
                }
            }
        }

        protected override bool ReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Created on first access and reused for the adapter's lifetime.
        /// </summary>
        protected override TypeConverter TypeConverter
        {
            get
            {
                if (m_TypeConverter == null)
                {
                    m_TypeConverter = new BlockConverter(m_GenericBrowser, false, m_SafetyView.WorkingContext, m_SafetyView.FailsafeObjectFactory);
                }
                return m_TypeConverter;
            }
        }

        /// <summary>
        /// Created on first access with this adapter passed in, and disposed in Dispose.
        /// </summary>
        protected override object TypeEditor
        {
            get
            {
                if (m_FailsafeTypeEditor == null)
                {
                    m_FailsafeTypeEditor = new FailsafeTypeEditor(m_SafetyView.WorkingContext, m_ControllerTarget, this, false);
                }

                return m_FailsafeTypeEditor;
            }
        }

        #endregion Properties

        #region Methods

        #region IStandardValues Members
        /// <summary>
        /// Builds the candidate list. In the deleted state the current value is added first. That
        /// entry is null when PropertyValue returned the fallback text, and the TRef object
        /// otherwise. Next, each dictionary value's CoreObject is appended in enumeration order,
        /// with the keys unused. A null dictionary adds nothing.
        /// </summary>
        IList IStandardValues.GetStandardValues()
        {

            List<ICoreObject> standardValues = new List<ICoreObject>();

            ICoreObject currentMainSafetyBlock = this.PropertyValue as ICoreObject;
            Dictionary<string, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock> mainsafetyblocks = m_RuntimegroupLogic.FindAllValidMainSafetyBlocks(m_ControllerTarget, m_Runtimegroup);

            if (m_IsDeleted)
            {
                standardValues.Add(currentMainSafetyBlock);
            }

            if (null != mainsafetyblocks)
            {
                foreach (KeyValuePair<string, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock> item in mainsafetyblocks)
                {
                    standardValues.Add(item.Value.CoreObject);
                }
            }

            return standardValues;

        }

        #endregion
        /// <summary>
        /// Rejects input that is null, not an ICoreObject, or a TRef; a deleted object passes this
        /// check. errorInfo is written on both paths, so an earlier error is cleared when valid
        /// input arrives.
        /// </summary>
        protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            ICoreObject checkedValue = inputValue as ICoreObject;
            if (null == checkedValue || checkedValue.IsTRef)
            {
                // This message resource is keyed to ClassicRuntimegroupLeaf, unlike the fallback
                // text.
                errorInfo.ErrorDescription = new MultiLanguageString("MsgBlockNotAvailable", typeof(ClassicRuntimegroupLeaf)).ToString();
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }

            errorInfo.ErrorDescription = String.Empty;
            errorInfo.ErrorState = ErrorState.NoError;
            return true;
        }

        #region IBlockTypeChanged Members

        /// <summary>
        /// Subscribing through the interface or through the public event reaches the same delegate.
        /// </summary>
        event EventHandler<BlockTypeChangedEventArgs> IBlockTypeChanged.BlockTypeChanged
        {
            add { BlockTypeChanged += value; }
            remove { BlockTypeChanged -= value; }
        }
        #endregion

        /// <summary>
        /// base.Dispose sits in the finally block, so base cleanup runs even if unsubscribing
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    UnregisterLinkEvents();
                    // The name watcher may exist even in the deleted state after a re-link.
                    // UnregisterAttributeChangeEvent also tolerates a null adapter.
                    if (!m_IsDeleted || null != m_NamePropertyAdapter)
                    {
                        UnregisterAttributeChangeEvent();
                    }

                    // The type editor is disposed only if TypeEditor was ever read.
                    if (m_FailsafeTypeEditor != null)
                    {
                        ((IDisposable)m_FailsafeTypeEditor).Dispose();
                    }

                }


            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Raises PropertyChanged without changing any state.
        /// </summary>
        public void Revalidate()
        {
            FirePropertyChanged();
        }

        /// <summary>
        /// Does not detach an adapter that is already stored. Callers run
        /// UnregisterAttributeChangeEvent first, as LinkChanged's else branch and the setter do, or
        /// the earlier handler would stay attached. The IBrowsable cast throws InvalidCastException
        /// for a block that does not implement it.
        /// </summary>
        private void RegisterBlockNameChangedEvent()
        {
            var mainSafetyBlock = PropertyValue as ICoreObject;
            if (null != mainSafetyBlock)
            {
                m_NamePropertyAdapter = ((IBrowsable)mainSafetyBlock).ExtendedNameAdapter(m_GenericBrowser);
                m_NamePropertyAdapter.PropertyChanged += BlockNameChanged;
            }
        }

        /// <summary>
        /// Repeated calls are harmless because of the null check. Clearing the field marks the
        /// watcher as gone, which Dispose then tests.
        /// </summary>
        private void UnregisterAttributeChangeEvent()
        {
            if (null != m_NamePropertyAdapter)
            {
                m_NamePropertyAdapter.PropertyChanged -= BlockNameChanged;
                m_NamePropertyAdapter = null;
            }
        }

        /// <summary>
        /// Forwards the original event arguments, but only while the runtime group is valid.
        /// </summary>
        private void BlockNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            if (m_Runtimegroup.IsValid)
            {
                FirePropertyChanged(e);
            }
        }

        /// <summary>
        /// Subscribes to LinkChanged changes of the runtime group info's core object only. If that
        /// object or the service is null, no subscription is made and m_NotificationLink keeps its
        /// earlier value.
        /// </summary>
        private void RegisterLinkEvents()
        {
            if (m_RuntimegroupInfo.CoreObject != null
                && m_NotificationService != null)
            {
                m_NotificationLink = m_NotificationService.SubscribeNotification(NotificationType.ObjectsChanged, ModelChangeTypes.LinkChanged,
                                                                                    m_RuntimegroupInfo.CoreObject,
                                                                                    LinkChanged);
            }
        }

        /// <summary>
        /// Attaches an error state to the property change while the adapter is in the deleted
        /// state. Otherwise the event carries a freshly constructed ErrorInfo.
        /// </summary>
        private void FireBlockChangedEvent()
        {
            IErrorInfo errorInfo = new ErrorInfo();
            if (m_IsDeleted)
            {
                errorInfo.ErrorDescription = new MultiLanguageString("MsgBlockNotAvailable", typeof(ClassicRuntimegroupLeaf)).ToString();
                errorInfo.ErrorState = ErrorState.Error;
            }

            FirePropertyChanged(GetAdapterEventArgs(errorInfo));
        }

        /// <summary>
        /// Used before re-subscribing in the setter and in Dispose, with the handle stored by
        /// RegisterLinkEvents.
        /// </summary>
        private void UnregisterLinkEvents()
        {
            if (m_NotificationService != null)
            {
                m_NotificationService.UnsubscribeNotification(m_NotificationLink);
            }

        }
        #region event handler

        /// <summary>
        /// Walks every changed link of each object under this subscription. It acts on a link of
        /// relation RuntimegroupInfoToMainSafety when the current block is outside the failsafe
        /// domain, the link was removed, or there is no block. The break leaves only the inner
        /// loop, so a further changed object can trigger the handling again.
        /// </summary>
        private void LinkChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            // Read once before the loops, so every test in the loops sees the block as it stands
            // after the change.
            ICoreObject currentBlock = PropertyValue as ICoreObject;

            foreach (var changedObject in changes.GetChangedObjects(m_NotificationLink))
            {
                foreach (var changedLink in changes.GetObjectChanges(changedObject).GetChangedLinks())
                {
                    if (RuntimegroupInfo.RuntimegroupInfoToMainSafety == changedLink.Relation.Id
                        && (m_Classifier.IsInDomain(currentBlock) == ClassifierResult.NotInDomain || changedLink.IsRemoved || currentBlock == null))
                    {
                        // Example: the link was removed, PropertyValue now returns the fallback
                        // text, and currentBlock is null. With m_IsDeleted false, the adapter
                        // enters the deleted state and drops the name watcher.
                        if (!m_IsDeleted && (null == currentBlock || currentBlock.IsTRef))
                        {
                            m_IsDeleted = true;
                            UnregisterAttributeChangeEvent();
                        }
                        else if (m_IsDeleted && null != currentBlock && !currentBlock.IsTRef)
                        {
                            // A live block appeared while the adapter was in the deleted state, so
                            // the flag is cleared and its name is watched.
                            m_IsDeleted = false;
                            RegisterBlockNameChangedEvent();
                        }
                        else
                        {
                            // Neither state flip applies, so the watcher is rebuilt to follow
                            // whichever block is linked now.
                            UnregisterAttributeChangeEvent();
                            RegisterBlockNameChangedEvent();
                        }

                        // Notifications go out in a fixed order: the error-state change, then the
                        // block type, then a plain property change.
                        FireBlockChangedEvent();

                        FireBlockTypeChangedEvent();
                        FirePropertyChanged();
                        break;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Does nothing when nobody has subscribed. The block class defaults to UserFB. For a core
        /// object, the type of the block from GetBlock takes precedence. Without such a block,
        /// UserSDB is chosen when the failsafe object's SubType contains the UserSDB name. Example:
        /// when no main safety block exists, listeners receive UserFB.
        /// </summary>
        private void FireBlockTypeChangedEvent()
        {
            if (BlockTypeChanged != null)
            {
                BlockClass blockType = BlockClass.UserFB;

                // The pattern both filters out null and binds the block to safetyBlock.
                if (this.PropertyValue as ICoreObject is ICoreObject safetyBlock)
                {
                    IFObject failsafeObject = m_SafetyView.FailsafeObjectFactory.Create<IFObject>(safetyBlock);
                    IBlock safetyDataBlock = BusinessLogicHelper.GetBlock(this.PropertyValue as ICoreObject);
                    if (null != safetyDataBlock)
                    {
                        blockType = safetyDataBlock.Blocktype;
                    }
                    else if (failsafeObject.SubType.Contains(BlockClass.UserSDB.ToString()))
                    {
                        blockType = BlockClass.UserSDB;
                    }
                }
                BlockTypeChanged(this, new BlockTypeChangedEventArgs(blockType));
            }
        }
        #endregion Methods

    }

    /// <summary>
    /// One instance serves one cell: a block node paired with a column name. The base constructor
    /// creates the dictionary first, and it is filled before any event is subscribed.
    /// </summary>
    internal class BlockTableRowAdapter : TableRowAdapter
    {
        public BlockTableRowAdapter(IFailsafeBlockListNode blockNode, string propertyName)
            : base(blockNode, propertyName)
        {
            InitializeDictionary();
            SubscribeAttributeChangedEvent();
        }

        /// <summary>
        /// The converter is chosen once per column. Signature, function, status and unknown columns
        /// keep null, so for them the switch runs again on each read and always yields null.
        /// </summary>
        protected override TypeConverter TypeConverter
        {
            get
            {
                if (m_TypeConverter == null)
                {
                    switch (m_PropertyName)
                    {
                        case "OnlineSignature":
                        case "OfflineSignature":
                        case "FunctionInFProgram":
                        case "Status":
                            m_TypeConverter = null;
                            break;
                        case "UsedAndCompiled":
                            m_TypeConverter = new UsedAndCompiledConverter();
                            break;
                        case "Timestamp":
                            m_TypeConverter = new FailsafeDateTimeConverter();
                            break;
                    }
                }
                return m_TypeConverter;
            }
        }

        /// <summary>
        /// Unsubscribes before the base Dispose clears m_BlockNode, because the event to remove is
        /// found through that node and the column name.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    UnsubscribeAttributeChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The keys must match the column names that PropertyValue looks up. Dictionary.Add throws
        /// on a duplicate key, so this runs only once, from the constructor.
        /// </summary>
        private void InitializeDictionary()
        {
            m_DictionaryProperty.Add("UsedAndCompiled", GetUsedAndCompiled);
            m_DictionaryProperty.Add("FunctionInFProgram", GetFunctionInFProgram);
            m_DictionaryProperty.Add("OfflineSignature", GetOfflineSignature);
            m_DictionaryProperty.Add("Timestamp", GetTimestamp);
            m_DictionaryProperty.Add("OnlineSignature", GetOnlineSignature);
            m_DictionaryProperty.Add("Status", GetStatus);
        }

        /// <summary>
        /// Returns null for a missing node, a folder, or a node that is not an
        /// IFailsafeBlockListElement.
        /// </summary>
        private object GetUsedAndCompiled()
        {
            if ((m_BlockNode != null) && !(m_BlockNode.IsFolder) && (m_BlockNode as IFailsafeBlockListElement) is IFailsafeBlockListElement element)
            {
                return element.UsedAndCompiled;
            }
            return null;
        }

        private MultiLanguageString GetFunctionInFProgram()
        {
            if ((m_BlockNode != null) && !(m_BlockNode.IsFolder) && (m_BlockNode as IFailsafeBlockListElement) is IFailsafeBlockListElement element)
            {
                return element.FunctionInFailsafeProgram;
            }
            return null;
        }

        /// <summary>
        /// Unlike the element getters there is no folder check, so any node implementing
        /// IFailsafeSignatureElement supplies its signature.
        /// </summary>
        private string GetOfflineSignature()
        {
            if ((m_BlockNode as IFailsafeSignatureElement) is IFailsafeSignatureElement element)
            {
                return element.OfflineSignature;
            }
            return null;
        }

        private string GetOnlineSignature()
        {
            if ((m_BlockNode as IFailsafeSignatureElement) is IFailsafeSignatureElement element)
            {
                return element.OnlineSignature;
            }
            return null;
        }

        /// <summary>
        /// A null node gets the ICO_PE_CompareOnDiffsBelow icon and an empty folder gets no icon.
        /// Every other node maps its compare state to an icon. Equal and Ongoing share one icon, as
        /// do EqualError and NotAvailableOnlineError, and an unlisted state yields null. This is
        /// the only getter that PropertyValue still calls for deleting or deleted objects.
        /// </summary>
        private ImageResource GetStatus()
        {
            if (m_BlockNode == null)
            {
                return IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow");
            }

            FailsafeCompareState state = m_BlockNode.CompareState;

            if (m_BlockNode.IsFolder && (m_BlockNode.Children.Count == 0))
            {
                return null;
            }

            switch (state)
            {
                case FailsafeCompareState.NotEqual:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly1");
                case FailsafeCompareState.NotAvailable:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly2");
                case FailsafeCompareState.Unequal:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnUnEqual");
                case FailsafeCompareState.Equal:
                case FailsafeCompareState.Ongoing:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOffEqual");
                case FailsafeCompareState.EqualError:
                case FailsafeCompareState.NotAvailableOnlineError:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow");
                default:
                    return null;
            }
        }

        private object GetTimestamp()
        {
            if ((m_BlockNode != null) && !(m_BlockNode.IsFolder) && (m_BlockNode as IFailsafeBlockListElement) is IFailsafeBlockListElement element)
            {
                return element.Timestamp;
            }
            return null;
        }

        /// <summary>
        /// The node must implement IFailsafeBlockListElementEvents. An element subscribes the
        /// single event that matches its column, while a folder subscribes only the compare-state
        /// event for Status. An unknown column subscribes nothing. This must stay a mirror of
        /// UnsubscribeAttributeChangedEvent.
        /// </summary>
        private void SubscribeAttributeChangedEvent()
        {
            IFailsafeBlockListElementEvents element = m_BlockNode as IFailsafeBlockListElementEvents;
            if (element != null)
            {
                if (!m_BlockNode.IsFolder)
                {
                    switch (m_PropertyName)
                    {
                        case "FunctionInFProgram":
                            element.FuntionInFProgramChanged += AttrbiuteHasChanged;
                            break;
                        case "OfflineSignature":
                            element.OfflineChecksumChanged += AttrbiuteHasChanged;
                            break;
                        case "UsedAndCompiled":
                            element.UsedAndCompiledChanged += AttrbiuteHasChanged;
                            break;
                        case "Timestamp":
                            element.TimeStampChanged += AttrbiuteHasChanged;
                            break;
                        case "Status":
                            element.SignatureCompareStateChanged += AttrbiuteHasChanged;
                            break;
                        case "OnlineSignature":
                            element.OnlineChecksumChanged += AttrbiuteHasChanged;
                            break;
                        default:
                            return;
                    }
                }
                else
                {
                    switch (m_PropertyName)
                    {
                        case "OnlineSignature":
                        case "OfflineSignature":
                        case "FunctionInFProgram":
                        case "UsedAndCompiled":
                        case "Timestamp":
                            break;
                        case "Status":
                            element.SignatureCompareStateChanged += AttrbiuteHasChanged;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes exactly the handler that SubscribeAttributeChangedEvent added for the same node
        /// kind and column.
        /// </summary>
        private void UnsubscribeAttributeChangedEvent()
        {
            IFailsafeBlockListElementEvents element = m_BlockNode as IFailsafeBlockListElementEvents;
            if (element != null)
            {
                if (!m_BlockNode.IsFolder)
                {
                    switch (m_PropertyName)
                    {
                        case "FunctionInFProgram":
                            element.FuntionInFProgramChanged -= AttrbiuteHasChanged;
                            break;
                        case "OfflineSignature":
                            element.OfflineChecksumChanged -= AttrbiuteHasChanged;
                            break;
                        case "UsedAndCompiled":
                            element.UsedAndCompiledChanged -= AttrbiuteHasChanged;
                            break;
                        case "Timestamp":
                            element.TimeStampChanged -= AttrbiuteHasChanged;
                            break;
                        case "Status":
                            element.SignatureCompareStateChanged -= AttrbiuteHasChanged;
                            break;
                        case "OnlineSignature":
                            element.OnlineChecksumChanged -= AttrbiuteHasChanged;
                            break;
                        default:
                            return;
                    }
                }
                else
                {
                    switch (m_PropertyName)
                    {
                        case "OnlineSignature":
                        case "OfflineSignature":
                        case "FunctionInFProgram":
                        case "UsedAndCompiled":
                        case "Timestamp":
                            break;
                        case "Status":
                            element.SignatureCompareStateChanged -= AttrbiuteHasChanged;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the sender and the arguments and raises a plain property change.
        /// </summary>
        private void AttrbiuteHasChanged(object sender, EventArgs args)
        {
            FirePropertyChanged();
        }
    }
    /// <summary>
    /// Base for read-only table cells. Derived classes register one getter per property name in
    /// m_DictionaryProperty, and PropertyValue calls the getter whose key matches this cell's name.
    /// </summary>
    internal class TableRowAdapter : BaseAdapter
    {
        /// <summary>
        /// Method groups that return reference types, such as string, MultiLanguageString or
        /// ImageResource, convert to this delegate by return-type covariance.
        /// </summary>
        public delegate object GetProperty();

        #region Fields
        protected IFailsafeBlockListNode m_BlockNode;
        protected readonly string m_PropertyName;
        protected Dictionary<string, GetProperty> m_DictionaryProperty;

        protected TypeConverter m_TypeConverter;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// The dictionary is created here so that derived constructors can fill it before
        /// subscribing to anything.
        /// </summary>
        public TableRowAdapter(IFailsafeBlockListNode blockNode, string propertyName)
        {
            m_BlockNode = blockNode;
            m_PropertyName = propertyName;

            m_DictionaryProperty = new Dictionary<string, GetProperty>();
        }

        #endregion Constructors

        #region Properties
        protected override string PropertyName
        {
            get { return m_PropertyName; }
        }

        protected override Type PropertyType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Returns null when there is no node, no getter for the name, or no core object. A live
        /// object returns its getter's result. For an object that is deleting or deleted, only
        /// Status still runs its getter. Example: the Timestamp cell of a deleting block yields
        /// null, while its Status cell still shows a compare icon.
        /// </summary>
        protected override object PropertyValue
        {
            get
            {
                if (m_BlockNode == null || !m_DictionaryProperty.ContainsKey(m_PropertyName))
                {
                    return null;
                }

                ICoreObject businessObject = m_BlockNode.CoreObject;

                if (businessObject == null)
                {
                    return null;
                }
                if (!businessObject.IsDeleting && !businessObject.IsDeleted)
                {
                    return m_DictionaryProperty[m_PropertyName]();
                }

                if (m_PropertyName.Equals("Status"))
                {
                    return m_DictionaryProperty[m_PropertyName]();
                }

                return null;
            }
            // Writes are ignored, in line with ReadOnly returning true.
            set
            {
            }
        }

        protected override bool ReadOnly
        {
            get { return true; }
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                return this.m_TypeConverter;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// After disposal m_BlockNode is null. The first test in PropertyValue then returns null
        /// before the cleared dictionary is ever touched.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    m_BlockNode = null;
                    m_DictionaryProperty = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion Methods
    }
}
