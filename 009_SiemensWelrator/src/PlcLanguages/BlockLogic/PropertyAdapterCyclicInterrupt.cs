using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.DomainModel;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Interface;
using Siemens.Welrator.Lang.Interface.Registry;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Symbols;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{

  #region Property Adapter for block attributes of timer type

  /// <summary>
  /// Editable adapter for a cyclic interrupt's cycle time or phase shift. The UI value is Decimal
  /// in milliseconds or Int32 in the model's own unit, and it is checked against the range and step
  /// defined for the block type.
  /// </summary>
  internal class PropertyAdapterCyclicInterrupt : PropertyAdapterCommon, IPropertyAdapterExtend, IValidateOnCompile, IPropertyValidateValue
  {
    #region Fields

    private readonly IIecplFacade m_IecplFacade;
    private readonly ICoreExtensionFacade m_CoreExtensionFacade;
    private readonly Type m_Type;
    protected String m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";
    private IPropertyAdapter m_PaMin;
    private IPropertyAdapter m_PaMax;
    protected readonly TimeUnit m_TimeUnit;
    private MultiLanguageString m_Caption = null;

    #endregion

    #region Constructor

    public PropertyAdapterCyclicInterrupt(ICoreObject coreObject, String attributeName, TimeUnit timeUnitUi,
      bool readOnly, IIecplFacade iecplFacade, ICoreExtensionFacade coreExtensionFacade)
      : base(coreObject, attributeName, readOnly)
    {
      m_TimeUnit = timeUnitUi;
      m_IecplFacade = iecplFacade;
      m_CoreExtensionFacade = coreExtensionFacade;

      // Milliseconds are shown as decimals because the stored value is finer. Other units map
      // straight to integers.
      if (timeUnitUi == TimeUnit.Milliseconds)
      {
        m_Type = typeof(Decimal);
      }
      else
      {
        m_Type = typeof(Int32);
      }
    }

    #endregion

    #region IPropertyAdapter Members

    /// <summary>
    /// Define / Release PropertyChanged event 
    /// </summary>
    /// <see mref="IPropertyAdapter.PropertyChanged"/> 
    public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        if (value != null)
        {
          // Min and max reference adapters are looked up on every add and subscribed again, so
          // their change handlers may be registered more than once.
          base.PropertyChanged += value;

          // The concrete block type has a minref and/or maxref max property
          OBAttribute attr;
          // A change to a referenced min or max property changes the allowed range, so this
          // property's display is refreshed too.
          if(GetOBAttribute(IECPLObject, AttributeName, out attr))
          {
            if (attr.minref != null)
            {
              IPropertyContainer pc = (IPropertyContainer)((IServiceProvider)CoreObject).GetService(typeof(IPropertyContainer));
              m_PaMin = pc[attr.minref];                
              if (m_PaMin != null)
              {
                m_PaMin.PropertyChanged += PaMinPropertyChanged;
              }
            }
            if (attr.maxref != null)
            {
              IPropertyContainer pc = (IPropertyContainer)((IServiceProvider)CoreObject).GetService(typeof(IPropertyContainer));
              m_PaMax = pc[attr.maxref];
              if (m_PaMax != null)
              {
                m_PaMax.PropertyChanged += PaMaxPropertyChanged;
              }
            }
          }
        }
      }
      remove
      {
        // Unsubscribes the min and max handlers on any removal, even while other handlers of this
        // adapter remain.
        base.PropertyChanged -= value;
        if(m_PaMin != null)
        {
          m_PaMin.PropertyChanged -= PaMinPropertyChanged;
        }
        if (m_PaMax != null)
        {
          m_PaMax.PropertyChanged -= PaMaxPropertyChanged;
        }
      }
    }

    private void PaMinPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      FirePropertyChangedEvent();
    }

    private void PaMaxPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      FirePropertyChangedEvent();
    }


    /// <summary>
    /// Set property value without fire property changed event
    /// </summary>
    /// <param name="value">property value</param>
    /// <see mref="IPropertyAdapter.SetValueWithoutCommand"/> 
    public virtual void SetValueWithoutCommand(Object value)
    {
      ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(AttributeName, value);
    }

    /// <summary>
    /// Indicate whether the block attribute property in property view is readonly
    /// </summary>
    /// <returns>readonly</returns>
    /// <see mref="IPropertyAdapter.ReadOnly"/> 
    public virtual bool ReadOnly
    {
      get
      {
        // Order matters: a disabled adapter is always read-only. Only instance-editable adapters
        // are also checked for a read-only context, the cross-reference library or add-in start.
        if (!Enable)
          return true;
        else if (AttributeReadOnly)
        {
          return AttributeReadOnly;
        }
        else if (!InstanceReadOnly)
        {
          if (CoreObject.Context.IsReadOnly)
          {
            return true;
          }
          if (CoreObject.Context.EnvironmentType == EnvironmentType.XrefLibrary ||
              CoreObject.Context.EnvironmentType == EnvironmentType.AddInStart)
          {
            return true;
          }
        }
        return InstanceReadOnly;
      }
    }

    /// <summary>
    /// The type editor of block attirbute property in property view
    /// </summary>
    /// <returns>type editor</returns>
    /// <see mref="IPropertyAdapter.TypeEditor"/> 
    public Object TypeEditor
    {
      get { return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor)); }
    }

    /// <summary>
    /// Converts a UI value in ms to the stored unit. For example 2.5 ms becomes 2500, and any
    /// fraction below 1/1000 ms is truncated by the int cast. Other units pass through unchanged.
    /// </summary>
    public object GetCyclicTimeSetValue(object value)
    {
      if (m_TimeUnit == TimeUnit.Milliseconds)
        return (int)((decimal)value * 1000);
      else
        return value;
    }

    public object GetPhaseOffsetSetValue(object value)
    {
      if (m_TimeUnit == TimeUnit.Milliseconds)
        return (int)((decimal)value * 1000);
      else
        return value;
    }

    /// <summary>
    /// Gets or sets the value of the property
    /// </summary>
    /// <returns>the property value</returns>
    /// <see mref="IPropertyAdapter.PropertyValue"/> 
    public virtual Object PropertyValue
    {
      get
      {
        IOBEventManager evts = InternalUtilities.GetLanguageService<IOBEventManager>(IECPLObject);
        if (evts == null)
        {
          return null;
        }

        ICoreObject[] obs = evts.GetEvents(CoreObject, CyclicInterruptEventData.FullName);
        // Anything other than exactly one cyclic interrupt event shows 0, while a missing event
        // manager shows null.
        if (obs == null ||
            obs.Length != 1) // only cylic interrupts are suported currently in BRIVOBEX!
        {
          return 0;
        }

        object ret = null;
        // The unit conversion is done by OBEventUtilities; this only picks the displayed type so
        // it matches m_Type.
        switch (AttributeName)
        {
          case CyclicInterruptEventData.CyclicTime:
            if (m_TimeUnit == TimeUnit.Milliseconds)
            {
              ret = (decimal)OBEventUtilities.GetCyclicTime(obs[0], m_TimeUnit);
              break;
            }
            ret = (Int32)OBEventUtilities.GetCyclicTime(obs[0], m_TimeUnit);
            break;
          case CyclicInterruptEventData.PhaseShift:
            if (m_TimeUnit== TimeUnit.Milliseconds)
            {
              ret = (decimal)OBEventUtilities.GetPhaseShift(obs[0], m_TimeUnit);
              break;
            }
            ret = (Int32)OBEventUtilities.GetPhaseShift(obs[0], m_TimeUnit);
            break;
          default:
            ret = "n.a.";
            break;
        }
        return ret;
      }

      set
      {
        object oNewValue = value;
        // Only cycle time and phase shift are converted; any other attribute is passed to the
        // command unconverted.
        if (AttributeName == CyclicInterruptEventData.PhaseShift)
        {
          oNewValue = GetPhaseOffsetSetValue(value);
        }
        if (AttributeName == CyclicInterruptEventData.CyclicTime)
        {
          oNewValue = GetCyclicTimeSetValue(value);
        }
        CommandProcessor.ExecuteSetPropertyCommand(this, oNewValue, new List<ICoreObject>() { CoreObject });
      }
    }
    /// <summary>
    /// Gets a convertter, used to convert the block attribute property into its
    /// String representation in the property view in a pure textual representation
    /// </summary>
    /// <returns>the used type converter</returns>
    /// <see mref="IPropertyAdapter.TypeConverter"/> 
    public TypeConverter TypeConverter
    {
      // In Openness mode a decimal converter and int type are reported instead of the
      // unit-dependent type.
      get
      {
        // Workaround: type not nullable
        if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
        {
          return TypeDescriptor.GetConverter(typeof(decimal));
        }

        return TypeDescriptor.GetConverter(m_Type);
      }
    }
    /// <summary>
    /// Gets the property owner
    /// </summary>
    /// <see mref="IPropertyAdapter.PropertyOwner"/> 
    public Object PropertyOwner
    {
      get { return CoreObject; }
    }
    /// <summary>
    /// Gets the property type of block attribute property.
    /// </summary>
    /// <see mref="IPropertyAdapter.PropertyType"/> 
    public Type PropertyType
    {
      get
      {
        // Workaround: type not nullable
        if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
        {
          return typeof(int);
        }

        return m_Type;
      }
    }
    /// <summary>
    /// Move the related property to the specific category in property view.
    /// </summary>
    /// <see mref="IPropertyAdapter.Browsable"/> 
    public Boolean Browsable
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets the name of the block attribute property
    /// </summary>
    /// <see mref="IPropertyAdapter.PropertyName"/> 
    public String PropertyName
    {
      get
      {
        return AttributeName;
      }
    }

    /// <summary>
    /// Indicates whether this property can be edited.
    /// </summary>
    /// <see mref="IPropertyAdapter.Enable()"/> 
    public bool Enable
    {
      get
      {
        // Know-how protection blocks editing only for cyclic interrupt subtypes; system blocks and
        // locked library instances are always blocked.
        if ((IECPLObject.IsKnowHowProtected && OBSubtypes.EqualsCyclicInterrupt(IECPLObject.Subtype)) || IECPLObject.IsSystem)
        {
          return false;
        }
        if (IECPLObject.IsLockedInstanceOfLibraryUserType)
        {
          return false;
        }
        return !InstanceReadOnly;
      }
    }

    /// <summary>
    /// Validate the block attribute property when clicking OK button on block properties dialog
    /// </summary>
    /// <param name="inputValue">the validated value of block attribute property</param>
    /// <param name="typeContext">an interface provides information about a component</param>
    /// <param name="cultureInfo">informations about cultures, such as the mapping between LCID and language</param>
    /// <param name="errorInfo">an interface which provides properties and method about validate error</param>
    /// <returns>true/false</returns>
    public bool ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // Resets the error state first, so a previous failure does not remain when this value
      // passes.
      SetErrorInfo(errorInfo, ErrorState.Valid, null);

      OBAttribute obAttribute = new OBAttribute();

      return DemarkUIOpns(inputValue, CoreObject, AttributeName, errorInfo, ref obAttribute);
    }

    protected virtual Boolean DemarkUIOpns(Object inputValue, ICoreObject coreObject,
      String attributeName, IErrorInfo errorInfo, ref OBAttribute obAttribute)
    {
      // An attribute not defined for the block's subtype is never rejected.
      if (GetOBAttribute(IECPLObject, AttributeName, out obAttribute) == false)
      {
        return true;
      }

      return ValidateAttribute(obAttribute, inputValue, errorInfo);
    }

    protected Boolean ValidateAttribute(OBAttribute obAttribute, Object inputValue, 
      IErrorInfo errorInfo)
    {
      IPropertyContainer pc = ((IServiceProvider)CoreObject).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
      if (pc == null)
      {
        return true;
      }

      // Range and step from the type data are scaled to the ms shown in the UI. These are Int64
      // divisions, so 2500 becomes 2.
      if (m_TimeUnit == TimeUnit.Milliseconds)
      {
        // m_minimum, m_maximum and m_interval for cyclic interrupt are with Milliseconds time unit 
        // itself (not setValue).
        obAttribute.minmax.minimum /= 1000;
        obAttribute.minmax.maximum /= 1000;
        obAttribute.interval /= 1000;
      }

      // A referenced min or max replaces the type value. The referenced value is not scaled to ms,
      // and if the parse fails the bound becomes 0.
      if (obAttribute.minref != null)
      {
        Int64.TryParse(pc[obAttribute.minref].PropertyValue.ToString(), out obAttribute.minmax.minimum);
      }
      if (obAttribute.maxref != null)
      {
        Int64.TryParse(pc[obAttribute.maxref].PropertyValue.ToString(), out obAttribute.minmax.maximum);
      }

      Decimal cur;
      // Input that does not parse as decimal is checked as 0.
      Decimal.TryParse(Convert.ToString(inputValue), out cur);
      Decimal decMininum = obAttribute.minmax.minimum;
      Decimal decMaximum = obAttribute.minmax.maximum;

      // calculate the minimum if min/max ref is used
      decMininum = calculateMinimum(obAttribute, pc, decMininum);

      // Only whole numbers in the displayed unit pass, so for example 1.5 ms is rejected.
      if (cur > decMaximum ||
          cur < decMininum ||
          (cur % Decimal.One) != 0 // values are in milliseconds and multiple of milliseconds/10
                                   // -> only decimal places are not allowed 
        )
      {
        // Returns true even for an out-of-range value; failure is reported only through errorInfo.
        return SetErrorMessage(errorInfo, decMininum, decMaximum);
      }
      String created = GetMenuString("textBoxValueRangeTT", decMininum, decMaximum);
      SetErrorInfo(errorInfo, ErrorState.DefinedByUser, created);

      // Moment only interval for access points attributes is possible.
      if (obAttribute.interval != 0)
      {
        // The step counts from the minimum. For example, with min 1 and step 2 the value 4 fails,
        // because (4-1) % 2 is not 0.
        Decimal res = cur - decMininum;
        // The interval is divided by 1000 again, after the ms scaling above, to get the step used
        // in the check.
        Decimal decInterval = obAttribute.interval / 1000M;
        if (res % decInterval != 0)
        {
          SetErrorInfo(errorInfo, "BL_INVALID_VALUE_INTERVAL", decInterval, decMininum, decMininum + decInterval);
        }
        else
        {
          String fullMsg = GetMenuString("textBoxValueRangeTT", decMininum, decMaximum);
          SetErrorInfo(errorInfo, ErrorState.DefinedByUser, fullMsg);
        }
      }
      return true;
    }

    /// <summary>
    /// Overridable so a derived adapter can derive the minimum from other properties.
    /// </summary>
    protected virtual decimal calculateMinimum(OBAttribute obAttribute, IPropertyContainer pc, decimal decMiniFromXml)
    {
      return decMiniFromXml;
    }

    protected virtual bool SetErrorMessage(IErrorInfo errorInfo, decimal decMininum, decimal decMaximum)
    {
      SetErrorInfo(errorInfo, "BL_INVALID_VALUE_RANGE", decMininum, decMaximum);
      return true;
    }

    #endregion

    #region IServiceProvider Members

    /// <summary>
    /// returns an object that provides support for field list editors
    /// </summary>
    /// <param name="serviceType">the data type of service object</param>
    /// <returns>An object that is a service provider</returns>
    /// <see mref="IServiceProvider.GetService"/> 
    public virtual Object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }
      return null;
    }

    #endregion

    #region IPropertyAdapterExtend Members

    public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
    {
      CommonFirePropertyChangedEvent(eventArgs ?? VisualizationChangedUpdateArgs);
    }

    /// <summary>
    /// Gets the caption of the property adapter.
    /// </summary>
    public MultiLanguageString Caption
    {
      get
      {
        if (m_Caption == null)
        {
          m_Caption = new MultiLanguageString("PropertyAttribute" + AttributeName, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService");
        }
        return m_Caption;
      }
    }
    /// <summary>
    /// Indicate whether the property adapter is valid for connection or not
    /// </summary>
    /// <param name="accessPrefix">Access prefix of the property adapter</param>
    public bool IsAccessValid(string accessPrefix)
    {
      return true;
    }
    /// <summary>
    /// Gets or sets the access prefix of the property adapter.
    /// </summary>
    public String AccessPrefix
    {
      get { return m_AccessPrefix; }
      set { m_AccessPrefix = value; }
    }

    /// <summary>
    /// Validate the block attribute property when cilck OK button on block properties dialog
    /// </summary>
    /// <param name="feedbackContext">an interface which provides functions about error feed back server </param>
    /// <param name="messageCell">error message</param>
    /// <returns>true/false</returns>
    public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
    {
      messageCell = null;

      LocalErrorInfo localErrorInfo = new LocalErrorInfo();
      // Checks the stored value with the UI rules. Only an Invalid state fails compilation;
      // DefinedByUser hints do not.
      ValidateValue(PropertyValue, null, null, localErrorInfo);

      if (localErrorInfo.ErrorState == ErrorState.Invalid)
      {
        if (feedbackContext != null)
        {
          NameObjectCollection parameters = new NameObjectCollection();
          parameters.Add("PropertyName", AttributeName);
          // The logged message carries a command that opens the editor's properties dialog for
          // this block, so the user can navigate to the setting.
          MessageCellParameters additionalReferences = new MessageCellParameters(new CommandLocationNavigator(
                CommandProcessor.CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog",
                new ICoreObject[] { CoreObject }, parameters)), Caption,
                MultiLanguageErrorInfo ?? (MultiLanguageString)localErrorInfo.ErrorDescription);

          messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", default(DisplayStrategy), additionalReferences);
        }
        return false;
      }

      return true;
    }

    #endregion
    #region Properties

    protected override IIECPLObject IECPLObject
    {
      get
      {
        // Resolved through the facade on each access instead of being cached.
        return m_IecplFacade.GetIECPLObject(CoreObject);
      }
    }

    protected override ICommandProcessor CommandProcessor
    {
      get
      {
        return m_CoreExtensionFacade.GetCommonService<ICommandProcessor>(CoreObject);
      }
    }

    #endregion

    #region Helper methods
    internal static Boolean GetOBAttribute(IIECPLObject obInstance, String attributeName,
      out OBAttribute obattribute)
    {
      if(obInstance == null)
        throw new ArgumentNullException("obInstance");

      // The subtype prefix up to the first dot is dropped to get the key for the type table; a
      // subtype without a dot is used whole.
      String obSubtype = GetObSubtype(obInstance);

      var obTypes = obInstance.PLC.MDD.OBTypes;

      List<OBAttribute> theList = null;

      // A missing type table or subtype is treated like an empty attribute list, so the method
      // returns false.
      var theObType = obTypes?[obSubtype];
      if (theObType != null)
      {
        theList = theObType.OBAttributes;
      }

      theList = theList ?? new List<OBAttribute>(0);
      for (Int32 i = 0; i < theList.Count; i++)
      {
        if(theList[i].name == attributeName)
        {
          obattribute = theList[i];
          return true;
        }
      }

      // The out value is a default attribute whenever the name is not found.
      obattribute = new OBAttribute();
      return false;
    }

    private static String GetObSubtype(IIECPLObject obInstance)
    {
      String subtype = obInstance.Subtype;
      return subtype.Substring(subtype.IndexOf('.') + 1);
    }
    #endregion
  }
  #endregion

}
