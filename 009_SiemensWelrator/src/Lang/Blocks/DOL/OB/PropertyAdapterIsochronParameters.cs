/*
 * Exposes the isochronous settings of a synchronous-cycle OB (application cycle, delay time,
 * automatic minimum, distributed I/O name and number, application cycle time) through one
 * property-adapter class, where each instance serves the single attribute name it was built with.
 * Reads go through PropertyValue, which switches on that name and takes values from the block's OB
 * event data, its event manager, its expando attributes or the io-system carrier data. Writes go
 * through the command processor, or through IPropertyDirectAccess on the block when no command is
 * wanted. The class is also its own TypeConverter: it offers the block's application cycles
 * divided by 1000 as standard values and checks a chosen value against that same list. All
 * IsochronDelayTime behaviour is forwarded to a PropertyAdapterIsochronDelayTime created in the
 * constructor, and the data-exchange members Name, Access and WritePublicationProvider accept both
 * the short name and the name carrying the access prefix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Tia.HardwareSubModel;
using Siemens.Welrator.Lang.Blocks.DOL.OB.Synchronous;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using PublicationProvider = Siemens.Welrator.PlcLanguages.BlockLogic.PublicationProvider;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Blocks.DOL.OB
{
    /// <summary>
    /// Property adapter for one isochronous attribute of an OB, chosen by the attribute name given
    /// to the constructor; it derives from PropertyAdapterCommonBase so it can act as the
    /// TypeConverter it returns from its TypeConverter property.
    /// </summary>
    internal sealed class PropertyAdapterIsochronParameters : PropertyAdapterCommonBase, IIecplPropertyAdapter, IPropertyAdapterExtend, IAttributeSimple,
        IPropertyAdapter, IServiceProvider, IValidateOnCompile, IPropertyValidateValue, IDynamicAttribute, IAttributePropertyAdapter, IAttribute,
        IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributeServiceProvider, IAttributeDataExchangeService, IAttributeService,
        IDataExchangeTypeConverter
    {
        /// <summary>
        /// Read-only flag that can change at run time through IIecplPropertyAdapter.SetReadOnly; it
        /// is kept apart from m_AttributeReadOnly, which is fixed at construction, and ReadOnly
        /// honours either one.
        /// </summary>
        private bool m_ReadOnly;
        /// <summary>
        /// Cache for Caption; it stays null until Caption is first read.
        /// </summary>
        private MultiLanguageString m_Caption;
        /// <summary>
        /// Event for propertygrid to listen.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
        /// <summary>
        /// Block whose attribute is exposed; it also supplies the working context, the PLC scope
        /// and the subtype checks.
        /// </summary>
        private readonly IBlock m_Block;
        private readonly Type m_Type;
        /// <summary>
        /// Attribute this instance serves, in its short form such as "IsochronApplicationCycle";
        /// every switch in the class keys on it.
        /// </summary>
        private readonly string m_AttributeName;
        private readonly bool m_AttributeReadOnly;
        /// <summary>
        /// Companion adapter that PropertyValue, ReadOnly, PropertyType, ValidateValue,
        /// IsDynamicAttribute, Name and WritePublicationProvider consult when the attribute is
        /// IsochronDelayTime.
        /// </summary>
        private readonly PropertyAdapterIsochronDelayTime m_propertyAdapterIsochronDelayTime;
        private TypeConverter m_TypeConverter;
        /// <summary>
        /// Prefix joined to the attribute name with a dot to form DynamicAttributeNameWithPrefix;
        /// its default matches the prefixed case labels in IsDynamicAttribute, Name and
        /// GetPropertyAdapterName.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";

        /// <summary>
        /// Property adapter constructor. Works with Openness needing some additional attributes when creating an instance.
        /// </summary>
        /// <param name="block">BlockLogic object this dynamic attribute belongs to.</param>
        /// <param name="attributeName">Name which will get value when getting property.</param>
        /// <param name="type">Value type for this property.</param>
        /// <param name="readOnly">If true property is readonly, otherwise usual setting stands.</param>
        public PropertyAdapterIsochronParameters(IBlock block, string attributeName, Type type, bool readOnly)
        {
            m_Block = block;
            m_AttributeName = attributeName;
            m_Type = type;
            m_AttributeReadOnly = readOnly;
            // Every instance builds its own delay-time adapter on the same block as a uint
            // attribute, whichever attribute this instance serves, so the delay-time cases below
            // always have an adapter to forward to.
            m_propertyAdapterIsochronDelayTime = new PropertyAdapterIsochronDelayTime(m_Block, "IsochronDelayTime", typeof(uint), m_ReadOnly);
        }

        /// <summary>
        /// Resolved again from the block's CoreObject on each access rather than stored, so it
        /// reflects the block's current core object.
        /// </summary>
        private IWorkingContext WorkingContext => m_Block.CoreObject.GetWorkingContext();

        private IIECPLObject IECPLObject => m_Block;

        public bool IsAccessValid(string accessPrefix)
        {
            // string.CompareTo is a culture-sensitive comparison; a result of zero means the given
            // prefix equals the configured one.
            return m_AccessPrefix.CompareTo(accessPrefix) == 0;
        }

        public string AccessPrefix
        {
            get => m_AccessPrefix;
            set => m_AccessPrefix = value;
        }

        private string AttributeName => m_AttributeName;

        /// <summary>
        /// Standard values exist only when the block reports at least one application cycle, which
        /// keeps an empty drop-down from being offered.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            List<float> cycleList = OBEventUtil.GetApplicationCycles(m_Block);

            if (cycleList.Count == 0)
            {
                return false;
            }

            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<float> cycleList = OBEventUtil.GetApplicationCycles(m_Block);
            List<MultiLanguageString> standardValues = new List<MultiLanguageString>();

            foreach (float value in cycleList)
            {
                // Each cycle is divided by 1000 and formatted with the current culture; for
                // example cycles 1000 and 2500 become the entries "1" and "2.5", the same scaling
                // ValidateValue applies before comparing.
                standardValues.Add((value / 1000f).ToString());
            }

            return new StandardValuesCollection(standardValues);
        }

        public override bool CanConvertTo(ITypeDescriptorContext? context, Type destinationType)
        {
            // Conversion is allowed only to string, float, double, uint and bool; any other target
            // type is refused.
            if (destinationType == typeof(string)
                || destinationType == typeof(float)
                || destinationType == typeof(double)
                || destinationType == typeof(uint)
                || destinationType == typeof(bool))
            {
                return true;
            }
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        {
            // Any source type is accepted because ConvertFrom hands the value back unchanged; the
            // actual parsing and range check happen in ValidateValue.
            return true;
        }

        public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
        {
            // A null value converts to null before the helper is reached.
            if (value == null)
                return null;

            // The helper receives the value together with a fallback that performs the base
            // TypeConverter's conversion to string.
            object? val = PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, (tmpContext, tmpCulture, tmpValue, tmpDestType) =>
            {
                return base.ConvertTo(tmpContext, tmpCulture, tmpValue, typeof(string));
            });
            return val;
        }

        public override object ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
        {
            return value;
        }

        /// <summary>
        /// If any simple attribute changes this function needs to be called so
        /// all registered customers can get informed that they need to update
        /// there representatation to the current attribute value.
        /// </summary>
        /// <param name="eventArgs">OPTIONAL. Additional propertyadapter upadate information.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs? eventArgs = null)
        {
            // Subscribers are invoked only when at least one is registered; a null eventArgs falls
            // back to the shared VisualizationChangedUpdateArgs.
            if (m_PropertyChangedEvent != null)
            {
                m_PropertyChangedEvent(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }

        /// <summary>
        /// Caption to get from the localization resources.
        /// </summary>
        public MultiLanguageString Caption =>
            m_Caption ?? (m_Caption = new MultiLanguageString("PropertyAttribute" + m_AttributeName, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService").ToString());

        /// <summary>
        /// Validate input value before any operation.
        /// </summary>
        /// <param name="feedbackContext">In case of error this is used to write text into the error list.</param>
        /// <param name="messageCell">IMessageCell pointing to the error occured.</param>
        /// <returns>True if valid, false if not.</returns>
        public bool ValidateOnCompile(IFeedbackContext? feedbackContext, out IMessageCell messageCell)
        {
            // messageCell remains null on success and whenever no feedback context is supplied.
            messageCell = null;

            LocalErrorInfo errorInfo = new LocalErrorInfo();
            // Validates the current stored value rather than a candidate one, using a fresh error
            // info so the state left by an earlier check cannot carry over.
            ValidateValue(PropertyValue, null, null, errorInfo);

            // The decision rests on the state ValidateValue wrote into errorInfo, not on the bool
            // it returns, so a message is logged only when that state is ValueInvalid.
            if (errorInfo.ErrorState == ErrorState.ValueInvalid)
            {
                if (feedbackContext != null)
                {
                    // The property name travels with the command so the opened dialog can locate
                    // this attribute.
                    NameObjectCollection properties = new NameObjectCollection { { "PropertyName", m_AttributeName } };

                    ICoreObject[] selectCoreObjects = [((IBusinessLogicObject)m_Block).CoreObject];
                    // The message carries a navigator that runs the
                    // open-editor-and-show-properties command on this block, the caption as its
                    // title, and MultiLanguageErrorInfo when the base provides one, otherwise the
                    // description ValidateValue recorded.
                    MessageCellParameters messageCellParameters = new MessageCellParameters(
                        new Automation.Basics.Goto.CommandLocationNavigator(
                            WorkingContext.GetCommonService<ICommandProcessor>().CreateCommand(
                                "IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog", selectCoreObjects, properties)),
                        Caption,
                        MultiLanguageErrorInfo ?? errorInfo.ErrorDescription);

                    // Application-cycle failures get their own message id; every other attribute
                    // falls back to the generic validation error.
                    if ("IsochronApplicationCycle" == m_AttributeName)
                    {
                        messageCell = feedbackContext.Log(
                            "FeedbackBlocklogic",
                            "BL_INVALID_ISOCHRONPARAM_APPCYCLE",
                            default(DisplayStrategy),
                            messageCellParameters);
                    }
                    else
                    {
                        messageCell = feedbackContext.Log(
                            "FeedbackBlocklogic",
                            "BL_VALIDATION_ERROR",
                            default(DisplayStrategy),
                            messageCellParameters);
                    }
                }

                // Returns false on an invalid value even when no feedback context was given, so a
                // caller can still detect the failure without a log entry.
                return false;
            }
            return true;
        }

        #region IPropertyAdapter implementation

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // The custom accessors store subscribers in m_PropertyChangedEvent, the delegate that
            // FirePropertyChangedEvent and SetReadOnly invoke.
            add { m_PropertyChangedEvent += value; }
            remove { m_PropertyChangedEvent -= value; }
        }

        public void SetValueWithoutCommand(object value)
        {
            // Writes straight to the block by attribute name, bypassing the command processor used
            // by the PropertyValue setter; when the block does not implement IPropertyDirectAccess
            // the call does nothing.
            if (m_Block is IPropertyDirectAccess directPropAccess)
            {
                directPropAccess.SetValueWithoutCommand(m_AttributeName, value);
            }
        }

        public bool ReadOnly
        {
            get
            {
                // In Openness mode the local flags are ignored: the attribute is read-only only
                // when its prefixed name is an OB-specific attribute and an export or import is
                // running.
                if (IsOpennessModeActive(WorkingContext))
                {
                    return OpnsStaticHelper.OBSpecAttributes(DynamicAttributeNameWithPrefix) && OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext);
                }

                // Outside Openness mode a read-only state from either the constructor or
                // SetReadOnly wins before any lookup is made.
                if (m_AttributeReadOnly || m_ReadOnly)
                {
                    return true;
                }

                // An io-system number of uint.MaxValue makes the attribute read-only, as does a
                // missing CoreObject; note the io-system lookup runs before the CoreObject test.
                if (GetIoSystemNumber(m_Block) == uint.MaxValue || m_Block.CoreObject == null)
                {
                    return true;
                }

                // For IsochronDelayTime the companion adapter decides; every other attribute that
                // gets this far is writable.
                return m_AttributeName == "IsochronDelayTime" && m_propertyAdapterIsochronDelayTime.ReadOnly;
            }
        }

        public object? TypeEditor
        {
            get
            {
                // The editor is looked up for MultiLanguageString whatever PropertyType reports,
                // matching the MultiLanguageString entries GetStandardValues produces.
                return TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor));
            }
        }

        #region HW-Config related stuff

        /// <summary>
        /// Get ConfigObject SyncDomain of an ICoreObject - ioSystem.
        /// </summary>
        /// <param name="ioSystem">Ioh system object to check for a SyncDomain.</param>
        /// <param name="workingContext">Working context to get config services from.</param>
        /// <returns>SyncDomain Config object the ioh system belongs to.</returns>
        /// <exception cref="BlockLogicException">In case of more than 1 SyncDomain assigned.</exception>
        public static IConfigBase? GetSyncDomain(IConfigBase? ioSystem, IWorkingContext workingContext)
        {
            // A null io system gives no sync domain, and so does an io system with no linked sync
            // domain, since the loop below then never runs.
            if (ioSystem == null)
            {
                return null;
            }

            IConfigBase? syncDomain = null;
            IHwcnBasicsFacade hwcnBasics = workingContext.GetCommonService<IHwcnBasicsFacade>();
            IHwcnCoreObjectCollection coreObjects = hwcnBasics.LinkNavigator
                .GetObjects(ioSystem.CoreObject, "LinkNavigator", "GetSyncDomainsExt");

            foreach (ICoreObject coreObject in coreObjects)
            {
                // The count is checked inside the loop, so more than one linked domain throws on
                // the first pass, before any is returned; with exactly one, its config object is
                // returned.
                if (coreObjects.Count > 1)
                {
                    throw new BlockLogicException("Error: number of SyncDomains greater than 1: '" + coreObjects.Count + "'!");
                }

                syncDomain = hwcnBasics.GetConfigObject(coreObject);
                break;
            }
            return syncDomain;
        }

        /// <summary>
        /// Gets the name of the ioSystem of an OB from its carrier data.
        /// </summary>
        /// <param name="block">Block of new/existing OB.</param>
        /// <param name="name">Name of the ioSystem.</param>
        /// <returns>True if the carrier data of the OB was found.</returns>
        private static bool GetIoSystemName(IBlock block, out string name)
        {
            // name is left as whatever the carrier-data helper assigns; display number and number
            // are read and dropped.
            name = null;
            uint displayNumber;
            uint number;

            // The OB's pip list is passed along so the helper can resolve the io system attached
            // to the block.
            List<uint> pips = OBEventUtilities.GetPipList(block);
            bool result = HwcnUtilities.GetIoSystemCarrierData(block, out name, out displayNumber, out number, pips);
            return result;
        }

        /// <summary>
        /// Same carrier-data lookup as GetIoSystemName, keeping only the display number; the result
        /// reports whether the carrier data was found.
        /// </summary>
        private static bool GetIoSystemDisplayNumber(IBlock block, out uint displayNumber)
        {
            uint index;

            List<uint> pips = OBEventUtilities.GetPipList(block);
            bool result = HwcnUtilities.GetIoSystemCarrierData(block, out string name, out displayNumber, out index, pips);
            return result;
        }

        #endregion

        /// <summary>
        /// gets or sets the value of the attribute from CoreObject.
        /// </summary>
        public object? PropertyValue
        {
            get
            {
                // Fetched once up front even though only some cases use it; a missing manager
                // makes those cases return null.
                IOBEventManager? oBEventManager = InternalUtilities.GetLanguageService<IOBEventManager>(m_Block);
                object? result = null;
                
                // Each case produces a value of a different boxed type (float, int, string, double
                // or whatever the event data returns), and an unknown attribute name yields null.
                switch (m_AttributeName) // cf ICyclicInterruptEventProvider
                {
                    case "IsochronApplicationCycle":
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        result = TryGetObSyncCycleEventDataOrNull(m_Block).IsochronApplicationCycle;
                        // -1 is passed through unscaled; any other value is divided by 1000, so a
                        // stored 2000 is returned as 2.
                        if ((float)result != -1f)
                        {
                            result = (float)result / 1000; // reported in milliseconds
                        }

                        break;
                    }

                    case "IsochronDelayTime":
                    {
                        // Delay time is taken entirely from the companion adapter, including its
                        // type and any conversion it applies.
                        result = m_propertyAdapterIsochronDelayTime.PropertyValue;
                        break;
                    }

                    case "IsochronAutomaticMinimum":
                    {
                        if (oBEventManager == null || m_Block.CoreObject == null)
                        {
                            break;
                        }

                        ICoreObjectCollection events = oBEventManager.GetEvents(m_Block.CoreObject);

                        // Only a block with exactly one event, and that event of the
                        // synchronous-cycle type, exposes AutomaticMinimum; zero events, several
                        // events or another event type give the int 0.
                        if (events != null && events.Count == 1 && events[0].IsTypeOf(SynchronousCycleEventData.FullName))
                        {
                            ISynchronousCycleEventData provider = events[0].GetAttributeSet<ISynchronousCycleEventData>();
                            result = provider.AutomaticMinimum;
                        }
                        else
                        {
                            result = 0;
                        }
                        break;
                    }

                    case "IsochronIOsystemNumber":
                    {
                        if (oBEventManager == null || m_Block.CoreObject == null)
                        {
                            break;
                        }

                        ICoreObjectCollection events = oBEventManager.GetEvents(m_Block.CoreObject);

                        // Same single synchronous-cycle event rule as AutomaticMinimum; otherwise
                        // the int 0 is returned.
                        if (events != null && events.Count == 1 && events[0].IsTypeOf(SynchronousCycleEventData.FullName))
                        {
                            ISynchronousCycleEventData provider = events[0].GetAttributeSet<ISynchronousCycleEventData>();
                            result = provider.IOsystemNumber;
                        }
                        else
                        {
                            result = 0;
                        }

                        break;
                    }

                    case "IsochronDistributedIO":
                    {
                        if (oBEventManager == null || m_Block.CoreObject == null)
                        {
                            break;
                        }

                        ICoreObjectCollection events = oBEventManager.GetEvents(m_Block.CoreObject);
                                                                        
                        // Unlike the two cases above, a non-matching event list leaves the result
                        // null instead of 0.
                        if (events == null || events.Count != 1 || !events[0].IsTypeOf(SynchronousCycleEventData.FullName))
                        {
                            break;
                        }
                        // With carrier data found, the io-system name is combined with the bus
                        // number from the OB's sync-cycle event data; name "A" and bus number 3
                        // give "A (3)".
                        if (GetIoSystemName(m_Block, out string? name))
                        {
                            uint number = TryGetObSyncCycleEventDataOrNull(m_Block).HWCNConfiguredBusNumber;
                            result = name + " (" + number + ")";
                        } 
                        else if (IsOpennessModeActive(WorkingContext))
                        {
                            // Openness mode receives an empty string when no carrier data exists;
                            // in other modes the result stays null.
                            result = string.Empty;
                        }

                        break;
                    }

                    // Openness information
                    case "IsochronDistributedIONumber":
                    {
                        if (oBEventManager == null || m_Block.CoreObject == null)
                        {
                            break;
                        }

                        ICoreObjectCollection events = oBEventManager.GetEvents(m_Block.CoreObject);

                        if (events == null || events.Count != 1 || !events[0].IsTypeOf(SynchronousCycleEventData.FullName))
                        {
                            break;
                        }

                        // The display number is returned as an int so that -1 can stand for a
                        // missing display number, which a uint could not hold.
                        if (GetIoSystemDisplayNumber(m_Block, out uint systemNumber))
                        {
                            result = (int)systemNumber;
                        }
                        else
                        {
                            result = -1; // invalid system display number
                        }

                        break;
                    }

                    case "ApplicationCycleTime":
                    {
                        if (oBEventManager != null && m_Block.CoreObject != null)
                        {
                            ICoreObjectCollection events = oBEventManager.GetEvents(m_Block.CoreObject);

                            // First source is a single cyclic-servo event, whose CyclicTime is
                            // divided by 1000.0; a CyclicTime of 4000 gives 4.0.
                            if (events != null && events.Count == 1 && events[0].IsTypeOf(CyclicServoEventData.FullName))
                            {
                                result = events[0].GetAttributeSet<ICyclicInterruptEventData>().CyclicTime / 1000.0;
                            }
                        }

                        // The fallbacks run only when the event lookup produced nothing, for
                        // example with no event manager or a different event type.
                        if (result == null)
                        {
                            if (m_Block.GetExpandoBlockAttribute("SyncCycleObApplCycle") != null)
                            {
                                // The expando attribute is expected to hold a float; it is scaled
                                // by 1000 in float and widened to double so every branch of this
                                // case returns a double.
                                result = (double)((float)m_Block.GetExpandoBlockAttribute("SyncCycleObApplCycle") / 1000f);
                            }
                            else
                            {
                                // Last resort is the smallest of the block's application cycles;
                                // when none is found the result stays null.
                                if (OBEventUtil.GetSmallestApplicationCycle(m_Block, out float cycle))
                                {
                                    result = (double)(cycle / 1000f);
                                }
                            }
                        }
                            
                        break;
                    }
                }

                return result;
            }

            // Writes are routed as a set-property command on this adapter rather than stored
            // directly, so they go through the command processor.
            set => WorkingContext.GetCommonService<ICommandProcessor>()
                .ExecuteSetPropertyCommand(this, value);
        }

        /// <summary>
        /// Returns this pointer of any derived class.
        ///
        /// This function is necessary since the declaration of IPropertyAdapters
        /// TypeConverter property is not declared as virtual - <icode>new</icode> needs to be used.
        /// Since <icode>new</icode> breaks polymorphism (pointer to base class as parameter
        /// is referenced in all ABL functions of the whole framework) this function
        /// was introduced.
        /// </summary>
        public TypeConverter TypeConverter => this;

        /// <summary>
        /// The block is reported as the owner of every attribute this adapter serves.
        /// </summary>
        public object PropertyOwner => m_Block;

        public Type PropertyType
        {
            get
            {
                // Openness is special
                if (IsOpennessModeActive(WorkingContext))
                {
                    // Openness mode overrides the constructor type for two attributes only:
                    // application cycle becomes float, matching PropertyValue's float result, and
                    // delay time takes the companion's type.
                    switch (m_AttributeName)
                    {
                        case "IsochronApplicationCycle": return typeof(float);
                        case "IsochronDelayTime":        return m_propertyAdapterIsochronDelayTime.PropertyType;
                    }                    
                }
                return m_Type;
            }
        }

        public bool Browsable => true;

        public string PropertyName => m_AttributeName;

        /// <summary>
        /// Enable ignores the run-time m_ReadOnly flag and the io-system checks in ReadOnly; only
        /// system objects and the constructor flag disable the property.
        /// </summary>
        public bool Enable => !IECPLObject.IsSystem && !m_AttributeReadOnly;

        void IIecplPropertyAdapter.SetReadOnly(bool readOnly)
        {
            // Listeners are notified only on an actual change, so repeating the same flag raises
            // no event.
            if (m_ReadOnly != readOnly)
            {
                m_ReadOnly = readOnly;

                if (m_PropertyChangedEvent != null)
                {
                    m_PropertyChangedEvent(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
                }
            }
        }

        #endregion

        #region IServiceProvider implementation

        public object GetService(Type serviceType)
        {
            // Only the adapter and value-validation services are offered, both by this object; any
            // other service type yields null.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return null;
        }

        #endregion

        #region IPropertyValidate value implementation

        // Used to validate the one property using this property adapter.
        public bool ValidateValue(object? inputValue, ITypeDescriptorContext? typeContext, CultureInfo? cultureInfo, IErrorInfo errorInfo)
        {
            // The application-cycle check runs only for a non-null input; a null input skips it
            // and ends in the OK state below.
            if ("IsochronApplicationCycle" == m_AttributeName && inputValue != null)
            {
                float value;
                // Inputs are accepted as a float or as a MultiLanguageString holding a number in
                // the current culture's format; any other type, or unparsable text, returns false
                // without recording an error.
                if (inputValue is float floatValue)
                {
                    value = floatValue;
                }
                else if (inputValue is MultiLanguageString str)
                {
                    if (!float.TryParse(((MultiLanguageString)inputValue).ToString(), out value))
                    {
                        return false;
                    }
                }
                else 
                    return false;

                // The cycles are scaled by 1000 exactly as GetStandardValues does, so a value
                // picked from the drop-down compares equal; with cycles 1000 and 2000, an input of
                // 2 passes and 3 fails.
                List<float> cyclelist = OBEventUtil.GetApplicationCycles(m_Block);
                for (int i = 0; i < cyclelist.Count; i++)
                {
                    cyclelist[i] /= 1000.0f;
                }
                
                // The membership check is skipped when the io-system number is uint.MaxValue,
                // which lets any parsed value through in that case.
                if (!cyclelist.Contains(value) && GetIoSystemNumber(m_Block) != uint.MaxValue)
                {
                    SetErrorInfo(errorInfo, "BL_INVALID_VALUE", value);
                    return false;
                }
            }

            if ("IsochronDelayTime" == m_AttributeName)
            {
                // Delay time validation is entirely the companion's, including what it writes into
                // errorInfo.
                return m_propertyAdapterIsochronDelayTime.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
            }               

            // Reached for valid application cycles and for every other attribute, which are not
            // checked here; errorInfo is reset to OK.
            SetErrorInfo(errorInfo, ErrorState.OK, null);
            return true;
        }

        #endregion

        #region IDynamicAttribute implementation

        public bool IsDynamicAttribute(string attributeName)
        {
            // Read once because both version-gated groups test the same synchronous-cycle subtype.
            string subtype = IECPLObject.Subtype;
            switch (attributeName)
            {
                // Only prefixed names are recognised here; a short name such as
                // "IsochronApplicationCycle" falls through to false.
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime":
                {
                    return m_propertyAdapterIsochronDelayTime.IsDynamicAttribute(attributeName);
                }

                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO":
                    // These attributes exist only from engineering version 15.0 on, and only on
                    // synchronous-cycle OBs in a IxsaLor PLC.
                    if (EngineeringVersion.GetCurrentVersion().CompareTo(new Version(15, 0, 0, 0)) >= 0 &&
                        IECPLObject.PLC.PlcScope == PlcScope.tiaIxsaLorPLC &&
                        IECPLObject.Blocktype == BlockClass.OB &&
                        OBSubtypes.EqualsSynchronousCycle(subtype))
                    {
                        return true;
                    }
                    break;

                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber":
                    if (EngineeringVersion.GetCurrentVersion().CompareTo(new Version(15, 0, 1, 0)) >= 0 && // IxsaLor V15.1
                        IECPLObject.PLC.PlcScope == PlcScope.tiaIxsaLorPLC &&
                        IECPLObject.Blocktype == BlockClass.OB &&
                        OBSubtypes.EqualsSynchronousCycle(subtype))
                    {
                        return true;
                    }
                    break;
            }
            
            return false;
        }

        #endregion

        public void SetTypeConverter(TypeConverter typeConverter)
        {
            // Stored only; no member of this class reads it back, and TypeConverter keeps
            // returning this object.
            m_TypeConverter = typeConverter;
        }

        T IAttributeServiceProvider.GetService<T>()
        {
            // Succeeds only for interfaces this class implements; any other T throws
            // NotSupportedException instead of returning null.
            if (this is not T service)
            {
                throw new NotSupportedException($"Service '{typeof(T)}' not supported.");
            }

            return service;
        }

        /// <summary>
        /// With the default prefix and attribute "IsochronDelayTime" this yields
        /// "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime", the form ReadOnly passes to
        /// the Openness helper.
        /// </summary>
        public string DynamicAttributeNameWithPrefix => m_AccessPrefix + '.' + AttributeName;

        public string? PropertyAdapterName => DynamicAttributeNameWithPrefix;

        public string Name
        {
            get
            {
                string result = string.Empty;
                // Both the short and the prefixed form map to the same exchange name; an
                // unrecognised attribute gives the empty string.
                switch (AttributeName)
                {
                    case "IsochronApplicationCycle":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle":
                        return "ApplicationCycle";
                    case "IsochronAutomaticMinimum":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum":
                        return "AutomaticMinimum";
                    case "IsochronDelayTime":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime":
                        return m_propertyAdapterIsochronDelayTime.Name;
                    case "IsochronDistributedIO":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO":
                        return "DistributedIOName";
                    case "IsochronDistributedIONumber":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber":
                        return "DistributedIONumber";
                }
                return result;
            }
        }

        /// <summary>
        /// Reading is published for every attribute alike, while writing depends on the attribute
        /// below.
        /// </summary>
        public IPublicationProvider ReadPublicationProvider => PublicationProvider.PublishedDataExchange;

        public IPublicationProvider WritePublicationProvider
        {
            get
            {
                switch (AttributeName)
                {
                    // Only the short delay-time name defers to the companion; the prefixed
                    // delay-time name below is always published for system data exchange.
                    case "IsochronDelayTime":
                        return m_propertyAdapterIsochronDelayTime.WritePublicationProvider;

                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum":
                    
                    case "IsochronApplicationCycle":
                    case "IsochronAutomaticMinimum":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime":

                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO":
                    case "IsochronDistributedIO":
                    
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber":
                    case "IsochronDistributedIONumber":
                        return PublicationProvider.SystemDataExchange;

                    default:
                        // Attributes outside the known set get no write publication.
                        return PublicationProvider.None;
                }
            }
        }

        /// <summary>
        /// A new single-element list is built on each read, so it reflects PropertyType's current
        /// Openness-dependent answer.
        /// </summary>
        public IEnumerable<Type> SimpleTypes => new List<Type>() { PropertyType };

        public DataExchangeAttributeAccess Access
        {
            get
            {
                // Normalises either form of the attribute name to the prefixed name under which
                // the block's property container stores its adapters; unknown names give null.
                string propAdp = GetPropertyAdapterName(AttributeName);

                bool readOnly = false;
                // The access level is taken from the adapter the block's container registers under
                // that name, so it follows the same ReadOnly rules; with no container or an
                // unknown name the result is ReadWrite.
                if (((IServiceProvider)IECPLObject).GetService(typeof(IPropertyContainer)) is IPropertyContainer propCont && propAdp != null)
                {
                    IPropertyAdapter adp = propCont[propAdp];
                    if (adp == null)
                    {
                        // A container that lacks an adapter for a known attribute is treated as an
                        // error rather than as read-write.
                        throw new BlockLogicException("Error getting PropertyAdapter '" + propAdp + "' from CoreObject of Type '" + IECPLObject.GetType() + "'!");
                    }

                    readOnly = adp.ReadOnly;
                }

                if (readOnly)
                {
                    return DataExchangeAttributeAccess.ReadOnly;
                }

                return DataExchangeAttributeAccess.ReadWrite;
            }
        }

        private static string GetPropertyAdapterName(string name)
        {
            string? propAdp = null;

            // Each known attribute, short or prefixed, maps to the same prefixed name; anything
            // else leaves null.
            switch (name)
            {
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle":
                case "IsochronApplicationCycle":
                    propAdp = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum":
                case "IsochronAutomaticMinimum":
                    propAdp = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime":
                case "IsochronDelayTime":
                    propAdp = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO":
                case "IsochronDistributedIO":
                    propAdp = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber":
                case "IsochronDistributedIONumber":
                    propAdp = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber";
                    break;
            }
            return propAdp;
        }

        private static IOBSyncCycleEventData? TryGetObSyncCycleEventDataOrNull(IBlock? block)
        {
            if (block == null)
            {
                return null;
            }

            IPlusOBData? pOBData = null;

            // Both offline and online code blocks carry OB data; any other block type gives null.
            if (block is IPlusCodeBlock cb)
            {                
                pOBData = cb.OBData;
            }
            else if (block is IOnlinePlusCodeBlock ocb)
            {
                pOBData = ocb.OBData;
            }
            // Yields null when the OB data does not implement IPlusOBDataInternal.
            return (pOBData as IPlusOBDataInternal)?.OBSyncCycleEventData ?? null;
        }

        /// <summary>
        /// Returns the number of the ioSystem of an OB - isochrone or not
        /// </summary>
        /// <param name="block">Block of new/existing OB</param>
        /// <returns>Number of the ioSystem from the carrier data of the OB</returns>
        private static uint GetIoSystemNumber(IBlock block)
        {
            string? name;
            uint displayNumber;
            uint number;

            List<uint> pips = OBEventUtilities.GetPipList(block);
            // The helper's success flag is discarded and the number it leaves is returned as is;
            // ReadOnly and ValidateValue treat uint.MaxValue from here as the case that locks the
            // attribute and skips the cycle check.
            HwcnUtilities.GetIoSystemCarrierData(block, out name, out displayNumber, out number, pips);
            return number;            
        }
    }
}
