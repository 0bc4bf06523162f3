/*
 * Exposes a block's OnlySymbolicAccess flag as an editable property, either as a bool or as a
 * BlockAccess value depending on the type passed to the constructor. Editability comes from
 * GetReadonlyProperty, which is evaluated into AttributeReadOnly at construction and again on each
 * ReadOnly read, together with block language, protection, software unit, environment and the
 * fail-safe classifier. Writes pass through the working context's command processor. ValidateValue
 * splits by PLC kind: plus PLCs may ask the user to confirm, while classic PLCs refuse switching
 * to symbolic access. While handlers are attached, the adapter listens for software-unit
 * master-copy changes and re-fires PropertyChanged.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockHandling.Core.DOL.External.ProgramUnits;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.ProgramCode.Acessors.IECPL.OpennessInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using AdapterPropertyChangedReason = Siemens.Automation.Basics.DataBinding.PropertyChangedReason;
using DlcLocater = Siemens.Welrator.Lang.Toolbox.DlcLocater;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using MessageConfirmationResult = Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// IECPLObject, CoreObject, WorkingContext, AttributeName and InstanceReadOnly are inherited from
  /// PropertyAdapterCommon.
  /// </summary>
  internal sealed class PropertyAdapterOnlySymbolicAccess : PropertyAdapterCommon, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue
  {
    /// <summary>
    /// Exposed value type: typeof(BlockAccess) makes PropertyValue return the enum, and any other
    /// type returns the raw bool; it also selects TypeConverter and TypeEditor.
    /// </summary>
    private readonly Type m_Type;
    /// <summary>
    /// Optional attribute-set type whose Name extends the access prefix in IsAccessValid; when it
    /// is null, only the bare prefix is accepted.
    /// </summary>
    private readonly Type m_AttributeSetType;
    private string m_AccessPrefix;
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
    /// <summary>
    /// Handle for the master-copy notification, non-null only while subscribed.
    /// </summary>
    private IDisposable m_Subsription;

    private IBlock BlockBL
    {
      get
      {
        return (IBlock) IECPLObject;
      }
    }

    private bool OnlySymbolicAccess
    {
      get
      {
        return this.BlockBL.OnlySymbolicAccess;
      }
    }

    public PropertyAdapterOnlySymbolicAccess(ICoreObject coreBlock, Type attributeSetType, string attributeName, Type type)
      : base(coreBlock, attributeName, false)
    {
      this.m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
      this.m_Type = type;
      this.m_AttributeSetType = attributeSetType;
      // AttributeReadOnly is computed only once here; later block changes are seen by ReadOnly,
      // which re-runs GetReadonlyProperty on each read.
      base.AttributeReadOnly = this.GetReadonlyProperty();
    }

    public void SetValueWithoutCommand(object value)
    {
      ((IPropertyDirectAccess) this.IECPLObject).SetValueWithoutCommand(this.AttributeName, value);
    }

    public bool ReadOnly
    {
      get
      {
        // Block-level restrictions come first: a declared read-only state, an unsupported object,
        // DB or ARRAY_DB languages, and S7_GRAPH blocks already on symbolic access are read-only
        // whatever the instance state.
        if (this.GetReadonlyProperty() || !PropertyAdapterCommonBase.IsSupported(IECPLObject))
          return true;
        IBlockBase block = BlockBL;
        if (block.Language == ProgrammingLanguage.DB || block.Language == ProgrammingLanguage.ARRAY_DB || (block.Language == ProgrammingLanguage.S7_GRAPH && this.OnlySymbolicAccess))
          return true;
        // The non-short-circuit | evaluates both sides; the environment checks below run only when
        // neither the instance nor the block forbids changes.
        bool propertyReadOnly = base.InstanceReadOnly | !block.ArePropertiesModifyable;
        if (!propertyReadOnly)
        {
          if (this.CoreObject.Context.IsReadOnly)
            return true;
          if (this.CoreObject.Context.EnvironmentType == EnvironmentType.OpennessApi || this.CoreObject.Context.EnvironmentType == EnvironmentType.OpennessApiReadOnly)
            return true;
          // A classifier reporting IsOptimizedAccessReadOnly also sets InstanceReadOnly, which
          // makes Enable return false from then on.
          if (this.FailSafeClassifier != null && this.FailSafeClassifier.HasDomainProperty(this.CoreObject, "IsOptimizedAccessReadOnly") == ClassifierResult.Valid)
          {
            this.InstanceReadOnly = true;
            return true;
          }
        }
        return propertyReadOnly;
      }
    }

    public object TypeEditor
    {
      get
      {
        return TypeDescriptor.GetEditor(this.m_Type, typeof (UITypeEditor));
      }
    }

    public object PropertyValue
    {
      get
      {
        if (this.m_Type == typeof (BlockAccess))
          return this.OnlySymbolicAccess ? BlockAccess.SymbolicAccess : BlockAccess.StandardAccess;
        return this.OnlySymbolicAccess;
      }
      set
      {
        // Writes to a read-only adapter are dropped silently; others run as a set-property command
        // with this block's core object as the affected object.
        if (this.ReadOnly)
          return;
        ((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(this.WorkingContext).ExecuteSetPropertyCommand((IPropertyAdapter) this, value, (IList) new List<ICoreObject>() { this.CoreObject });
      }
    }

    public TypeConverter TypeConverter
    {
      get
      {
        return TypeDescriptor.GetConverter(this.m_Type);
      }
    }

    public object PropertyOwner
    {
      get
      {
        return (object) this.CoreObject;
      }
    }

    public Type PropertyType
    {
      get
      {
        return this.m_Type;
      }
    }

    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    public string PropertyName
    {
      get
      {
        return this.AttributeName;
      }
    }

    public bool Enable
    {
      get
      {
        // Enable covers protection and ownership rather than access state: know-how protection,
        // locked library instances, classic PLCs, a non-default software unit and BRIVOBEX typed
        // data blocks each disable the property before InstanceReadOnly is consulted.
        IIECPLObject iecplObject = this.IECPLObject;
        if (iecplObject.IsKnowHowProtected)
        {
          IDataBlock dataBlock = iecplObject as IDataBlock;
          // A know-how-protected block is disabled unless its protection is unlocked. This applies
          // to non-data blocks, data blocks without source library info, and library,
          // instance-property or BRIVOBEX typed data blocks.
          if ((dataBlock == null || dataBlock.SourceLibraryInfo == null || dataBlock.DatablockType.Type == DatablockType.SourceLibraryBlockProperties || dataBlock.DatablockType.Type == DatablockType.TypedDatablockByInstanceProperties || dataBlock.DatablockType.Type == DatablockType.S7BRIVOBEXTypedDatablockByInstanceProperties) && !((IBlockInternal) iecplObject).CurrentProtectionState.IsUnlocked)
            return false;
        }
        if (iecplObject.IsLockedInstanceOfLibraryUserType || this.IECPLObject.PLC.IsClassicPLC)
          return false;
        // A block without a code element or unit counts as being in the default unit.
        ISwUnit unit = iecplObject.UnitCodeElement?.Unit;
        if (unit != null && !unit.IsDefaultUnit)
          return false;
        if (IECPLObject is IDataBlock brivobexDataBlock && brivobexDataBlock.Technology == DataBlockTechnology.BRIVOBEX && brivobexDataBlock.Language == ProgrammingLanguage.BRIVOBEX && brivobexDataBlock.DatablockType.Type == DatablockType.S7BRIVOBEXTypedDatablockByInstanceProperties)
        {
          return false;
        }
        return !base.InstanceReadOnly;
      }
    }

    public object GetService(Type serviceType)
    {
      if (serviceType == typeof (IPropertyAdapter))
        return (object) this;
      if (serviceType == typeof (IPropertyValidateValue))
        return (object) this;
      return null;
    }

    public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
    {
      EventHandler<PropertyAdapterUpdateEventArgs> propertyChanged = m_PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged((object) this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
    }

    public MultiLanguageString Caption
    {
      get
      {
        return (MultiLanguageString) null;
      }
    }

    /// <summary>
    /// Example: with the default prefix and an attribute-set type named X,
    /// PlcLanguages.BlockLogic.Block.X matches, as does X's full name; without a set type only the
    /// bare prefix matches, and all comparisons are ordinal.
    /// </summary>
    public bool IsAccessValid(string accessPrefix)
    {
      string str = this.m_AccessPrefix;
      if (this.m_AttributeSetType != (Type) null)
        str = str + (object) '.' + this.m_AttributeSetType.Name;
      if (str == accessPrefix)
        return true;
      if (this.m_AttributeSetType == (Type) null)
        return false;
      return accessPrefix == this.m_AttributeSetType.FullName;
    }

    /// <summary>
    /// Unlike the fixed prefix of the LowLatency adapter, this one can be reassigned, which changes
    /// what IsAccessValid accepts.
    /// </summary>
    public string AccessPrefix
    {
      get
      {
        return this.m_AccessPrefix;
      }
      set
      {
        this.m_AccessPrefix = value;
      }
    }

    public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
    {
      messageCell = (IMessageCell) null;
      return true;
    }

    /// <summary>
    /// Fetched anew from the working context on each access; ReadOnly skips the classifier check
    /// when this is null.
    /// </summary>
    private IClassifier FailSafeClassifier
    {
      get
      {
        return ((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance).GetCommonService<IClassifier>(this.WorkingContext);
      }
    }

    /// <summary>
    /// On plus PLCs an OB is read-only once it uses symbolic access and its scope is Instance_DLC
    /// or Instance_LC or its interface is declared Improved; other non-DB blocks are writable; DBs
    /// are read-only when duplicating a typed DB or when library, instance-property or BRIVOBEX
    /// typed. On other PLCs the flag is read-only while access is standard, so it can only be
    /// cleared.
    /// </summary>
    private bool GetReadonlyProperty()
    {
      IBlockBase block = BlockBL;
      VELVOTROInfo plc = block.PLC;
      if (plc.IsPlusPLC)
      {
        if (block.Blocktype == BlockClass.OB)
        {
          bool onlySymbolicAccess = block.OnlySymbolicAccess;
          if (((plc.PlcScope == PlcScope.Instance_DLC || plc.PlcScope == PlcScope.Instance_LC) & onlySymbolicAccess) || onlySymbolicAccess && this.IsOnlySymbolicAccessDeclared())
            return true;
          return false;
        }
        if (block.Blocktype != BlockClass.DB)
          return false;
        DatablockType type = this.IECPLObject.CoreObject.GetAttributeSet<IGeneralDataBlockSourceData>().Type.ToBlockHandlingDatablockType();
        if (type == DatablockType.DuplicateOfATypedDatablock)
          return true;
        if (type == DatablockType.SourceLibraryBlockProperties || type == DatablockType.TypedDatablockByInstanceProperties || type == DatablockType.S7BRIVOBEXTypedDatablockByInstanceProperties)
          return true;
        return false;
      }
      return !block.OnlySymbolicAccess;
    }

    /// <summary>
    /// inputValue must be a boxed bool or the cast throws.
    /// </summary>
    public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      if (!this.IECPLObject.PLC.IsClassicPLC)
        return this.ValidateForPlusPLC(errorInfo, (bool) inputValue);
      return this.ValidateForClassicPLC(errorInfo, (bool) inputValue);
    }

    /// <summary>
    /// The error state is cleared first, so a change that needs no message or is confirmed never
    /// keeps an earlier error.
    /// </summary>
    private bool ValidateForPlusPLC(IErrorInfo errorInfo, bool inputValue)
    {
      (this).SetErrorInfo(errorInfo, ErrorState.None, (string) null);
      if (!PropertyAdapterOnlySymbolicAccess.MessageBoxRequired((IBlock) IECPLObject, inputValue))
        return true;
      string messageboxContent = this.GetMessageboxContent();
      IFeedbackContext defaultContext = (((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance).GetCommonService<IFeedbackService>(this.WorkingContext)).DefaultContext;
      // The feedback title is saved and restored so the message shows under OnlySymbolicAccess
      // without changing the title for later messages.
      MultiLanguageString titleMultiLanguageString = defaultContext.TitleMultiLanguageString;
      defaultContext.SetTitle("OnlySymbolicAccess", typeof (PropertiesNames), (object[]) null);
      IMessageCell messageCell = defaultContext.Log("FeedbackBlocklogic", messageboxContent, DisplayStrategy.AddMessageWindow, (MessageCellParameters) null);
      defaultContext.TitleMultiLanguageString = titleMultiLanguageString;
      // Answering No rejects the value and refreshes views so they show the unchanged access mode.
      if (messageCell != null && messageCell.ConfirmationResult == MessageConfirmationResult.OptionNo)
      {
        this.FirePropertyChangedEvent((PropertyAdapterUpdateEventArgs) null);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Re-setting true is rejected and re-setting false is accepted. Switching to true records
    /// BL_OPTIMIZED_BLOCK_NOT_SUPPORTED and fires a TargetValue update so bound views revert, while
    /// switching to false passes.
    /// </summary>
    private bool ValidateForClassicPLC(IErrorInfo errorInfo, bool inputValue)
    {
      if (this.OnlySymbolicAccess == inputValue)
      {
        if (inputValue)
          return false;
        return true;
      }
      if (inputValue)
      {
        (this).SetErrorInfo(errorInfo, "BL_OPTIMIZED_BLOCK_NOT_SUPPORTED", new object[0]);
        PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs(AdapterPropertyChangedReason.TargetValue, true, true);
        this.FirePropertyChangedEvent(eventArgs);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Chooses the resource key from block type and current access. Example: an FC already on
    /// symbolic access gets ChangeBlockAccessWarning3, and a standard non-instance DB gets
    /// ChangeBlockAccessInfo2; a symbolic non-instance DB and unlisted block types keep the empty
    /// string.
    /// </summary>
    private string GetMessageboxContent()
    {
      string messageboxContent = string.Empty;
      switch (this.IECPLObject.Blocktype)
      {
        case BlockClass.FC:
          if (this.OnlySymbolicAccess)
          {
            messageboxContent = "ChangeBlockAccessWarning3";
            break;
          }
          messageboxContent = "ChangeBlockAccessWarning2";
          break;
        case BlockClass.DB:
          if (this.OnlySymbolicAccess)
          {
            if ((this.IECPLObject as IDataBlock).DatablockType.Type == DatablockType.InstanceDatablock)
            {
              messageboxContent = "ChangeBlockAccessWarning3";
              break;
            }
            break;
          }
          if ((this.IECPLObject as IDataBlock).DatablockType.Type == DatablockType.InstanceDatablock)
            messageboxContent = "ChangeBlockAccessWarning2";
          else
            messageboxContent = "ChangeBlockAccessInfo2";
          break;
        case BlockClass.FB:
          messageboxContent = "ChangeBlockAccessInfo2";
          break;
        case BlockClass.OB:
          messageboxContent = "ChangeBlockAccessInfo1";
          break;
      }
      return messageboxContent;
    }

    /// <summary>
    /// No message without a default feedback context or when the value would not change. Leaving
    /// symbolic access on an FB, or on a free-programmed or array DB, proceeds silently; every
    /// other change asks.
    /// </summary>
    private static bool MessageBoxRequired(IBlockBase bl, bool inputValue)
    {
      if (bl.PLC.Services.Feedback.DefaultContext == null)
        return false;
      if (bl.OnlySymbolicAccess == inputValue)
        return false;
      if (bl.OnlySymbolicAccess)
      {
        if (bl.Blocktype == BlockClass.FB)
          return false;
        if (bl is IDataBlock dataBlock && (dataBlock.DatablockType.Type == DatablockType.FreeProgrammedDatablock || dataBlock.DatablockType.Type == DatablockType.ArrayDatablock))
          return false;
      }
      return true;
    }

    /// <summary>
    /// True only when the OB type lists exactly one interface type and its typename equals
    /// Improved, compared case-sensitively; an unknown OB type gives false.
    /// </summary>
    private bool IsOnlySymbolicAccessDeclared()
    {
      IOBType obType = OBEventUtil.GetOBType(this.IECPLObject);
      if (obType != null && obType.OBInterfaceTypes.Count == 1)
        return obType.OBInterfaceTypes[0].typename.Equals("Improved");
      return false;
    }

    /// <summary>
    /// Adding subscribes on demand, and removing unsubscribes only after the last handler is gone,
    /// so one notification subscription serves all handlers.
    /// </summary>
    public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        this.m_PropertyChanged += value;
        this.SubscribeIfNecessary();
      }
      remove
      {
        this.m_PropertyChanged -= value;
        this.UnsubscribeIfNecessary();
      }
    }

    /// <summary>
    /// Without a unit manager no subscription is made, and the next added handler tries again.
    /// </summary>
    private void SubscribeIfNecessary()
    {
      if (this.m_Subsription != null)
        return;
      ISwUnitManager unitManager = this.IECPLObject.PLC.UnitManager;
      if (unitManager == null)
        return;
      this.m_Subsription = ((ISplSwUnitManager) unitManager).NotificationProvider.Subscribe(NotificationType.OnMasterCopyChanged, SplSwUnitChangeType.MasterCopyChanged, new Action<SplSwUnitEventArgs>(this.NotificationHandler));
    }

    private void UnsubscribeIfNecessary()
    {
      // The subscription is kept while any handler remains attached.
      if (this.m_PropertyChanged != null)
        return;
      this.m_Subsription?.Dispose();
      this.m_Subsription = (IDisposable) null;
    }

    /// <summary>
    /// Every master-copy notification just triggers a visualization refresh; its arguments are not
    /// examined.
    /// </summary>
    private void NotificationHandler(SplSwUnitEventArgs obj)
    {
      this.FirePropertyChangedEvent((PropertyAdapterUpdateEventArgs) null);
    }
  }
}
