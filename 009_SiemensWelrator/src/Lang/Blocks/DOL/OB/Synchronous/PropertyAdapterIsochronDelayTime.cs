/*
 * Exposes the delay time of a synchronous-cycle OB as an editable double-valued property, both for
 * property grids and for attribute access by name. Reads take the stored delay time from the
 * block's OB sync-cycle event data and divide it by 1,000,000. Writes go through the working
 * context's command processor. Validation multiplies the entered value back by 1,000,000 and
 * checks it against delay limits taken from the hardware configuration utilities for the block's
 * IO system carrier. Compile-time checking runs the same validation on the current value and, when
 * it fails, logs feedback that can reopen the block's properties dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.Core.TIA;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ObjectModel;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Welrator.Lang.Blocks.DOL.OB.Synchronous
{
    /// <summary>
    /// IsochronDelayTime attribute of the synchronus cycle.
    /// </summary>
    internal sealed class PropertyAdapterIsochronDelayTime : PropertyAdapterCommonBase, IPropertyAdapterExtend, Automation.Basics.DataBinding.IPropertyAdapter, System.IServiceProvider, Automation.Basics.DataBinding.IPropertyValidateValue, IDynamicAttribute, IAttributeSimple, Automation.Openness.ObjectModel.IAttributePropertyAdapter, ISimpleTypes, IAttributeServiceProvider
    {
        #region Members

        /// <summary>
        /// Stored from the constructor argument.
        /// </summary>
        private readonly System.Type m_Type;

        private readonly string m_AttributeName;

        /// <summary>
        /// Prefix that IsAccessValid compares against and that DynamicAttributeNameWithPrefix
        /// prepends to the attribute name; the setter can replace it.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";

        /// <summary>
        /// Holds at most one handler; the debug assertions in the PropertyChanged accessors enforce
        /// this.
        /// </summary>
        private System.EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

        private readonly IBlock m_Block;

        /// <summary>
        /// Baseline read-only flag from the constructor, used by both ReadOnly and Enable.
        /// </summary>
        private readonly bool m_AttributeReadOnly;

        /// <summary>
        /// Created on the first Caption read and cached afterwards.
        /// </summary>
        private MultiLanguageString m_Caption;

        private TypeConverter m_TypeConverter;


        #endregion

        #region Constructors

        public PropertyAdapterIsochronDelayTime(IBlock block, string attributeName, Type type,
                                                bool readOnly)
        {
            // The constructor only stores its arguments; all event data and limits are looked up
            // later, on each property access.
            m_Block = block;
            m_AttributeName = attributeName;
            m_Type = type;
            m_AttributeReadOnly = readOnly;
        }

        #endregion

        #region Properties

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.Caption
        public MultiLanguageString Caption
        {
            get
            {
                // The resource key is "PropertyAttribute" followed by the attribute name, so
                // "IsochronDelayTime" resolves the key "PropertyAttributeIsochronDelayTime".
                return m_Caption ?? (m_Caption =
                        new MultiLanguageString("PropertyAttribute" + m_AttributeName,
                                                                    "Siemens.Welrator.Lang.BlockLogic",
                                                                    "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService"));
            }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.AccessPrefix
        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.TypeEditor
        public object TypeEditor
        {
            get
            {
                // Looks up, through TypeDescriptor, the UITypeEditor registered for
                // MultiLanguageString.
                return TypeDescriptor.GetEditor(typeof(MultiLanguageString),
                                                typeof(System.Drawing.Design.UITypeEditor));
            }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.ReadOnly
        public bool ReadOnly
        {
            get
            {
                // Queries the OB event manager on every read, so the result follows the block's
                // current events.
                var events = InternalUtilities.GetLanguageService<IOBEventManager>(m_Block).GetEvents((m_Block).CoreObject);
                // The property is forced read-only only when exactly one event is attached, that
                // event is a synchronous cycle event, and its AutomaticMinimum flag is set. With
                // zero events, several events, or null, the constructor flag decides.
                if (events != null && events.Count == 1 &&
                    events[0].IsTypeOf(SynchronousCycleEventData.FullName) &&
                    events[0].GetAttributeSet<ISynchronousCycleEventData>().AutomaticMinimum)
                {
                    return true;
                }
                return m_AttributeReadOnly;
            }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.Browsable
        public bool Browsable => true;

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.Enable
        public bool Enable
        {
            get
            {
                // System blocks are never enabled. Otherwise only the constructor flag decides;
                // the event checks used by ReadOnly are not applied here.
                if (m_Block.IsSystem)
                {
                    return false;
                }
                return !m_AttributeReadOnly;
            }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.PropertyName
        public string PropertyName
        {
            get { return m_AttributeName; }
        }

        /// <summary>
        /// PropertyOwner
        /// Object of type ICommonBlockObject
        /// </summary>
        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.PropertyOwner
        public object PropertyOwner
        {
            get { return m_Block; }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.PropertyType
        public Type PropertyType
        {
            get { return typeof(Double); }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.PropertyValue
        public object PropertyValue
        {
            get
            {
                // The value UInt64.MaxValue is shown as 0. Any other value is divided by
                // 1,000,000, so a stored 250000 reads as 0.25.
                double propertyValue = OBSyncCycleEventData.ApplicationSelectedDelayTime;
                if (propertyValue == UInt64.MaxValue)
                {
                    propertyValue = 0;
                }
                else
                {
                    propertyValue = propertyValue / 1000000;
                }

                return propertyValue;
            }
            set
            {
                // Writes go through the command processor. SetValueWithoutCommand is the path that
                // skips the command.
                WorkingContext.GetCommonService<ICommandProcessor>().
                               ExecuteSetPropertyCommand(this, value, null);
            }
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.TypeConverter
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public TypeConverter TypeConverter => this;

        #endregion

        #region Methods

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.PropertyChanged
        public event EventHandler<Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // In debug builds, adding a handler while one is already attached fails this
                // assertion.
                System.Diagnostics.Debug.Assert(m_PropertyChangedEvent == null,"ACW0025: Index returning collections are not supported anymore ! \n You may use property adapter extension !");
                m_PropertyChangedEvent += value;
            }

            remove
            {
                m_PropertyChangedEvent -= value;
                // After a removal, the assertion expects that no handler is left.
                System.Diagnostics.Debug.Assert(m_PropertyChangedEvent == null,"ACW0025: Index returning collections are not supported anymore ! \n You may use property adapter extension !");
            }
        }

        public void FirePropertyChangedEvent(Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // Does nothing when no handler is attached. When the caller passes no arguments, the
            // visualization-changed update arguments are sent.
            if (m_PropertyChangedEvent == null)
                return;

            m_PropertyChangedEvent(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        /// @see System.IServiceProvider.GetService
        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter
        public object GetService(Type serviceType)
        {
            // Only the adapter and validation interfaces are served, both by this instance. Any
            // other service type yields null.
            if (serviceType == typeof(Automation.Basics.DataBinding.IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(Automation.Basics.DataBinding.IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.IsAccessValid
        public bool IsAccessValid(string accessPrefix)
        {
            // String.CompareTo is a culture-sensitive comparison, so a return of 0 means the
            // prefixes compare as equal under the current culture.
            return m_AccessPrefix.CompareTo(accessPrefix) == 0;
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyAdapter.SetValueWithoutCommand
        public void SetValueWithoutCommand(object value)
        {
            // Blocks that do not implement IPropertyDirectAccess ignore the value silently.
            var block = m_Block as IPropertyDirectAccess;
            if (block != null)
            {
                block.SetValueWithoutCommand(m_AttributeName, value);
            }
        }

        /// @see Siemens.Automation.CommonServices.MessageCellParameters.MessageCellParameters(ILocationNavigator locationNavigator, params object[] messageParameters)
        public bool ValidateOnCompile(Automation.CommonServices.IFeedbackContext feedbackContext, out Automation.CommonServices.IMessageCell messageCell)
        {
            messageCell = null;
            LocalErrorInfo localErrorInfo = new LocalErrorInfo();
            // Validates the value currently stored, after the display scaling. Null context and
            // culture are passed, and the result is read from the error info.
            ValidateValue(PropertyValue, null, null, localErrorInfo);

            // Failure is judged by the error state that ValidateValue recorded, not by its boolean
            // result.
            if (localErrorInfo.ErrorState == Automation.Basics.DataBinding.ErrorState.Invalid)
            {
                // With no feedback context, the method still returns false but logs nothing and
                // leaves messageCell null.
                if (feedbackContext != null)
                {
                    // The goto command opens the block's editor and its properties dialog, focused
                    // on this attribute's name.
                    NameObjectCollection parameters = new NameObjectCollection {{"PropertyName", m_AttributeName}};
                    var   cmdGoto = WorkingContext.GetCommonService<ICommandProcessor>()
                                      .CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog", new ICoreObject[] { m_Block.CoreObject }, parameters);
                    // The message text uses the base class's MultiLanguageErrorInfo when present;
                    // otherwise it falls back to the description from the local validation.
                    var parameterFeedback = new Automation.CommonServices.MessageCellParameters(new Automation.Basics.Goto.CommandLocationNavigator(cmdGoto), Caption,
                                                                                    MultiLanguageErrorInfo ?? (MultiLanguageString)localErrorInfo.ErrorDescription);
                    // Only the application-cycle attribute name gets its own message id. Every
                    // other name, including this delay time, logs the generic validation error.
                    if ("IsochronApplicationCycle" == m_AttributeName)
                    {
                        messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_INVALID_ISOCHRONPARAM_APPCYCLE", Automation.CommonServices.DisplayStrategy.AutomaticPinning, parameterFeedback);
                    }
                    else
                    {
                        messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", Automation.CommonServices.DisplayStrategy.AutomaticPinning, parameterFeedback);
                    }
                }
                return (false);
            }

            return (true);
        }

        /// @see Siemens.Automation.Basics.DataBinding.IPropertyValidateValue
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            double val;
            // Accepts a double directly or a string parsed with Double.TryParse. Any other input
            // type, including null, returns false without setting error info.
            if (inputValue is Double)
            {
                val = (Double)inputValue;
            }
            else if (inputValue is String)
            {
                if (!Double.TryParse((String)inputValue, out val))
                {
                    SetErrorInfo(errorInfo, "BL_INVALID_VALUE", inputValue);
                    return false;
                }
            }
            else
            {
                return false;
            }

            string ioSystem;
            // ReSharper disable once TooWideLocalVariableScope
            uint ioSystemCarrierRange;
            uint ioSystemCarrierNumericID;
            // The PIP list is fetched once and passed to both the carrier lookup and the limit
            // lookup.
            List<uint> pipList = OBEventUtilities.GetPipList(m_Block);

            HwcnUtilities.GetIoSystemCarrierData(m_Block, out ioSystem, out ioSystemCarrierRange, out ioSystemCarrierNumericID, pipList);
            // A carrier numeric id of UInt32.MaxValue returns false with no error info set.
            if(ioSystemCarrierNumericID == UInt32.MaxValue)
            {
                return false;
            }
            
            uint minDelayTime;
            uint maxDelayTime;
            // When no limits can be determined, the method also returns false without error info.
            if (!HwcnUtilities.TryGetDelayLimits(m_Block, out minDelayTime, out maxDelayTime, pipList))
            {
                return false;
            }
            // The value is scaled back to nanoseconds before the limit check, e.g. 0.25 becomes
            // 250000. The truncated value is compared as a double, so oversized values and NaN
            // are rejected.
            val = val * 1000000;
            if (double.IsNaN(val) || Math.Truncate(val) > maxDelayTime || Math.Truncate(val) < minDelayTime)
            {
                // The limits are reported after the same division by 1,000,000. For example, with
                // limits of 100000 and 2000000, an input of 3 becomes 3000000, exceeds the
                // maximum, and the message shows the range 0.1 to 2.
                SetErrorInfo(errorInfo, "BL_INVALID_VALUE_RANGE", minDelayTime / 1000000.0, maxDelayTime / 1000000.0);
                return false;
            }
            // Clears any earlier error so that callers checking the error state see the value as
            // accepted.
            SetErrorInfo(errorInfo, Automation.Basics.DataBinding.ErrorState.NoError);
            return true;
        }

        /// @see Siemens.Welrator.PlcLanguages.BlockLogic.IDynamicAttribute.IsDynamicAttribute
        public bool IsDynamicAttribute(string attributeName)
        {
            // All five conditions must hold. Only the fully prefixed attribute name qualifies, and
            // only for a synchronous-cycle OB on a hardware-carrier PLC when the engineering
            // version is at least V15_00.
            var subType = IECPLObject.Subtype;

            if (attributeName == "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime" &&
                EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) >= 0 &&
                IECPLObject.PLC.PlcScope == PlcScope.HardwareCarrier &&
                IECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB &&
                OBSubtypes.EqualsSynchronousCycle(subType))
            {
                return true;
            }

            return false;
        }


        /// @see Siemens.Automation.Openness.ObjectModel.IAttributePropertyAdapter.SetTypeConverter
        public void SetTypeConverter(TypeConverter typeConverter)
        {
            m_TypeConverter = typeConverter;
        }

        /// @see Siemens.Automation.Openness.ObjectModel.IAttributeServiceProvider.GetService<T>
        T IAttributeServiceProvider.GetService<T>()
        {
            // The as-cast needs T to be a reference type. Services this object does not implement
            // throw NotSupportedException instead of returning null.
            var result = this as T;
            if (result == null)
            {
                throw new System.NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));
            }

            return result;
        }
        #endregion

        #region Internal/Protected methods

        /// <summary>
        /// Resolved from the block's core object on each access rather than cached.
        /// </summary>
        private Automation.Basics.IWorkingContext WorkingContext => m_Block.CoreObject.GetWorkingContext();

        private IIECPLObject IECPLObject => m_Block;

        /// <summary>
        /// AttributeName of instance <code>IECPLAttribute</code>.
        /// Must be accessible by all traits.
        /// </summary>
        private string AttributeName
        {
            get { return m_AttributeName; }
        }

// ReSharper disable once InconsistentNaming
        private IOBSyncCycleEventData OBSyncCycleEventData
        {
            // Throws InvalidCastException when the block is not an IOnlinePlusCodeBlock or its
            // OBData is not an IPlusOBDataInternal.
            get { return ((IPlusOBDataInternal)((IOnlinePlusCodeBlock)m_Block).OBData).OBSyncCycleEventData; }
        }

        /// <summary>
        /// Return the attribute name with MLC access prefix
        /// </summary>
        public string DynamicAttributeNameWithPrefix => m_AccessPrefix + '.' + AttributeName;

        /// @see PropertyAdapterName
        public string PropertyAdapterName => DynamicAttributeNameWithPrefix;

        /// @see Name
        public string Name
        {
            get
            {
                string normName = string.Empty;
                string attributeName = AttributeName;
                // Both the prefixed and the bare attribute name map to "DelayTime"; any other name
                // gives an empty string.
                if (attributeName == "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime" || attributeName == "IsochronDelayTime")
                {
                    return "DelayTime";
                }
                return normName;
            }
        }

        public IPublicationProvider ReadPublicationProvider => PlcLanguages.BlockLogic.PublicationProvider.PublishedDataExchange;

        public IPublicationProvider WritePublicationProvider
        {
            get
            {
                // Only the bare name "IsochronDelayTime" gets the system data exchange for writes.
                // The prefixed name and all others get None.
                if (AttributeName == "IsochronDelayTime")
                {
                    return PlcLanguages.BlockLogic.PublicationProvider.SystemDataExchange;
                }
                else
                {
                    return PlcLanguages.BlockLogic.PublicationProvider.None;
                }
            }
        }

        /// <summary>
        /// Returns a list of types which are supported simple types of this property adapter.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Type> SimpleTypes => new[] {this.PropertyType};

        #endregion

    }
}
