namespace Siemens.Welrator.Safety.UI.DataBinding
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Notification;
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Welrator.Safety.Common.Helper;
  using Siemens.Welrator.Safety.Core;
  using Siemens.Welrator.Safety.UI.Controls;
  using Siemens.Welrator.Safety.UI.Controls.ObjectPicker;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.Internal;
  using Siemens.Welrator.Safety.Interface.Classifier;
  using Siemens.Welrator.Safety.Model;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Automation.Basics;

  /// <summary>
  /// This class implements the <see cref="IPropertyAdapter"/> for the Cyclic Interrupt block property.
  /// </summary>
  internal class CyclicInterruptAdapter : BaseAdapter, IStandardValues, IBlockTypeChanged, IFirstSiblingAdapter, IFailsafeMultiCalls, IFailsafeKnowhowProtected
  {
    #region     Attributes

    /// <summary>
    /// <see cref="IRuntimegroupLogic"/> instance
    /// </summary>
    private readonly IRuntimegroupLogic m_RuntimegroupLogic;

    /// <summary>
    /// Failsafe runtimegroup
    /// </summary>
    private readonly IRuntimegroupInfo m_RuntimegroupInfo;

    /// <summary>
    /// Failsafe runtimegroup
    /// </summary>
    private readonly IFRuntimegroup m_Runtimegroup;
        
    /// <summary>
    /// Interface to the generic browser.
    /// </summary>
    private readonly IGenericBrowser m_GenericBrowser;
    
    /// <summary>
    /// The command processor and notification service for executing commands.
    /// </summary>
    private readonly ICommandProcessor m_CommandProcessor;
    private readonly INotificationService m_NotificationService;

    /// <summary>
    /// List of the name adapters
    /// </summary>
    private readonly List<IPropertyAdapter> m_NameAdapterList;

    /// <summary>
    /// Instance of <see cref="ISafetyView"/>.
    /// </summary>
    private readonly ISafetyView m_SafetyView;

    /// <summary>
    /// <see cref="TypeConverter"/> instance. Used for converting objects in form elements.
    /// </summary>
    private TypeConverter m_TypeConverter;

    /// <summary>
    /// Identifier of the notification
    /// </summary>
    private NotificationId m_NotificationKnowHowProtection;

    /// <summary>
    /// Instance of <see cref="IPropertyAdapter"/>.
    /// </summary>
    private IPropertyAdapter m_SiblingExecutionTimeAdapter;

    /// <summary>
    /// Instance of <see cref="IRuntimegroupChangeConsumer"/>.
    /// </summary>
    private IRuntimegroupChangeConsumer m_RuntimegroupChangeConsumer;

    /// <summary>
    /// <see cref="FailsafeTypeEditor" /> for the <see cref="BlockCollectionConverter" />.
    /// </summary>
    private FailsafeTypeEditor m_FailsafeTypeEditor;
      #endregion

    #region Interface Events
    /// <summary>
    /// Occurs when <see cref="IBlockTypeChanged.BlockTypeChanged"/> changes.
    /// </summary>
    public event EventHandler<BlockTypeChangedEventArgs> BlockTypeChanged;
    #endregion

    #region     Properties

    /// <summary>
    /// The WorkingContext
    /// </summary>
    private IWorkingContext WorkingContext
    {
      get
      {
        // The safety view must also implement IDlc. Otherwise this cast throws.
        return ((IDlc)this.m_SafetyView).WorkingContext;
      }
    }

    /// <summary>
    /// ControllerTarget (Cpu)
    /// </summary>
    private ICoreObject ControllerTarget
    {
      get { return this.m_SafetyView.Cpu; }
    }

    /// <summary>
    ///  <see cref="FailsafeTypeEditor" /> for the <see cref="BlockCollectionConverter" />
    /// </summary>
    private FailsafeTypeEditor FailsafeTypeEditor
    {
      get
      {
        // The editor is created on first use because the working context and the Cpu come from the
        // view.
        return this.m_FailsafeTypeEditor ?? (this.m_FailsafeTypeEditor =
          new FailsafeTypeEditor(this.WorkingContext, this.ControllerTarget, this, false));
      }
    }

    /// <summary>
    /// Gets the count of found calling blocks.
    /// </summary>
    private int MainSafetyCallerCount => this.m_RuntimegroupChangeConsumer?.GetMainSafetyCallerCount(this.m_Runtimegroup) ?? 0;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="CyclicInterruptAdapter"/> class.
    /// </summary>
    /// <param name="runtimegroupLogic"><see cref="IRuntimegroupLogic"/> instance</param>
    /// <param name="runtimegroupInfo">Failsafe Runtimegroup</param>
    /// <param name="runtimegroup">Failsafe Runtimegroup</param>
    /// <param name="genericBrowser">Interface to the generic browser</param>
    /// <param name="safetyView">Instance of <see cref="ISafetyView"/></param>
    public CyclicInterruptAdapter(IRuntimegroupLogic runtimegroupLogic, IRuntimegroupInfo runtimegroupInfo, IFRuntimegroup runtimegroup, IGenericBrowser genericBrowser, ISafetyView safetyView)
    {
      if (runtimegroupInfo == null)
      {
        throw new ArgumentNullException(nameof(runtimegroupInfo));
      }

      if (runtimegroupLogic == null)
      {
        throw new ArgumentNullException(nameof(runtimegroupLogic));
      }
      this.m_RuntimegroupInfo = runtimegroupInfo;
      this.m_RuntimegroupLogic = runtimegroupLogic;
      this.m_Runtimegroup = runtimegroup;
      this.m_GenericBrowser = genericBrowser;
      this.m_NotificationService = safetyView.NotificationService;
      this.m_CommandProcessor = safetyView.CommandProcessor;
      this.m_SafetyView = safetyView;
      this.m_NameAdapterList = new List<IPropertyAdapter>();

      // The call structure subscription must come first. It is what sets
      // m_RuntimegroupChangeConsumer, and RegisterBlockNameChangedEvent reads the callers through
      // that consumer. The know-how subscription reads PropertyValue to find the block it watches.
      this.RegisterCallStructureChangedEvent();
      this.RegisterKnowHowProtectionEvent();
      this.RegisterBlockNameChangedEvent();
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Gets the name of the property.
    /// </summary>
    protected override string PropertyName
    {
      get { return "CyclicInterruptBlock"; }
    }

    /// <summary>
    /// Gets the type of the <see cref="IPropertyAdapter.PropertyValue"/>.
    /// </summary>
    protected override Type PropertyType
    {
      get { return typeof(ICoreObject); }
    }

    /// <summary>
    /// Gets or sets the value to associate with this <see cref="BaseAdapter"/>.
    /// </summary>
    /// <value>The value to set.</value>
    protected sealed override object PropertyValue
    {
      get
      {
        return this.m_RuntimegroupLogic.GetCyclicInterrupt(this.m_Runtimegroup);
      }

      set
      {
        //decide if we have to do anything.
        IBlock cyclicInterruptTarget = BusinessLogicHelper.GetBlock(value);
        // The current block is read before the command runs, so the comparison is made against the
        // old value.
        IBlock oldInterruptBlock = BusinessLogicHelper.GetBlock(this.PropertyValue as IList);

        if (this.m_CommandProcessor != null)
        {
          // An empty list means nothing was picked. The current calling block stays as it is, and
          // the subscriptions are left untouched.
          if (((value is IList inputList) && inputList.Count == 0))
          {
            // should be editable
            return;
          }
          // The command runs when a different block is picked. It also runs when the same block is
          // picked again but no caller is active, so that picking the current block re-creates the
          // missing call.
          if (!cyclicInterruptTarget.Equals(oldInterruptBlock)
              || (cyclicInterruptTarget.Equals(oldInterruptBlock) && this.MainSafetyCallerCount == 0))
          {       // should be editable
            // All subscriptions are dropped before the command runs. The command changes the call
            // structure and the calling block, so the handlers would otherwise react to an
            // intermediate state. They would also keep watching the old block.
            this.UnregisterKnowHowProtectionEvent();
            this.UnregisterBlockNameChangedEvent();
            this.UnregisterCallStructureChangedEvent();
            ICommand cmd = this.m_CommandProcessor.CreateCommand("S7FP.ChangeCallingBlock");
            cmd.Arguments.Add(@"RuntimegroupInfo", this.m_RuntimegroupInfo);
            cmd.Arguments.Add(@"ControllerTarget", this.ControllerTarget);
            cmd.Arguments.Add(@"CallingBlock", cyclicInterruptTarget);
            cmd.Arguments.Add(@"RequiresInputValidation", false);

            cmd = this.m_CommandProcessor.Execute(cmd);

            // Whatever IsUIUpdateNeeded returns, FirePropertyChanged still runs once more below,
            // after the subscriptions are restored.
            if (this.IsUIUpdateNeeded(cmd))
            {
              this.FirePropertyChanged();
            }
            else
            {
              this.FireBlockTypeChangedEvent();
            }

            // Re-registering after the command binds the know-how and name subscriptions to the
            // block that PropertyValue now returns, not the old one.
            this.RegisterKnowHowProtectionEvent();
            this.RegisterBlockNameChangedEvent();
            this.RegisterCallStructureChangedEvent();
            this.FirePropertyChanged();
          }
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether the user can change the property value.
    /// True: user cannot change the property value (read-only); False: user can change the property value.
    /// </summary>
    protected override bool ReadOnly
    {
      get
      {
        // The field is locked when more than one caller exists, because no single block can be
        // shown. It is also locked when the current block is know-how protected.
        return (this.MainSafetyCallerCount > 1) || ((PropertyValue is IList inputList) && this.IsBlockKnowHowProtected(inputList));
      }
    }

    /// <summary>
    /// Gets the <see cref="TypeConverter"/> instance.
    /// </summary>
    protected override TypeConverter TypeConverter
    {
      get
      {
        return this.m_TypeConverter
               ?? (this.m_TypeConverter = new BlockCollectionConverter(new BlockConverter(this.m_GenericBrowser, true, this.WorkingContext, this.m_SafetyView.FailsafeObjectFactory)));
      }
    }

    /// <summary>
    /// Fires the property changed event.
    /// </summary>
    protected override void FirePropertyChanged()
    {
        ((IPropertyValidate)this.m_SiblingExecutionTimeAdapter)?.ValidateValue();

      // The sibling execution-time adapter is revalidated before this adapter raises its own
      // change. Its result depends on which block and type are selected here.
      base.FirePropertyChanged();
    }

    /// <summary>
    /// The type editor for the <see cref="ICodeObject"/> / <see cref="IInterfaceObject"/>. 
    /// </summary>
    protected override object TypeEditor
    {
      get
      {
        return this.FailsafeTypeEditor;
      }
    }
    #endregion

    #region Interface IStandardValues

    IList IStandardValues.GetStandardValues()
    {
      // always put values from the collection into the list first
      List<object> result = new List<object>();
      Dictionary<string, IBlock> standardBlocks = this.m_RuntimegroupLogic.FindAllValidStandardBlocks(this.ControllerTarget, this.m_Runtimegroup);

        // If the current value does not resolve to a block, it is still added first, so the editor
        // can keep showing the present selection.
        if (this.PropertyValue is IList inputList)
        {
            if (BusinessLogicHelper.GetBlock(inputList) == null)
            {
                result.Add(inputList);
            }

            if (standardBlocks != null)
            {
                foreach (KeyValuePair<string, IBlock> blockOB in standardBlocks)
                {
                    result.Add(blockOB.Value.CoreObject);
                }
            }
            // Know-how protected blocks are not among the valid standard blocks. The current one
            // is added anyway so it stays selectable, shown in red.
            if (inputList != null && this.IsBlockKnowHowProtected(inputList) && (inputList.Count != 0))
            {
                // allow knowhow protected blocks to be in here, just displayed in red
                result.Add(inputList[0]);
            }
        }

      return result;
    }
    #endregion

    #region Interface IPropertyAdapter

    /// <summary>
    /// Validates the given value to set.
    /// </summary>
    /// <param name="inputValue">The input value.</param>
    /// <param name="errorInfo">Holds the error information.</param>
    /// <returns>
    ///   <c>true</c> if the validation succeeded; otherwise <c>false</c>.
    /// </returns>
    protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
    {
      // A deleted block is reported before the caller count is checked, since the count means
      // nothing for a block that is gone.
      if (this.IsBlockDeleted(inputValue))
      {
        errorInfo.ErrorDescription = new MultiLanguageString("MsgBlockNotAvailable", typeof(ClassicRuntimegroupLeaf)).ToString();
        errorInfo.ErrorState = ErrorState.Error;
        return false;
      }

      // The caller-count checks run only outside the type editor's second validation pass. Inside
      // that pass only the deleted and know-how checks apply.
      if (!this.FailsafeTypeEditor.InsideSecondValidation)
      {
        // Called by IRuntimegroupChangeConsumer init or by validation called from control
        int count = this.MainSafetyCallerCount;
        // More than one caller is only a warning, while no caller at all is an error.
        if (count > 1)
        {
          errorInfo.ErrorDescription = new MultiLanguageString("MsgTipMultipleCalls", typeof(ClassicRuntimegroupLeaf)).ToString();
          errorInfo.ErrorState = ErrorState.Warning;
          return false;
        }

        if (count == 0)
        {
          errorInfo.ErrorDescription = new MultiLanguageString("MsgTipNoActiveCall", typeof(ClassicRuntimegroupLeaf)).ToString();
          errorInfo.ErrorState = ErrorState.Error;
          return false;
        }
      }

      // Know-how protection is checked last, so a deleted block or a wrong caller count takes
      // priority in the message shown.
      if (this.IsBlockKnowHowProtected(inputValue))
      {
        errorInfo.ErrorDescription = new MultiLanguageString("MsgBlockIsKnowHowProtected", typeof(ClassicRuntimegroupLeaf)).ToString();
        errorInfo.ErrorState = ErrorState.Warning;
        return false;
      }

      errorInfo.ErrorDescription = string.Empty;
      errorInfo.ErrorState = ErrorState.None;
      return true;
    }

    #endregion

    #region Interface ISiblingAdapter
    /// <summary>
    /// Adds the event for <see cref="IBlockTypeChanged.BlockTypeChanged" />.
    /// </summary>
    event EventHandler<BlockTypeChangedEventArgs> IBlockTypeChanged.BlockTypeChanged
    {
      add { this.BlockTypeChanged += value; }
      remove { this.BlockTypeChanged -= value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="IPropertyAdapter"/> that is siblinged to this instance.
    /// </summary>
    /// <value>The siblings adapter.</value>
    IPropertyAdapter IFirstSiblingAdapter.Sibling
    {
      get { return this.m_SiblingExecutionTimeAdapter; }
      set
      {
        this.m_SiblingExecutionTimeAdapter = value;
        // The link is made both ways. The null check stops the sibling's setter from calling back
        // into this one forever.
        if (((IFirstSiblingAdapter)this.m_SiblingExecutionTimeAdapter).Sibling == null)
        {
          ((IFirstSiblingAdapter)this.m_SiblingExecutionTimeAdapter).Sibling = this;
        }
      }
    }
    #endregion

    #region Interface IFailsafeMultiCalls
    /// <summary>
    /// Gets the caller count.
    /// </summary>
    int IFailsafeMultiCalls.CallerCount
    {
      get
      {
        return this.MainSafetyCallerCount;
      }
    }

    /// <summary>
    /// Gets the caller block.
    /// </summary>
    IEnumerable<ICoreObject> IFailsafeMultiCalls.GetMainSafetyCallers
    {
      get
      {
        return this.m_RuntimegroupChangeConsumer?.GetMainSafetyCallers(this.m_Runtimegroup);
      }
    }

    #endregion

    #region Interface IFailsafeKnowhowProtected

    /// <summary>
    /// Checks whether the block is knowhow protected
    /// </summary>
    bool IFailsafeKnowhowProtected.IsKnowhowProtected
    {
      get
      {
        IList blockCoreCollection = this.PropertyValue as IList;
        return this.IsBlockKnowHowProtected(blockCoreCollection);
      }
    }

    #endregion

    #region Overrides of BaseAdapter

    /// <summary>
    /// Called by <see cref="BaseAdapter.Dispose()">Dispose()</see>
    /// to actually dispose the instance.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="True"/> if <see cref="BaseAdapter.Dispose()">Dispose()</see> was called directly.
    /// <see langword="False"/> if the destructor on the object was invoked.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      try
      {
        // Explicitly disposed; dispose any managed resources
        if (disposing)
        {
          // Every subscription is removed so that the notification service, the consumer and the
          // name adapters no longer hold references to this adapter.
          this.UnregisterBlockNameChangedEvent();
          this.UnregisterKnowHowProtectionEvent();
          this.UnregisterCallStructureChangedEvent();
          
          ((IDisposable)this.m_FailsafeTypeEditor)?.Dispose();
        }
      }
      finally
      {
        // Dispose base class after (as opposed to before), because 
        // some derived classes need the base to be properly initialized
        // when performing their disposing.
        base.Dispose(disposing);
      }
    }
    #endregion

    /// <summary>
    /// Called when revalidation for this adapter is requested by the framework
    /// </summary>
    public void Revalidate()
    {
      this.FirePropertyChanged();
    }

    #region Private interface

    /// <summary>
    /// Registers the event for failsafe call structure changes.
    /// </summary>
    private void RegisterCallStructureChangedEvent()
    {
      this.m_RuntimegroupChangeConsumer = this.m_SafetyView.RuntimegroupChangeConsumer;
      // The consumer is fetched again from the view on every registration. If the view has none,
      // no call structure notifications arrive and caller lookups are not made.
      this.m_RuntimegroupChangeConsumer?.RegisterNotifications(this.m_Runtimegroup, this.CallStructureChanged);
    }

    /// <summary>
    /// Unregisters the event for failsafe call structure changes.
    /// </summary>
    private void UnregisterCallStructureChangedEvent()
    {
      this.m_RuntimegroupChangeConsumer?.UnregisterNotifications(this.m_Runtimegroup, this.CallStructureChanged);
    }

    /// <summary>
    /// Reacts on the call structure change in the notifier.
    /// </summary>
    /// <param name="sender">sending object</param>
    /// <param name="args">call structure changed event arguments</param>
    private void CallStructureChanged(object sender, CallStructureEventArgs args)
    {
      // The set of calling blocks and the called block may both have changed, so the name and
      // know-how subscriptions are rebuilt against the new state.
      this.UnregisterBlockNameChangedEvent();
      this.UnregisterKnowHowProtectionEvent();
      this.RegisterBlockNameChangedEvent();
      this.RegisterKnowHowProtectionEvent();


      // show message that a block should be inserted and exit code
      if (!this.m_RuntimegroupInfo.CoreObject.IsDeleted)
      {
        // With exactly one caller the error info stays empty, which clears any earlier warning or
        // error.
        IErrorInfo errorInfo = new ErrorInfo();
        int count = this.MainSafetyCallerCount;
        if (count > 1)
        {
          errorInfo.ErrorState = ErrorState.Warning;
          errorInfo.ErrorDescription = new MultiLanguageString("MsgTipMultipleCalls", typeof(ClassicRuntimegroupLeaf)).ToString();
        }
        else if(count == 0)
        {
          errorInfo.ErrorState = ErrorState.Error;
          errorInfo.ErrorDescription = new MultiLanguageString("MsgTipNoActiveCall", typeof(ClassicRuntimegroupLeaf)).ToString();
        }
        // FirePropertyChanged is not used here because it would validate the sibling a second
        // time. The sibling is validated explicitly below instead.
        this.FirePropertyChanged(this.GetAdapterEventArgs(errorInfo));
        this.FireBlockTypeChangedEvent();

        if (this.m_SiblingExecutionTimeAdapter != null)
        {
          ((IPropertyValidate)this.m_SiblingExecutionTimeAdapter).ValidateValue();
        }
      }
    }

    /// <summary>
    /// Checks whether the block is knowhow protected
    /// </summary>
    /// <param name="blockCoreCollection">the collection to check</param>
    private bool IsBlockKnowHowProtected(IList blockCoreCollection)
    {
        // An empty list is never treated as protected, and only the first element is checked.
        return blockCoreCollection.Count != 0 && this.IsBlockKnowHowProtected(blockCoreCollection[0]);
    }

    /// <summary>
    /// Checks whether the block is knowhow protected
    /// </summary>
    /// <param name="blockCore">the coreObject block to check</param>
    private bool IsBlockKnowHowProtected(ICoreObject blockCore)
    {
      IBlock block = BusinessLogicHelper.GetBlock(blockCore);
      // An object that does not resolve to a block counts as not protected.
      return block != null && block.IsKnowHowProtected;
    }

    /// <summary>
    /// Checks whether the block is knowhow protected
    /// </summary>
    /// <param name="value">list or codeObject</param>
    private bool IsBlockKnowHowProtected(object value)
    {
      // The overloads are chosen by type at runtime because values come both from the property, as
      // a list, and from the editor, as a core object or block.
      if (value is IList list)
      {
        return this.IsBlockKnowHowProtected(list);
      }
      if (value is ICoreObject coreObject)
      {
        return this.IsBlockKnowHowProtected(coreObject);
      }
      if (value is IBlock block)
      {
        return block.IsKnowHowProtected;
      }

      throw new InvalidOperationException($"The given value does not have the expected type. [{value.GetType()}]");
    }

    /// <summary>
    /// Registers the event for the name change of the referenced block.
    /// </summary>
    private void RegisterBlockNameChangedEvent()
    {
      IEnumerable<ICoreObject> blockList = ((IFailsafeMultiCalls)this).GetMainSafetyCallers;
      if (blockList != null)
      {
        foreach (ICoreObject coreObject in blockList)
        {
          // One name adapter is kept per caller so that renaming any calling block refreshes this
          // field.
          IPropertyAdapter nameAdapter = ((IBrowsable)coreObject).ExtendedNameAdapter(this.m_GenericBrowser);
          nameAdapter.PropertyChanged += this.BlockNameChanged;
          this.m_NameAdapterList.Add(nameAdapter);
        }
      }
    }

    /// <summary>
    /// Unregisters the event for the name change of the referenced block.
    /// </summary>
    private void UnregisterBlockNameChangedEvent()
    {
      foreach (IPropertyAdapter nameAdapter in this.m_NameAdapterList)
      {
        nameAdapter.PropertyChanged -= this.BlockNameChanged;
      }
      // The list is cleared so that a later register does not subscribe the same adapter twice.
      this.m_NameAdapterList.Clear();
    }

    /// <summary>
    /// Registers the event for the KnowHow-protection on the coresponding block.
    /// </summary>
    private void RegisterKnowHowProtectionEvent()
    {
      // Only the first element of the value is watched. With an empty value or no notification
      // service, nothing is subscribed.
      if (this.PropertyValue is IList inputList && inputList.Count != 0 &&
          this.m_NotificationService != null)
      {
        this.m_NotificationKnowHowProtection = this.m_NotificationService.SubscribeNotification(
          NotificationType.Model,
          ModelChangeTypes.Attributes,
          (ICoreObject)inputList[0],
          this.KnowHowProtectionChanged);
      }
    }

    /// <summary>
    /// Unregisters the event for the KnowHow-protection on the coresponding block.
    /// </summary>
    private void UnregisterKnowHowProtectionEvent()
    {
      if (this.m_NotificationService != null &&
          this.m_NotificationKnowHowProtection != NotificationId.InvalidId)
      {
        this.m_NotificationService.UnsubscribeNotification(this.m_NotificationKnowHowProtection);
      }
    }

    /// <summary>
    /// Reacts on the change of the knowhow protection flag.
    /// </summary>
    /// <param name="type">InstanceNotification type</param>
    /// <param name="changeTypes">InstanceNotification change type</param>
    /// <param name="changes">Change collection</param>
    private void KnowHowProtectionChanged(NotificationType type,
                                          ModelChangeTypes changeTypes,
                                          IModelChanges changes)
    {
      foreach (ObjectId changedObjectId in changes.GetChangedObjects(this.m_NotificationKnowHowProtection))
      {
        foreach (IAttributeChange attributeChange in changes.GetObjectChanges(changedObjectId).GetChangedAttributes())
        {
          if (attributeChange.AttributeInfo != null)
          {
            // Only a change of the Protection attribute in the ICoreAttributes set counts. The
            // method returns after the first match, so one notification raises at most one event.
            if (attributeChange.AttributeInfo.AttributeSet.Name == "ICoreAttributes" &&
                attributeChange.AttributeName == "Protection")
            {
              this.FireKnowHowProtectionChangedEvent();
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Reacts on the name change of the referenced block.
    /// </summary>
    /// <param name="sender">sending object</param>
    /// <param name="e"><see cref="PropertyAdapterUpdateEventArgs"/> instance</param>
    private void BlockNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      // Changes are ignored once the runtime group's own object is deleted, so a group being
      // removed does not refresh its editor.
      if (!this.m_RuntimegroupInfo.CoreObject.IsDeleted)
      {
        // fire the adapter update event
        this.FirePropertyChanged(e);
        this.FireBlockTypeChangedEvent();
      }
    }

    /// <summary>
    /// Reacts on the change of the knowhow protection flag.
    /// </summary>
    private void FireKnowHowProtectionChangedEvent()
    {
      IErrorInfo errorInfo = new ErrorInfo();
      // If the block is no longer protected, the empty error info clears the earlier know-how
      // warning.
      if (((IFailsafeKnowhowProtected)this).IsKnowhowProtected)
      {
        errorInfo.ErrorDescription = new MultiLanguageString("MsgBlockIsKnowHowProtected", typeof(ClassicRuntimegroupLeaf)).ToString();
        errorInfo.ErrorState = ErrorState.Warning;
      }

      this.FirePropertyChanged(this.GetAdapterEventArgs(errorInfo));
    }

    /// <summary>
    /// Fires the BlockTypeChanged event with the BlockType
    /// </summary>
    private void FireBlockTypeChangedEvent()
    {
      // With no subscribers, the block is not resolved at all.
      if (this.BlockTypeChanged != null)
      {

        IList blockCoreCollection = this.PropertyValue as IList;
        if (blockCoreCollection != null)
        {
          BlockClass type = default(BlockClass);
          // A type is sent only when exactly one block is selected. An empty or multiple selection
          // raises no event.
          if (blockCoreCollection.Count == 1)
          {
            IBlock block = BusinessLogicHelper.GetBlock(blockCoreCollection[0]);

            if (block != null)
            {
              type = block.Blocktype;
            }
            else
            {
              // If the element does not resolve to a block, the type is inferred from the subtype
              // text of the fail-safe object.
              IFObject failsafeObject = this.m_SafetyView.FailsafeObjectFactory.Create<IFObject>((ICoreObject)blockCoreCollection[0]);

              // The order matters because the match uses Contains. The specific names are tried
              // before the general OB, which would otherwise also match a cyclic interrupt OB
              // subtype.
              List<BlockClass> blockTypes = new List<BlockClass> { BlockClass.CyclicInterruptOB, BlockClass.TOD_OB, BlockClass.OB };
              foreach (BlockClass blockType in blockTypes)
              {
                if (failsafeObject.SubType.Contains(blockType.ToString()))
                {
                  type = blockType;
                  break;
                }
              }
            }
          }

          // The default value means no type was found, and then no event is raised.
          if (type != default(BlockClass))
          {
            this.BlockTypeChanged(this, new BlockTypeChangedEventArgs(type));
          }
        }
      }
    }
    #endregion  
  }
}
