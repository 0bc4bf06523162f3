/*
 * Binds a text box to the instance data block (IDB) linked to the runtime group's main safety
 * block. It offers candidate IDBs as standard values and through a picker, and it changes the
 * selection by running the "S7FP.ChangeIDB" command. Six link operators watch three links: the
 * runtime group's main-safety IDB link, the runtime group's main-safety link, and the main safety
 * block's GeneratedByThis link. A name adapter watches the current IDB's name. Any link change
 * disposes and re-creates all of these watchers, reapplies the control state and raises a full
 * update. A name change is only forwarded. The field and its label are visible only when main
 * safety is a function block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Util;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Interfaces.Desktop;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.CommonServices.GenericBrowser.Operators;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Welrator.Safety.UI.Controls.ObjectPicker;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.Basics.Interfaces;
using Siemens.Automation.CommonServices.GenericBrowser;
using Control = System.Windows.Forms.Control;
using IBrowsableExtender = global::Siemens.Automation.CommonServices.GenericBrowser.Extensions.IBrowsableExtender;

namespace Siemens.Welrator.Safety.UI
{
    internal class IdbAdapter : AbstractAdapter, IStandardValues
    {
        #region private
        /// <summary>
        /// Passed to every link operator created in EventingInit.
        /// </summary>
        private readonly INotificationService m_NotificationService;
        private readonly IGenericBrowser m_GenericBrowser;
        private readonly IRuntimegroupLogic m_RtgLogic;
        /// <summary>
        /// Name adapter of the current IDB. It is null when no IDB was available at the last
        /// EventingInit, and then PropertyValue returns the not-available text instead of a core
        /// object. IdbConverter receives it too.
        /// </summary>
        private IPropertyAdapter m_ExtendedName;
        /// <summary>
        /// Created on the first TypeEditor read and reused afterwards, even across link changes.
        /// </summary>
        private FailsafeTypeEditor m_TypeEditor;

        /// <summary>
        /// Link watchers in add/remove pairs: runtime group to main-safety IDBs, main safety to the
        /// blocks it generated, and runtime group to main safety. Each pair stays null when its
        /// source object was not available at the last EventingInit.
        /// </summary>
        private RemoveLinkOperator m_RtgIdbRemove;
        private AddLinkOperator m_RtgIdbAdd;
        private RemoveLinkOperator m_MsIdbRemove;
        private AddLinkOperator m_MsIdbAdd;
        private RemoveLinkOperator m_RtgMsRemove;
        private AddLinkOperator m_RtgMsAdd;

        private readonly IFRuntimegroup m_FRuntimegroup;
        private IFRuntimegroup FRuntimegroup => m_FRuntimegroup;

        /// <summary>
        /// Re-evaluated on every access; null once the runtime group is no longer valid.
        /// </summary>
        private ICoreObject RuntimegroupCore
        {
            get
            {
                if (m_FRuntimegroup.IsValid)
                    return m_FRuntimegroup.ExtractEncapsulatedCoreObject();
                return null;
            }
        }

        /// <summary>
        /// property for keeping the label of main idb for hiding or showing it
        /// </summary>
        private Control Label
        {
            get;
        }
        #endregion

        #region ctor
        public IdbAdapter(Control control, Control label, IFRuntimegroup fRuntimegroup,
                                  ISafetyView safetyView, IGenericBrowser genericBrowser)
            : base(safetyView)
        {
            // All fields must be set before EventingInit, which reads the runtime group and the
            // notification service. ControlStateUpdate comes last because it casts Control to a
            // TextBox.
            Control = control;
            m_FRuntimegroup = fRuntimegroup;
            m_RtgLogic = safetyView.RuntimegroupLogic;
            m_NotificationService = safetyView.NotificationService;
            m_GenericBrowser = genericBrowser;
            Label = label;
            EventingInit();
            ControlStateUpdate();
        }
        #endregion

        #region private methods
        private void EventingInit()
        {
            // The main safety core and the IDB core are resolved afresh on each call. After a
            // relink, the new operators therefore attach to the objects that are linked now, not
            // the ones linked at construction.
            if (IsAvailable(RuntimegroupCore))
            {
                m_RtgIdbRemove = new RemoveLinkOperator(RuntimegroupCore, RuntimegroupInfo.RuntimegroupInfoToMainSafetyInstanceDataBlocks, m_NotificationService);
                m_RtgIdbRemove.CoreLinkChanged += OnRtgIdbRemoved;
            }
                
            if (IsAvailable(RuntimegroupCore))
            {
                m_RtgIdbAdd = new AddLinkOperator(RuntimegroupCore, RuntimegroupInfo.RuntimegroupInfoToMainSafetyInstanceDataBlocks, m_NotificationService);
                m_RtgIdbAdd.CoreLinkChanged += OnRtgIdbAdded;
            }

            if (IsAvailable(RuntimegroupCore))
            {
                m_RtgMsRemove = new RemoveLinkOperator(RuntimegroupCore, RuntimegroupInfo.RuntimegroupInfoToMainSafety, m_NotificationService);
                m_RtgMsRemove.CoreLinkChanged += OnRtgMsRemoved;
            }

            if (IsAvailable(RuntimegroupCore))
            {
                m_RtgMsAdd = new AddLinkOperator(RuntimegroupCore, RuntimegroupInfo.RuntimegroupInfoToMainSafety, m_NotificationService);
                m_RtgMsAdd.CoreLinkChanged += OnRtgMsAdded;
            }

            // These two operators depend on a valid main safety block; without one, only the
            // runtime-group watchers exist.
            if (IsAvailable(MainSafetyCore))
            {
                m_MsIdbRemove = new RemoveLinkOperator(MainSafetyCore, FunctionalObjectData.GeneratedByThis, m_NotificationService);
                m_MsIdbRemove.CoreLinkChanged += OnMsIdbRemoved;
            }

            if (IsAvailable(MainSafetyCore))
            {
                m_MsIdbAdd = new AddLinkOperator(MainSafetyCore, FunctionalObjectData.GeneratedByThis, m_NotificationService);
                m_MsIdbAdd.CoreLinkChanged += OnMsIdbAdded;
            }
            if (IsAvailable(IdbCore))
            {
                // Renaming the IDB fires this adapter's PropertyChanged, which is forwarded
                // without rebuilding any link watchers.
                m_ExtendedName = IBrowsableExtender.ExtendedNameAdapter(IdbCore, m_GenericBrowser);
                m_ExtendedName.PropertyChanged += OnIdbNameChanged;
            }
        }

        /// <summary>
        /// Releases everything in the exact reverse of EventingInit's order and nulls each field,
        /// so EventingInit can start from scratch. The name adapter is detached but not disposed.
        /// </summary>
        protected override void DisposingEvents()
        {
            // The name adapter's PropertyChanged handler is detached before the reference is
            // dropped.
            if (m_ExtendedName != null)
                m_ExtendedName.PropertyChanged -= OnIdbNameChanged;
            m_ExtendedName = null;

            if (m_MsIdbAdd != null)
            {
                m_MsIdbAdd.CoreLinkChanged -= OnMsIdbAdded;
                m_MsIdbAdd.Dispose();
                m_MsIdbAdd = null;
            }

            if (m_MsIdbRemove != null)
            {
                m_MsIdbRemove.CoreLinkChanged -= OnMsIdbRemoved;
                m_MsIdbRemove.Dispose();
                m_MsIdbRemove = null;
            }

            if (m_RtgMsAdd != null)
            {
                m_RtgMsAdd.CoreLinkChanged -= OnRtgMsAdded;
                m_RtgMsAdd.Dispose();
                m_RtgMsAdd = null;
            }

            if (m_RtgMsRemove != null)
            {
                m_RtgMsRemove.CoreLinkChanged -= OnRtgMsRemoved;
                m_RtgMsRemove.Dispose();
                m_RtgMsRemove = null;
            }

            if (m_RtgIdbAdd != null)
            {
                m_RtgIdbAdd.CoreLinkChanged -= OnRtgIdbAdded;
                m_RtgIdbAdd.Dispose();
                m_RtgIdbAdd = null;
            }

            if (m_RtgIdbRemove != null)
            {
                m_RtgIdbRemove.CoreLinkChanged -= OnRtgIdbRemoved;
                m_RtgIdbRemove.Dispose();
                m_RtgIdbRemove = null;
            }
        }

        /// <summary>
        /// A linked object may have been replaced, so the watchers are rebuilt against the objects
        /// that are current now.
        /// </summary>
        private void EventingUpdate()
        {
            DisposingEvents();
            EventingInit();
        }

        /// <summary>
        /// All six link handlers do the same three steps in this order: rebuild the watchers,
        /// reapply the control state (this can change visibility when main safety changes type),
        /// and raise a full update.
        /// </summary>
        private void OnRtgIdbAdded(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        private void OnRtgIdbRemoved(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        private void OnIdbNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Sender and arguments are passed through unchanged, so listeners see the name adapter
            // as the source.
            OnPropertyChanged(sender, e);
        }

        private void OnRtgMsRemoved(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        private void OnRtgMsAdded(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        private void OnMsIdbRemoved(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        private void OnMsIdbAdded(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }
        #endregion

        #region IStandardValues Members

        /// <summary>
        /// Standard values are available for all idbs of the related runtimgroup.
        /// </summary>
        IList IStandardValues.GetStandardValues()
        {
            // Returns an empty list when there is no main safety block. The IDB that is linked now
            // comes first. If main safety is a valid function block, the other IDBs the blocks
            // finder reports for it in this runtime group follow, each added only once. The
            // dictionary keys are not used.
            List<object> idbs = new List<object>();

            // add main safety idb (related if instance of main safety is an FB)
            if (FRuntimegroup.MainBlocks.HasMainSafetyBlock)
            {
                // add instance which is connected to main safety from runtimgroup
                IFInstanceDataBlock mainSafetyIdb;
                // The currently linked instance block is added first; it is not added again if it
                // also belongs to the function block.
                if (FRuntimegroup.MainBlocks.TryGetMainSafetyIDBBlock(out mainSafetyIdb))
                    idbs.Add(mainSafetyIdb.ExtractEncapsulatedCoreObject());

                // add instance of main safety sourc if it is an FB
                IFFunctionBlock mainSafetyFb = FRuntimegroup.MainBlocks.MainSafetyBlock as IFFunctionBlock;
                // A main safety block that is not a function block contributes only the linked
                // IDB, if there is one.
                if (mainSafetyFb != null && mainSafetyFb.IsValid)
                {
                    Dictionary<string, IFBlock> instancesUsingDb = m_RtgLogic.BlocksFinder.FindValidIDBBlocks(mainSafetyFb, FRuntimegroup);
                    // A null or empty result from the finder simply adds nothing.
                    if (instancesUsingDb != null && instancesUsingDb.Count > 0)
                        foreach (KeyValuePair<string, IFBlock> instanceDb in instancesUsingDb)
                        {
                            ICoreObject instanceCore = instanceDb.Value.ExtractEncapsulatedCoreObject();
                            // Compares core objects, so the linked IDB already added first is
                            // skipped if the finder reports it again.
                            if (!idbs.Contains(instanceCore))
                                idbs.Add(instanceCore);
                        }
                }
            }
            return idbs;
        }
        #endregion

        #region Adapter overwrites

        public override string PropertyName => "IdbAdapter";

        /// <summary>
        ///get/set value of property
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                // Callers can get either a string or an ICoreObject, and the ICoreObject can also
                // be null if the IDB vanished after the name adapter was created.
                if (!AdapterIsAvailable)
                    return m_AdapterNotAvailableString;

                return IdbCore;
            }

            set
            {
                // Anything other than a core object, such as typed text, gives null and is
                // silently ignored.
                ICoreObject co = PrepareInputValue(value);
                if (co == null)
                    return;

                ICoreObject currentCo = IdbCore;
                // On interface types this is a reference comparison, so picking the IDB that is
                // already linked runs no command.
                if (co != currentCo)    // must be checked because currently value setting is initiated from UI.
                    CommandChange(co);
            }
        }

        public override object TypeEditor
        {
            get
            {
                if(m_TypeEditor == null)
                {
                    // Built with the working context and the CPU core; the CPU is read only at
                    // this first access.
                    m_TypeEditor = new FailsafeTypeEditor(SafetyView.WorkingContext, FCpu.ExtractEncapsulatedCoreObject(), this, false);
                }
                return m_TypeEditor;
            }
        }

        /// <summary>
        /// A new converter is built on every read from whatever name adapter is current, which may
        /// be null.
        /// </summary>
        public override TypeConverter TypeConverter => new IdbConverter(m_ExtendedName);

        /// <summary>
        /// win-32 interface exposure
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
                return this;

            if (serviceType == typeof(IPropertyValidateValue))
                return this;

            // IStandardValues is exposed here so the property grid can list candidate IDBs;
            // IDisposable is not among the services returned.
            if (serviceType == typeof(IStandardValues))
                return this;

            return null;
        }

        #endregion
        #region Validater overwrites

        /// <summary>
        /// Validate input value.
        /// should be called always prior to use of any "SetValue()".
        /// This validater just sets a hard error indication
        /// </summary>
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
                                           CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Always returns true: a missing IDB only shows a hard error indication and does not
            // block the value. When an IDB exists, any earlier indication is removed. The input
            // value is not examined.
            if (!IsAvailable(IdbCore))
            {
                SetHardErrorIndication(errorInfo, m_IdbNotAvailableMls);
                return true;
            }

            RemoveHardIndication(errorInfo);
            return true;
        }

        #endregion

        #region Helper-Functions
        /// <summary>
        /// CoreObject-Preparation before given to command (mainSafety=core)
        /// </summary>
        private ICoreObject PrepareInputValue(object inputValue)
        {
            // Returns null for every non-ICoreObject input, including strings.
            return inputValue as ICoreObject;
        }
        #endregion
        #region change commands

        // idb of mainsafety
        private void CommandChange(ICoreObject co)
        {
            // Wraps the chosen core object as an IDB and hands it, with the runtime group and CPU,
            // to the command processor, which performs the change. RequiresInputValidation is
            // passed as false.
            IFInstanceDataBlock idb = FailsafeCoreObjectFactory.Create<IFInstanceDataBlock>(co);
            ICommand changeCommand = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeIDB");
            changeCommand.Arguments.Add("FRuntimegroup", FRuntimegroup);
            changeCommand.Arguments.Add("FCpu", FCpu);
            changeCommand.Arguments.Add("IDB", idb);
            changeCommand.Arguments.Add("RequiresInputValidation", false);

            SafetyView.CommandProcessor.Execute(changeCommand);
        }

        #endregion
        #region private methods


        /// <summary>
        /// Null when MainSafety is null, that is, when there is no valid group or no valid main
        /// safety block.
        /// </summary>
        private ICoreObject MainSafetyCore
        {
            get
            {
               IFBlock MainSafety = this.MainSafety;
               if (MainSafety != null)
               {
                    return MainSafety.ExtractEncapsulatedCoreObject();
               }
               return null;
            }
        }

        private IFBlock MainSafety
        {
            get
            {
                // The short-circuit order matters: the runtime group is checked for null and
                // validity before MainBlocks is touched.
                if (m_FRuntimegroup != null && m_FRuntimegroup.IsValid && m_FRuntimegroup.MainBlocks.HasMainSafetyBlock)
                {
                    IFBlock mainSafety = m_FRuntimegroup.MainBlocks.MainSafetyBlock;
                    if ((mainSafety != null) && (mainSafety.IsValid))
                    {
                        return mainSafety;
                    }
                }

                return null;
            }
        }

        private IEnumerable<IFInstanceDataBlock> GetAllMainSafetyIdbs()
        {
            // Empty for anything other than a valid function block; GetRootCollection enumerates
            // this result directly.
            if (IsMainSafetyOfTypeFB())
                return ((IFFunctionBlock)MainSafety).InstanceDataBlocks;

            // A fresh empty array is returned, so callers can enumerate it without a null check.
            return new IFInstanceDataBlock[0];
        }

        private ICoreObject IdbCore
        {
            get
            {
                IFInstanceDataBlock idb;
                // Null when the runtime group is missing or invalid, when no IDB is linked, or
                // when the linked IDB is invalid.
                if (m_FRuntimegroup != null && m_FRuntimegroup.IsValid &&
                    m_FRuntimegroup.MainBlocks.TryGetMainSafetyIDBBlock(out idb))
                    if (idb != null && idb.IsValid)
                    {
                        return idb.ExtractEncapsulatedCoreObject();
                    }

                return null;
            }
        }

        /// <summary>
        /// Is Adapter available
        /// </summary>
        private bool AdapterIsAvailable
        {
            get
            {
                // Availability depends only on whether EventingInit found an IDB and created its
                // name adapter.
                if (m_ExtendedName == null)
                    return false;

                return true;
            }
        }

        private void PropertyTypeUpdate()
        {
            // The bound value is a core object, not text.
            PropertyType = typeof(ICoreObject);
        }

        private void EnableUpdate()
        {
            // The field is always enabled and writable; only its visibility changes.
            Enable = true;
        }

        private void ReadOnlyUpdate()
        {
            ReadOnly = false;
        }

        private void InputModeUpdate()
        {
            ((Automation.UI.Controls.TextBox)Control).InputMode = Automation.UI.Controls.InputMode.Name;
            ((Automation.UI.Controls.TextBox)Control).NumericOnly = false;
        }

        /// <summary>
        /// Updates the browsable property
        /// </summary>
        private void BrowsableUpdate()
        {
            // set visible if main safety is available and only applies for fb sources
            if (IsMainSafetyOfTypeFB())
            {
                // Browsable and the label's visibility always change together; a null label is
                // tolerated.
                Browsable = true;
                if (Label != null)
                    Label.Visible = true;
            }
            else
            {
                Browsable = false;
                if (Label != null)
                    Label.Visible = false;
            }
        }

        /// <summary>
        /// Only fbs are supported as main safety.
        /// </summary>
        private bool IsMainSafetyOfTypeFB()
        {
            IFBlock mainSafety = MainSafety;
            if (mainSafety == null)
                return false;

            // Only the Fb block class counts; a null main safety block counts as not a function
            // block.
            return mainSafety.BlockType == Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Fb;
        }

        private void ControlStateUpdate()
        {
            // Called from the constructor and after every link change, always in this order.
            EnableUpdate();
            ReadOnlyUpdate();
            InputModeUpdate();
            PropertyTypeUpdate();
            BrowsableUpdate();
        }
        #endregion

        /// <summary>
        ///  Returns the main IDB's of all Instance Data block
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IBrowsable> GetRootCollection()
        {
            // Offers the picker every IDB of a main safety function block; core objects that are
            // not IBrowsable are skipped. The list is empty when main safety is not a valid
            // function block.
            List<IBrowsable> rootCollection = new List<IBrowsable>();
            foreach (IFInstanceDataBlock idb in GetAllMainSafetyIdbs())
            {
                IBrowsable browse = idb.ExtractEncapsulatedCoreObject() as IBrowsable;
                if (browse != null)
                {
                    rootCollection.Add(browse);
                }
            }
            return rootCollection;
        }
    }
}
