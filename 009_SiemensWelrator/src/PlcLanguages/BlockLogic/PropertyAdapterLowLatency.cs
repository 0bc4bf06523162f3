/*
 * Exposes a block's LowLatency resource flag as a boolean property adapter and as a data-exchange
 * attribute. Reads come live from BlockBL.Has(ResourceType.LowLatency). Writes go through the
 * working context's ICommandProcessor, and SetValueWithoutCommand writes straight to the block.
 * ValidateValue applies an import-mode check, an optional confirmation message and a rule that
 * rejects enabling on unsupported, unlinked data blocks. While PropertyChanged has subscribers,
 * the adapter watches the block's Unlinked property adapter and forces LowLatency off when the
 * block becomes unlinked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockHandling.Core.DOL.External.ProgramUnits;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.ProgramCode.Acessors.IECPL.OpennessInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DlcLocater = Siemens.Welrator.Lang.Toolbox.DlcLocater;
using MessageConfirmationResult = Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// One instance serves every implemented interface, so both GetService overloads hand back this
  /// same object.
  /// </summary>
  internal sealed class PropertyAdapterLowLatency : IDynamicAttribute, IAttributeSimple, IAttributePropertyAdapter, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes,
    IAttributeServiceProvider, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IPropertyDefaultValue, IAttributeDataExchangeService, IAttributeService, IDataExchangeTypeConverter
  {
    private const string s_PropertyName = "LowLatency";
    private const string s_AccessPrefix = "PlcLanguages.BlockLogic.Block";
    /// <summary>
    /// Owning block, guaranteed non-null by the constructor and used for every value read, support
    /// check and service lookup.
    /// </summary>
    private readonly IBlockInternal m_BlockBL;
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
    private TypeConverter m_TypeConverter;
    /// <summary>
    /// Lazily cached adapter for the block's Unlinked flag; if the owner has none it stays null and
    /// the lookup is repeated on each access.
    /// </summary>
    private IPropertyAdapter m_UnlinkedPropertyAdapter;

    public PropertyAdapterLowLatency(IBlockInternal propertyOwner)
    {
      if (propertyOwner == null)
        throw new ArgumentNullException("propertyOwner");
      m_BlockBL = propertyOwner;
    }

    private IBlockInternal BlockBL
    {
      get
      {
        return m_BlockBL;
      }
    }

    private ICoreObject PropertyOwnerInternal
    {
      get
      {
        return ((IBusinessLogicObject) BlockBL).CoreObject;
      }
    }

    private DlcLocater DlcLocater
    {
      get
      {
        return (this.BlockBL).DlcLocater();
      }
    }

    private bool IsImportMode
    {
      get
      {
        // Import mode only counts when the engineering state reports an external application;
        // otherwise this is false and confirmation messages may appear.
        IEngineeringState engineeringStateInstance = StateFactory.CreateEngineeringStateInstance(this.DlcLocater.WorkingContext, true);
        if (engineeringStateInstance.ExternalApplicationMode)
          return engineeringStateInstance.ImportMode;
        return false;
      }
    }

    private IPropertyAdapter UnlinkedPropertyAdapter
    {
      get
      {
        // The null-coalescing assignment caches a found adapter, so the lookup runs once per
        // instance when it succeeds.
        return this.m_UnlinkedPropertyAdapter = this.m_UnlinkedPropertyAdapter ?? (PropertyOwnerInternal).TryGetPropertyAdapter("PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked");
      }
    }

    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    public bool Enable
    {
      get
      {
        // On a device without LowLatency support the property stays editable only if the block
        // already has the resource and is offline, so an existing setting can still be switched
        // off; supported devices are always editable.
        if (!BlockBL.IsLowLatencySupported())
          return BlockBL.Has(ResourceType.LowLatency) && ! PropertyOwnerInternal.IsOnlineObject();
        return true;
      }
    }

    public string PropertyName
    {
      get
      {
        return "LowLatency";
      }
    }

    public object PropertyOwner
    {
      get
      {
        return (object) PropertyOwnerInternal;
      }
    }

    public Type PropertyType
    {
      get
      {
        return typeof (bool);
      }
    }

    public object PropertyValue
    {
      get
      {
        // Read from the block's resources on every call; nothing is cached here.
        return BlockBL.Has(ResourceType.LowLatency);
      }
      // Runs the change as a set-property command with a null affected-object list instead of
      // writing the block directly.
      set
      {
        (this.DlcLocater).GetCommonService<ICommandProcessor>().ExecuteSetPropertyCommand((IPropertyAdapter) this, value, (System.Collections.IList) null);
      }
    }

    public bool ReadOnly
    {
      get
      {
        return !Enable;
      }
    }

    public TypeConverter TypeConverter
    {
      get
      {
        return TypeDescriptor.GetConverter(PropertyType);
      }
    }

    public object TypeEditor
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// The first subscriber hooks the Unlinked adapter's change event, and removing the last one
    /// unhooks it, so that listener exists only while someone watches this property.
    /// </summary>
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        if (m_PropertyChanged == null)
          RegisterEvents(true);
        m_PropertyChanged += value;
      }
      remove
      {
        m_PropertyChanged -= value;
        if (m_PropertyChanged != null)
          return;
        RegisterEvents(false);
      }
    }

    public void SetValueWithoutCommand(object value)
    {
      ((IPropertyDirectAccess) this.BlockBL).SetValueWithoutCommand("LowLatency", value);
    }

    public object GetService(Type serviceType)
    {
      if (serviceType == typeof (IPropertyAdapter))
        return (object) this;
      if (serviceType == typeof (IPropertyValidateValue))
        return (object) this;
      if (serviceType == typeof (IPropertyDefaultValue))
        return (object) this;
      return null;
    }

    IEnumerable<Type> ISimpleTypes.SimpleTypes
    {
      get
      {
        return (IEnumerable<Type>) new Type[1]
        {
          PropertyType
        };
      }
    }

    string IAttributePropertyAdapter.PropertyAdapterName
    {
      get
      {
        return DynamicAttributeNameWithPrefix;
      }
    }

    string IAttribute.Name
    {
      get
      {
        // The attribute name is JitterReduction, while PropertyName and
        // DynamicAttributeNameWithPrefix use LowLatency.
        return "JitterReduction";
      }
    }

    IPublicationProvider IAttributeReadAccess.ReadPublicationProvider
    {
      get
      {
        return PublicationProvider.PublishedDataExchange;
      }
    }

    IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
    {
      get
      {
        return PublicationProvider.SystemDataExchange;
      }
    }

    /// <summary>
    /// Reported as dynamic for any attributeName, depending only on whether the block supports
    /// LowLatency.
    /// </summary>
    bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
    {
      return BlockBL.IsLowLatencySupported();
    }

    /// <summary>
    /// Stores the converter handed in by the data-exchange layer and returns it from
    /// IDataExchangeTypeConverter.TypeConverter; the public TypeConverter comes from TypeDescriptor
    /// instead.
    /// </summary>
    void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
    {
      m_TypeConverter = typeConverter;
    }

    public string DynamicAttributeNameWithPrefix
    {
      get
      {
        // Yields PlcLanguages.BlockLogic.Block.LowLatency.
        return "PlcLanguages.BlockLogic.Block" + (object) '.' + "LowLatency";
      }
    }

    /// <summary>
    /// Casts this adapter to T; a T the class does not implement raises NotSupportedException
    /// instead of returning null.
    /// </summary>
    T IAttributeServiceProvider.GetService<T>()
    {
      T service = (object) this as T;
      if ((object) service == null)
        throw new NotSupportedException(string.Format("Service '{0}' not supported.", (object) typeof (T)));
      return service;
    }

    DataExchangeAttributeAccess IAttributeDataExchangeService.Access
    {
      get
      {
        return DataExchangeAttributeAccess.ControlYesMonitorYes;
      }
    }

    TypeConverter IDataExchangeTypeConverter.TypeConverter
    {
      get
      {
        return m_TypeConverter;
      }
    }

    public MultiLanguageString Caption
    {
      get
      {
        return (MultiLanguageString) string.Empty;
      }
    }

    public string AccessPrefix
    {
      get
      {
        return "PlcLanguages.BlockLogic.Block";
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Copying the delegate first invokes a stable snapshot even if a handler unsubscribes
    /// meanwhile; a null argument is replaced by the shared visualization-changed arguments.
    /// </summary>
    public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
    {
      EventHandler<PropertyAdapterUpdateEventArgs> propertyChanged = m_PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged((object) this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
    }

    /// <summary>
    /// Null or empty prefixes throw; otherwise only an exact match with the block prefix passes,
    /// using string.CompareTo, which compares culture-sensitively.
    /// </summary>
    public bool IsAccessValid(string accessPrefix)
    {
      if (string.IsNullOrEmpty(accessPrefix))
        throw new ArgumentNullException("accessPrefix");
      return "PlcLanguages.BlockLogic.Block".CompareTo(accessPrefix) == 0;
    }

    public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
    {
      message = (IMessageCell) null;
      return true;
    }

    /// <summary>
    /// Steps run in order: the import check, clearing any earlier error, the optional confirmation,
    /// then the unlinked data-block check; inputValue must be a boxed bool or the cast throws.
    /// </summary>
    public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      bool enableLowLatency = (bool) inputValue;
      // In import mode a rejected value returns false without writing anything into errorInfo.
      if (!CheckValueOpns())
      {
        return false;
      }
      SetErrorInfo(errorInfo, ErrorState.None, (string) null);
      if (MessageBoxRequired(enableLowLatency))
      {
        // The feedback title is saved and restored so the warning shows under JitterReductionLabel
        // without changing the title for later messages.
        IFeedbackContext defaultContext = (this.BlockBL.PLC).Services.Feedback.DefaultContext;
        MultiLanguageString titleMultiLanguageString = defaultContext.TitleMultiLanguageString;
        defaultContext.SetTitle("JitterReductionLabel", typeof (PropertiesNames), (object[]) null);
        IMessageCell messageCell = defaultContext.Log("FeedbackBlocklogic", "LowLatencyChangeFeedbackMessageWarning", DisplayStrategy.AddMessageWindow, (MessageCellParameters) null);
        defaultContext.TitleMultiLanguageString = titleMultiLanguageString;
        // Answering No rejects the value and fires a change event so views redisplay the unchanged
        // setting.
        if (messageCell != null && messageCell.ConfirmationResult == MessageConfirmationResult.OptionNo)
        {
          this.FirePropertyChangedEvent((PropertyAdapterUpdateEventArgs) null);
          return false;
        }
      }
      // Only enabling is checked: on a block without LowLatency support that is a data block
      // currently marked unlinked, the value is flagged ObjectInvalid.
      if (enableLowLatency && !BlockBL.IsLowLatencySupported() && BlockBL is IDataBlock && (bool) UnlinkedPropertyAdapter.PropertyValue)
      {
        SetErrorInfo(errorInfo, ErrorState.ObjectInvalid, (string) null);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns false when there is no errorInfo to fill; a null description leaves any existing
    /// description in place.
    /// </summary>
    internal static bool SetErrorInfo(IErrorInfo errInfo, ErrorState errState, string errDescr = null)
    {
      if (errInfo == null)
        return false;
      errInfo.ErrorState = errState;
      if (errDescr != null)
        errInfo.ErrorDescription = errDescr;
      return true;
    }

    /// <summary>
    /// Example: the block has LowLatency and inputValue is false, so the warning is required; a
    /// value equal to the current state, or import mode, shows nothing.
    /// </summary>
    private bool MessageBoxRequired(bool inputValue)
    {
      if (IsImportMode)
        return false;
      if (BlockBL.Has(ResourceType.LowLatency) == inputValue)
        return false;
      return true;
    }

    private void RegisterEvents(bool register)
    {
      if (register)
      {
        if (UnlinkedPropertyAdapter != null)
          UnlinkedPropertyAdapter.PropertyChanged += UnlinkedPropertyAdapter_PropertyChanged;
      }
      else if (UnlinkedPropertyAdapter != null)
        UnlinkedPropertyAdapter.PropertyChanged -= UnlinkedPropertyAdapter_PropertyChanged;
    }

    /// <summary>
    /// When the Unlinked flag reads true, LowLatency is switched off through the command path; the
    /// change event fires in every case so views refresh.
    /// </summary>
    private void UnlinkedPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      if ((bool) UnlinkedPropertyAdapter.PropertyValue)
        this.PropertyValue = (object) false;
      this.FirePropertyChangedEvent((PropertyAdapterUpdateEventArgs) null);
    }

    /// <summary>
    /// Outside import mode this always passes; in import mode it passes only if the block supports
    /// LowLatency and is not unlinked, and a missing Unlinked adapter counts as linked.
    /// </summary>
    private bool CheckValueOpns()
    {
      bool isUnlinked = false;
      if (UnlinkedPropertyAdapter != null)
        isUnlinked = (bool) UnlinkedPropertyAdapter.PropertyValue;
      return !IsImportMode || !(!BlockBL.IsLowLatencySupported() | isUnlinked);
    }

    /// <summary>
    /// The default is off, so this is true exactly when the block lacks the LowLatency resource.
    /// </summary>
    public bool IsDefaultValue
    {
      get
      {
        return !(bool) PropertyValue;
      }
    }
  }
}
