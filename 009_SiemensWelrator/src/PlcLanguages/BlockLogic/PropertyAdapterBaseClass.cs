/*
 * Exposes the base class of a class block as an editable property and serves as its own
 * TypeConverter. Reads come from the block's BaseClass, and a localized "no base class"
 * placeholder stands in for null. The PropertyValue setter routes writes through the PLC's command
 * processor, while SetValueWithoutCommand writes the attribute directly. The converter turns
 * blocks into names for display and names back into blocks through the PLC lookup. Its
 * standard-values list offers the placeholder plus every class block that would not make the
 * inheritance circular. Validation marks deleted or circular choices as Information but still
 * accepts them, and ValidateOnCompile turns that mark into a logged message and a false result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockLogic.TypeDetails.DOLInternal;
using Siemens.Welrator.Lang.IPI.DOLInternal;
using Siemens.Welrator.Lang.IPI.IECPLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ObjectFrameExtension.DOLInterface.Meta;
using Siemens.Welrator.Lang.PLInterface.IECPLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Impl;
using Siemens.Welrator.PlcLanguages.TiaProvider.Impl;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements the IPropertyAdapter for the base class property of class blocks.
    /// </summary>
    internal sealed class PropertyAdapterBaseClass : PropertyAdapterCommonBase, IPropertyAdapterExtend, IIecplPropertyAdapter
    {
        #region Variables
        /// <summary>
        /// Fixed at construction. Every IECPL object, class block and PLC access below is derived
        /// from it again on each use.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        private readonly string m_AccessPrefix;
        private readonly string m_AttributeName;
        /// <summary>
        /// Not readonly, because SetReadOnly can change it after construction.
        /// </summary>
        private bool m_ReadOnly;
        /// <summary>
        /// Display value for "no base class". ConvertFrom compares text against this value's
        /// ToString, so a block whose name equals that text converts to null rather than to the
        /// block.
        /// </summary>
        private readonly MultiLanguageString m_NoBaseClassValue;
        #endregion Variables

        #region Constructors/Destructors/Factories
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterBaseClass"/> class.
        /// </summary>
        public PropertyAdapterBaseClass(
            ICoreObject coreObject,
            bool readOnly)
        {
            // Rejects a null core object up front, since every member later dereferences it.
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            m_CoreObject = coreObject;
            m_AccessPrefix = "PlcLanguages.BlockLogic.ClassBlock";
            m_AttributeName = "BaseClass";
            m_ReadOnly = readOnly;

            m_NoBaseClassValue = new MultiLanguageString("comboBoxBaseClassDefaultValue", typeof(TypeDetailsClass));
        }
        #endregion Constructors/Destructors/Factories

        #region Properties
        private ICoreObject CoreObject
        {
            get
            {
                return m_CoreObject;
            }
        }
        private IIECPLObject IECPLObject
        {
            get
            {
                // Resolved on every access rather than cached, so it always reflects the core
                // object's current IECPL object.
                return IecplUtilities.GetIECPLObject(m_CoreObject);
            }
        }
        private IClassBlock ClassBlock
        {
            get
            {
                // A hard cast, so it throws InvalidCastException if the core object's IECPL object
                // is not a class block.
                return (IClassBlock)IECPLObject;
            }
        }

        private StandardValuesCollection ValueCollection
        {
            get
            {
                // Rebuilt on every read. The placeholder is always added first, so the list is
                // never empty and "no base class" is the first choice.
                List<object> valueCollection = new List<object>();
                valueCollection.Add(m_NoBaseClassValue);
                IIECPLObject iecPlObject = IECPLObject;
                // One set is shared by every IsCircularBaseClass call in this loop. ValidateValue,
                // by contrast, passes a fresh set for each check.
                PEHashSet<IClassBlock> checked4circularReferences = new PEHashSet<IClassBlock>();

                // Offers every class block found by the PLC lookup, except those that
                // IsCircularBaseClass rejects for this block.
                foreach (IIECPLObject item in iecPlObject.PLC.Lookup.FindBlocksByAddress(BlockClass.ClassBlock))
                {
                    if (!OOPHelper.IsCircularBaseClass(ClassBlock, (IClassBlock)item, checked4circularReferences))
                    {
                        valueCollection.Add(item);
                    }
                }
                return new StandardValuesCollection(valueCollection);

            }
        }
        #endregion Properties

        #region IServiceProvider Members
        /// <inheritDoc/>
        public object GetService(Type serviceType)
        {
            // A null service type is rejected rather than answered with null.
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            // The same instance answers for IPropertyAdapter, IPropertyAdapterExtend and
            // IPropertyValidateValue. Every other service type gets null.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            // may be an IReferencePropertyAdapter
            if (serviceType == typeof(IPropertyAdapterExtend))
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

        #region IPropertyAdapterUpdate Members
        /// <inheritDoc/>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        #endregion

        #region IIECPLPropertyAdapter members
        /// <inheritDoc/>
        public void SetValueWithoutCommand(object value)
        {
            // Writes the BaseClass attribute straight through IPropertyDirectAccess instead of the
            // command processor used by the PropertyValue setter. The cast throws if the element
            // does not implement that interface.
            IIECPLObject element = IECPLObject;
            ((IPropertyDirectAccess)element).SetValueWithoutCommand(m_AttributeName, value);
        }
        #endregion

        #region BasicPropertyAdapterBase
        /// <inheritDoc/>
        public bool ReadOnly
        {
            get
            {
                // Evaluated live on each read. The stored flag wins; otherwise the property is
                // read-only when the element is user read-only or its PLC is online.
                bool readOnly = m_ReadOnly;

                if (!readOnly)
                {
                    IIECPLObject element = IECPLObject;

                    if (element.ObjectState.IsUserReadOnly || element.PLC.IsOnline)
                    {
                        readOnly = true;
                    }
                }
                return readOnly;
            }
        }
        /// <inheritDoc/>
        public object TypeEditor
        {
            get
            {
                // The editor is looked up for MultiLanguageString, the type ConvertTo produces for
                // display, not for IClassBlock.
                return TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor));
            }
        }

        #endregion

        #region IPropertyAdatper
        /// <inheritDoc/>
        public object PropertyValue
        {
            get
            {
                IIECPLObject element = IECPLObject;
                IClassBlock classBlock = (IClassBlock)element;

                // A null BaseClass is replaced by the placeholder, so the getter never returns
                // null.
                object value = classBlock.BaseClass;

                if (value == null)
                {
                    value = m_NoBaseClassValue;
                }

                return value;
            }
            set
            {
                IIECPLObject element = IECPLObject;
                // The value is passed to the command processor unchanged, with this adapter and
                // the core object as the target. Null means no base class, because that is what
                // ConvertFrom produces for the placeholder text.
                ICommandProcessor commandProcessor = element.PLC.Services.Get<ICommandProcessor>();

                commandProcessor.ExecuteSetPropertyCommand(this, value, new[] { m_CoreObject });
            }
        }

        /// <inheritDoc/>
        public TypeConverter TypeConverter
        {
            get
            {
                // This adapter overrides the TypeConverter members below, so it acts as its own
                // converter.
                return this;
            }
        }

        /// <inheritDoc/>
        public object PropertyOwner
        {
            get
            {
                return CoreObject;
            }
        }

        /// <inheritDoc/>
        public Type PropertyType
        {
            get
            {
                return typeof(IClassBlock); ;
            }
        }

        /// <inheritDoc/>
        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        /// <inheritDoc/>
        public string PropertyName
        {
            get
            {
                return m_AttributeName;
            }
        }

        /// <inheritDoc/>
        public bool Enable
        {
            get
            {
                // Checks run in order: system blocks, locked library instances and any OOP level
                // other than V3 each disable the property. Only after those does the read-only
                // flag decide. Unlike ReadOnly, this does not consider online or user read-only
                // state.
                if (IECPLObject.IsSystem)
                {
                    return false;
                }

                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                {
                    return false;
                }
                if (IECPLObject.PLC.GetFeatureSet<IInternalFeatureSet>().OOPLevel() != OOPFeatureLevel.V3)
                {
                    return false;
                }
                return !m_ReadOnly;
            }
        }
        #endregion IPropertyAdapter

        #region IPropertyValidateValue

        /// <summary>
        /// Validates a value using the services provided by System.
        /// </summary>
        /// <param name="inputValue">The input value which should be checked.</param>
        /// <param name="typeContext">The underlying System.ComponenetModel.-Context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The intended place to write the ErrorInformation.</param>
        /// <returns>True, when the input is accepted. Otherwise false is returned.</returns>
        public bool ValidateValue(
            object inputValue,
            ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo,
            IErrorInfo errorInfo)
        {
            ErrorState errorState = ErrorState.NoError;
            // Inputs that are not class blocks, including null and the placeholder, leave the
            // state at NoError.
            IClassBlock classBlock = inputValue as IClassBlock;
            if (classBlock != null)
            {
                // Targets that are deleted, being deleted or a TRef are marked Information rather
                // than rejected.
                if (classBlock.CoreObject.IsDeleted || classBlock.CoreObject.IsDeleting || classBlock.CoreObject.IsTRef)
                {
                    errorState = ErrorState.Information;
                }
                else
                {
                    // A fresh visited set is created for each validation, so results from
                    // ValueCollection's shared set do not carry over.
                    if (OOPHelper.IsCircularBaseClass(ClassBlock, classBlock, new PEHashSet<IClassBlock>()))
                    {
                        errorState = ErrorState.Information;
                    }
                }
            }
            SetErrorInfo(errorInfo, errorState);
            // The result is always true. The error state is reported only through errorInfo.
            return true;  //Class-Properties are settable via AppCmds without affecting the viewdata
        }
        #endregion IPropertyValidateValue

        #region Private helper functions
        /// <summary>
        /// Sets the read only state.
        /// </summary>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        public void SetReadOnly(bool readOnly)
        {
            // The event fires only when the flag actually changes, so repeated calls with the same
            // value stay silent.
            if (m_ReadOnly != readOnly)
            {
                m_ReadOnly = readOnly;

                FirePropertyChangedEvent(PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }

        /// <summary>
        /// Allow fireings from other classes
        /// </summary>
        /// <param name="eventArgs"></param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // With no subscribers there is nothing to raise.
            if (PropertyChanged == null)
            {
                return;
            }

            // A null argument is replaced by the visualization-changed arguments, so handlers
            // never receive null.
            PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }
        #endregion Private helper functions

        /// <inheritDoc/>
        public MultiLanguageString Caption
        {
            get
            {
                // Must be empty string, otherwise it would appear in Properties View object info
                return new MultiLanguageString(string.Empty);
            }
        }

        /// <inheritDoc/>
        public bool IsAccessValid(string accessPrefix)
        {
            // Every access prefix is accepted.
            return true;
        }

        /// <inheritDoc/>
        public string AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }
            set
            {
                // not required
            }
        }

        /// <inheritDoc/>
        public bool ValidateOnCompile(
            IFeedbackContext feedbackContext,
            out IMessageCell messageCell)
        {
            // messageCell stays null when the value is valid or when no feedback context is given.
            messageCell = null;
            LocalErrorInfo errorInfo = new LocalErrorInfo();
            // Validates the current value. An empty base class reads back as the placeholder,
            // which is not a class block, so it passes.
            ValidateValue(PropertyValue, null, null, errorInfo);
            if (errorInfo.ErrorState == ErrorState.Information)
            {
                if (feedbackContext != null)
                {
                    MessageCellParameters parameters = new MessageCellParameters(
                        null, // locationNavigator,
                        Caption,
                        MultiLanguageErrorInfo ?? (MultiLanguageString)errorInfo.ErrorDescription
                        );
                    messageCell = feedbackContext.Log(
                        "FeedbackBlocklogic",
                        "BL_VALIDATION_ERROR",
                        Siemens.Automation.CommonServices.DisplayStrategy.OpenFeedback,
                        parameters);
                }
                // Returns false even without a feedback context, so the caller learns of the
                // failure but gets no message cell.
                return false;

            }
            return true;
        }


        #region TypeConverter Members

        /// <inheritDoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Each use of ValueCollection rebuilds the list and queries the PLC lookup again, so
            // this method builds it twice. Because the placeholder is always added, the result is
            // true whenever building succeeds.
            if (ValueCollection == null || ValueCollection.Count == 0)
            {
                return false;
            }
            return true; // always supported in this case
        }

        /// <inheritDoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return ValueCollection;
            // implicit create edit-box according to true == GetStandardValuesSupported
        }

        /// <inheritDoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            bool canConvert = false;
            if (destinationType == typeof(MultiLanguageString))
            {
                canConvert = true;
            }
            else if (destinationType == typeof(String))
            {
                canConvert = true;
            }
            return canConvert;
        }

        /// <inheritDoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            bool canConvert = false;
            if (sourceType == typeof(IClassBlock))
            {
                canConvert = true;
            }
            else if (sourceType == typeof(MultiLanguageString))
            {
                canConvert = true;
            }
            else if (sourceType == typeof(String))
            {
                canConvert = true;
            }
            return canConvert;
        }

        /// <inheritDoc/>
        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType)
        {
            // Anything that is not a class block, including null, the placeholder and plain
            // strings, converts to the placeholder. For example, a block named "Motor" becomes
            // "Motor" for string and MultiLanguageString("Motor") for MultiLanguageString, while
            // the input "Motor" as a string becomes the placeholder.
            object convertedObject = m_NoBaseClassValue;
            IClassBlock classBlock = value as IClassBlock;
            if (classBlock != null)
            {
                convertedObject = classBlock.Name;
            }
            if (destinationType == typeof(MultiLanguageString))
            {
                if (convertedObject is string)
                {
                    convertedObject = new MultiLanguageString((string)convertedObject);
                }
            }
            if (destinationType == typeof(string))
            {
                // For string output, ToString is applied to whichever value was chosen, either the
                // block name or the placeholder.
                convertedObject = convertedObject.ToString();
            }

            return convertedObject;
        }

        /// <inheritDoc/>
        public override object ConvertFrom(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value)
        {
            // Values that are neither MultiLanguageString nor string pass through unchanged, which
            // keeps IClassBlock inputs as they are.
            object convertedObject = value;
            if (value is MultiLanguageString || value is string)
            {
                String baseClassName = value.ToString();
                // Text equal to the placeholder maps to null, which the setter stores as "no base
                // class".
                if (baseClassName == m_NoBaseClassValue.ToString())
                {
                    convertedObject = null;
                }
                else
                {
                    IIECPLObject classBlock = IECPLObject;
                    // Searches by name within the unit of this block's code element. If there is
                    // no code element, the null-conditional passes a null unit to FindBlockByName.
                    convertedObject = classBlock.PLC.Lookup.FindBlockByName(classBlock.UnitCodeElement?.Unit, baseClassName, BlockClass.ClassBlock);
                }
            }
            return convertedObject;
        }
        #endregion TypeConverter Members
    }
}
