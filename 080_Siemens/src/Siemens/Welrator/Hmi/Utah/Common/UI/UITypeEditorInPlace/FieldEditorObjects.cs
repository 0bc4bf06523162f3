/*
 * Supplies the small data objects that in-place text editors hand to a property grid: a wrapper
 * pairing a display string with a text fragment, a change-log text control with a larger input
 * limit, and edit data for placeholders, text lists and tags. Each edit-data class answers
 * IServiceProvider requests for IHmiObject with the object given to its constructor. The text-list
 * and tag classes also return themselves as IHmiLimitsService, so a spin editor can read Minimum
 * and Maximum through the Limits indexer. Their IPropertyAccess members do nothing: setters report
 * PropertyNotFound and getters report Error with null. TagHandle values are validated by resolving
 * the handle in the owner's context and rejecting tags whose ArrayCount exceeds 1. TagEditData
 * calls the virtual OnPropertyChanged after TagHandle, DisplayType and TagFilter change, and
 * TagEditDataNormal sets String display and length 5 while it is constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Device;
using System.Security;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Pairs a display string with the TextFragment it belongs to and keeps its own copy of the
    /// string, so a field fragment can keep its content while the shown text changes.
    /// </summary>
    public class TextFieldWrapper : ICloneable
    {
        /// <summary>
        /// Builds a wrapper whose fragment is a plain TextFragment in the given format, with an
        /// empty second argument and the same text. For example, "abc" gives Length 3, and later
        /// Text sets reach the fragment because it is not a FieldTextFragment.
        /// </summary>
        public static TextFieldWrapper CreateTextWrapper( Formats format, string text )
        {
            return new TextFieldWrapper(text, new TextFragment(format, String.Empty, text));
        }

        public TextFieldWrapper( string text, TextFragment fragment )
        {
            this.text = text;
            this.fragment = fragment;
        }

        /// <summary>
        /// Measures the wrapper's own string, not the fragment's, so the two can differ after a
        /// Text set on a field fragment.
        /// </summary>
        public int Length
        {
            get
            {
                return text.Length;
            }
        }

        public TextFragment Fragment
        {
            get
            {
                return fragment;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Field fragments keep their content, and only plain fragments take the new text.
                // The wrapper's string is replaced in both cases.
                if (!(fragment is FieldTextFragment))
                {
                    fragment.Text = value;
                }
                text = value;                
            }
        }
        /// <summary>
        /// The fragment is copied through its own Clone and cast back to TextFragment, while the
        /// string reference is reused, which string immutability allows.
        /// </summary>
        public Object Clone()
        {
            return new TextFieldWrapper(text, (TextFragment)fragment.Clone());
        }
        private TextFragment fragment;
        private string text;
    }
   
    /// <summary>
    /// Text control for change-log entries that raises the base input length limit to 2048.
    /// </summary>
    public class FormattedTextControlChangeLog : FormattedTextControl
    {
        private const int maxLengthChangeLogTexts = 2048;
        public FormattedTextControlChangeLog(bool multi) : base( multi )
        {
            // Runs after base(multi) has finished, so this value replaces any limit the base
            // constructor set.
            base.maxLengthInputConstraints = maxLengthChangeLogTexts;
        }
    }

    /// <summary>
    /// Edit data for a placeholder. It shows a resource caption through ToString, accepts every
    /// property and value, and carries an Index that is never set below 1.
    /// </summary>
    public class PlaceHolderEditData : IPropertyValid, IServiceProvider
    {
        public PlaceHolderEditData( IHmiObject obj )
        {
            hmiObject = obj;
            // The caption is read from the resources tied to FormattedTextDropDown under the key
            // placeHolder.Text, and ToString returns that string unchanged.
            ResourceManager resources = new ResourceManager(typeof(FormattedTextDropDown));
            text = resources.GetString("placeHolder.Text");
        }

        public bool IsValid( string propertyName )
        {
            return true;
        }

        public bool IsValid(string propertyName, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;
            return true;
        }

        /// <summary>
        /// Serves only IHmiObject, answering with the constructor's object, which may be null.
        /// Every other service type gets null.
        /// </summary>
        object IServiceProvider.GetService( Type serviceType )
        {
            object service = null;
            if (serviceType == typeof(IHmiObject))
                service = hmiObject;
            return service;
        }

        public bool IsValid(string propertyName, object valueToValidate)
        {
            return true;
        }

        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;
            return true;
        }

        /// <summary>
        /// A scenario with the UserInput flag goes through the overload that reports a reason, and
        /// any other scenario clears the reason and uses the plain overload. Here both paths return
        /// true.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            if ((reason & ValidationScenario.UserInput) != 0)
            {
                return IsValid(propertyName, valueToValidate, out invalidReason);
            }
            else
            {
                invalidReason = null;
                return IsValid(propertyName, valueToValidate);
            }
        }

        public IUserInputConstraints GetUserInputConstraints(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Values below MIN_VALUE are ignored and the old index stays. For example, 0 leaves Index
        /// at 1, while 7 sets it to 7.
        /// </summary>
        public int Index
        {
            get { return index; }
            set 
            {
                try
                {
                    // because of the UIPropertyGrid it makes sense to convert the incoming value
                    int temp = System.Convert.ToInt32(value);
                    if (temp >= MIN_VALUE)
                    {
                        index = temp;
                    }
                }
                catch (Exception ex)
                {
                    /// ignore the exceptions, we don't want to crash
                    ErrorService.AddMessageToLogFile(this, ex);
                    // The exception is logged and swallowed unless it is OutOfMemoryException or
                    // StackOverflowException, which are rethrown. The same rule is repeated in the
                    // other catch blocks of this file.
                    if (ex is OutOfMemoryException || ex is StackOverflowException)
                    {
                        throw;
                    }
                }
            }
        }

        private string text;
        /// <summary>
        /// Starts at MIN_VALUE, so a new object reports Index 1.
        /// </summary>
        private int index = MIN_VALUE;
        private const int MIN_VALUE = 1;
        private IHmiObject hmiObject;

        public override string ToString()
        {
            return this.text;
        }
    }

    /// <summary>
    /// Edit data for inserting a text-list field. It holds the chosen text-list and tag handles and
    /// a field length, and it serves its own spin limits as IHmiLimitsService.
    /// </summary>
    public class TextListEditData : IPropertyAccess, IPropertyValid, IInitData, IServiceProvider, IHmiLimitsService
    {
        private string text;
        private HmiObjectHandle textListHandle;
        private HmiObjectHandle tagHandle;
        private int length;
        private int increment = 1;
        /// <summary>
        /// These defaults, 1 to 65536 in steps of 1, are what the Limits indexer hands out until
        /// Minimum or Maximum is changed.
        /// </summary>
        private int maximum = 65536;
        private int minimum = 1;
        private IHmiObject hmiObject;
        private IHmiObjectMemberSelector tagFilter;

        public TextListEditData(IHmiObject obj)
        {
            hmiObject = obj;
            // The resolved text-list type is used both to find the manager for the caption and as
            // the fallback caption.
            Type type = TypeResolver.Resolve(".Text.HmiTextList");
            try
            {
                // Asks the context's manager host for the text-list manager. If that manager
                // offers resources, its DefaultName string becomes the caption.
                IHmiObjectManagerResources res = (obj.Context.GetService(typeof(IManagerHost)) as IManagerHost).
                    GetManager(type, LoadOptions.None) as IHmiObjectManagerResources;
                if (res != null)
                {
                    text = res.GetString("DefaultName");
                }
            }
            catch (Exception ex)
            {
                /// ignore the exceptions, we don't want to crash
                ErrorService.AddMessageToLogFile(this, ex);
                if (ex is OutOfMemoryException || ex is StackOverflowException)
                {
                    throw;
                }
            }
            // A null or empty caption, including one left by a logged exception, falls back to the
            // resolved type's Name.
            if (text == null || text.Length == 0)
            {
                text = type.Name;
            }
            // Initialize the default length to 5 all Text List because 
            // It corresponds to the default Text Length Elements at the creation of the Text List
            this.length = 5;
        }

        #region IPropertyAccess Members
        /// <summary>
        /// The IPropertyAccess members in this region are inert. Both SetProperty overloads and
        /// both SetProperties overloads return PropertyNotFound with a null result table. The
        /// getters return null with Error, and the indexer ignores writes.
        /// </summary>
        public PropertyResults SetProperty(string propertyName, object propertyValue)
        {
            return PropertyResults.PropertyNotFound;
        }

        public PropertyResults SetProperty(string propertyName, object propertyValue, bool cloneReference)
        {
            return PropertyResults.PropertyNotFound;
        }

        public PropertyResults SetProperties(IDictionary propertyNameValue, out System.Collections.IDictionary propertyNameResult)
        {
            propertyNameResult = null;
            return PropertyResults.PropertyNotFound;
        }

        public PropertyResults SetProperties(IDictionary propertyNameValue, out System.Collections.IDictionary propertyNameResult, bool cloneReferences)
        {
            propertyNameResult = null;
            return PropertyResults.PropertyNotFound;
        }

        public object GetProperty(string propertyName, out PropertyResults propertyResult)
        {
            propertyResult = PropertyResults.Error;
            return null;
        }

        public object GetProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference)
        {
            propertyResult = PropertyResults.Error;
            cloneReference = false;
            return null;
        }

        public IDictionary GetProperties(ICollection propertyNames, out IDictionary propertyNameResult)
        {
            propertyNameResult = null;
            return null;
        }

        public IDictionary GetProperties(ICollection propertyNames, out IDictionary propertyNameResult, bool cloneReferences)
        {
            propertyNameResult = null;
            cloneReferences = false;
            return null;
        }

        public object GetDefaultProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference)
        {
            propertyResult = PropertyResults.Error;
            return null;
        }

        public ICollection PropertyNames
        {
            get
            {
                return null;
            }
        }

        public object this[string propertyName]
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool IsReadonly(string propertyName)
        {
            return false;
        }

        #endregion
        #region IPropertyValid Members

        public bool IsValid(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// Supplies no initial values for objects created from this editor, unlike
        /// TagEditData.InitData.
        /// </summary>
        public IDictionary InitData(Type typeToCreate, string propertyName, string filter)
        {            
            return null;
        }

        #endregion
        public override string ToString()
        {
            return text;
        }
        /// <summary>
        /// Returns itself for IHmiLimitsService so a spin editor can query the limits. It returns
        /// the owning object for IHmiObject and null for anything else.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IHmiLimitsService))
                return this;
            object service = null;
            if (serviceType == typeof(IHmiObject))
                service = hmiObject;
            return service;
        }

        public bool IsValid(string propertyName, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;
            return true;
        }

        /// <summary>
        /// Only a TagHandle value given as an HmiObjectHandle is checked. The handle is resolved in
        /// the owner's context, and the value is rejected when it resolves to a tag with ArrayCount
        /// above 1. For example, a 10-element array tag returns false, while a tag with ArrayCount
        /// 1 or an unresolvable handle returns true.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate)
        {
            // check the tag only if the tag array count is greater than 1
            if ((hmiObject != null) && (propertyName != null) && (propertyName.CompareTo(SerializationNames.TagHandle) == 0) && (valueToValidate is HmiObjectHandle))
            {
                HmiObjectHandle handle = (HmiObjectHandle)valueToValidate;
                IHmiObject resolvedObject = handle.GetHmiObject(hmiObject.Context);
                if (resolvedObject != null)
                {
                    IHmiTag tag = resolvedObject.BaseHmiObject as IHmiTag;
                    if (tag != null && ((IHmiArray)tag).ArrayCount > 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the same TagHandle array check as the two-argument overload, and invalidReason
        /// stays null even when the value is rejected.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;

            invalidReason = null;
            // check the tag only if the tag array count is greater than 1
            if ((hmiObject != null) && (propertyName != null) && (propertyName.CompareTo(SerializationNames.TagHandle) == 0) && (valueToValidate is HmiObjectHandle))
            {
                HmiObjectHandle handle = (HmiObjectHandle)valueToValidate;
                IHmiObject resolvedObject = handle.GetHmiObject(hmiObject.Context);
                if (resolvedObject != null)
                {
                    IHmiTag tag = resolvedObject.BaseHmiObject as IHmiTag;
                    if (tag != null && ((IHmiArray)tag).ArrayCount > 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Both branches run the same array check, so the UserInput flag only decides which
        /// overload clears invalidReason.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            if ((reason & ValidationScenario.UserInput) != 0)
            {
                return IsValid(propertyName, valueToValidate, out invalidReason);
            }
            else
            {
                invalidReason = null;
                return IsValid(propertyName, valueToValidate);
            }
        }

        public IUserInputConstraints GetUserInputConstraints(string propertyName)
        {
            return null;
        }
        #region IPropertyAccess Members

        [TypeConverter(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter))]
        [Editor(typeof(UIObjectPickerEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ApplicableTypes(".Text.HmiTextList")]
        public HmiObjectHandle TextListHandle
        {
            get { return textListHandle; }
            set
            {
                textListHandle = value;
            }
        }

        [TypeConverter(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter))]
        [Editor(typeof(UIObjectPickerEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "", false, true, ValidationStyle.Array)]
        public HmiObjectHandle TagHandle
        {
            get
            {
                return tagHandle;
            }
            set
            {
                tagHandle = value;
            }
        }
        /// <summary>
        /// Any value Convert.ToInt32 accepts is stored as given. Minimum and Maximum are not
        /// applied here and reach the spin editor only through the Limits indexer.
        /// </summary>
        [Editor(typeof(UISpinEditorPrxLimits), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Length
        {
            get { return length; }
            set
            {
                try
                {
                    length = System.Convert.ToInt32(value);
                }
                catch (Exception ex)
                {
                    /// ignore the exceptions, we don't want to crash
                    ErrorService.AddMessageToLogFile(this, ex);
                    if (ex is OutOfMemoryException || ex is StackOverflowException)
                    {
                        throw;
                    }
                }
            }
        }

        public int Increment
        {
            get { return increment; }
            set { increment = value; }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        /// <summary>
        /// Returns a new Limits built from the current Minimum and Maximum, whatever descriptor is
        /// passed. By default that is 1 to 65536.
        /// </summary>
        public Limits this[PropertyDescriptor pd]
        {
            get
            {
                return new Limits(minimum, maximum);
            }
        }
        public IHmiObjectMemberSelector TagFilter
        {
            get
            {
                return tagFilter;
            }
            set
            {
                tagFilter = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Edit data for inserting a tag field. It holds the tag handle, display type and length, and
    /// calls OnPropertyChanged when these change. When a tag is created from the picker, it
    /// suggests a data type that matches the display type.
    /// </summary>
    public class TagEditData : IPropertyAccess, IPropertyValid, IInitData, IServiceProvider,IHmiHelperObject, IHmiLimitsService
    {
        /// <summary>
        /// Called after TagHandle, DisplayType and TagFilter change and from
        /// TagEditDataNormal.Length. It does nothing here, so any reaction needs an override.
        /// </summary>
        public virtual void OnPropertyChanged(string property)
        {
        }
        private string text;
        private HmiObjectHandle tagHandle;
        /// <summary>
        /// Protected so TagEditDataNormal can expose it through its own notifying Length property.
        /// </summary>
        protected int length;
        protected DisplayTypes displayType;
        private int increment = 1;
        private int maximum = 65536;
        private int minimum = 1;
        protected IHmiObject hmiObject;
        private IHmiObjectMemberSelector tagFilter;

        public TagEditData(IHmiObject obj)
        {
            hmiObject = obj;
            Type type = TypeResolver.Resolve(".Tag.HmiTag");
            try
            {
                // A null object is accepted: the resource lookup is skipped and the caption falls
                // back to the type name.
                if (obj != null)
                {
                    IHmiObjectManagerResources res = (obj.Context.GetService(typeof(IManagerHost)) as IManagerHost).
                        GetManager(type, LoadOptions.None) as IHmiObjectManagerResources;
                    if (res != null)
                    {
                        text = res.GetString("DefaultName");
                    }
                }
            }
            catch (Exception ex)
            {
                /// ignore the exceptions, we don't want to crash
                ErrorService.AddMessageToLogFile(this, ex);
                if (ex is OutOfMemoryException || ex is StackOverflowException)
                {
                    throw;
                }
            }
            if (string.IsNullOrEmpty(text))
            {
                text = type.Name;
            }
        }

        #region IPropertyAccess Members
        /// <summary>
        /// Unlike the text-list TagHandle, the picker filter here excludes array tags and array
        /// elements.
        /// </summary>
        [Editor(typeof(UIObjectPickerEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "(IsArrayElement=0) AND (IsArray=0)", false, true, ValidationStyle.Array)]
        [TypeConverter(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter))]
        public HmiObjectHandle TagHandle
        {
            get
            {
                return tagHandle;
            }
            set
            {
                tagHandle = value;
                // The change is announced on every set, even when the same handle is assigned
                // again.
                this.OnPropertyChanged(SerializationNames.TagHandle);
            }
        }
        #endregion
        #region IPropertyAccess Members

        public PropertyResults SetProperty(string propertyName, object propertyValue)
        {
            return PropertyResults.PropertyNotFound;
        }

        public PropertyResults SetProperty(string propertyName, object propertyValue, bool cloneReference)
        {
            return PropertyResults.PropertyNotFound;
        }

        public PropertyResults SetProperties(IDictionary propertyNameValue, out System.Collections.IDictionary propertyNameResult)
        {
            propertyNameResult = null;
            return PropertyResults.PropertyNotFound;
        }

        public PropertyResults SetProperties(IDictionary propertyNameValue, out System.Collections.IDictionary propertyNameResult, bool cloneReferences)
        {
            propertyNameResult = null;
            return PropertyResults.PropertyNotFound;
        }

        public object GetProperty(string propertyName, out PropertyResults propertyResult)
        {
            propertyResult = PropertyResults.Error;
            return null;
        }

        public object GetProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference)
        {
            propertyResult = PropertyResults.Error;
            cloneReference = false;
            return null;
        }

        public IDictionary GetProperties(ICollection propertyNames, out System.Collections.IDictionary propertyNameResult)
        {
            propertyNameResult = null;
            return null;
        }

        public IDictionary GetProperties(ICollection propertyNames, out System.Collections.IDictionary propertyNameResult, bool cloneReferences)
        {
            propertyNameResult = null;
            cloneReferences = false;
            return null;
        }

        public object GetDefaultProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference)
        {
            propertyResult = PropertyResults.Error;
            return null;
        }

        public ICollection PropertyNames
        {
            get
            {
                return null;
            }
        }

        public object this[string propertyName]
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool IsReadonly(string propertyName)
        {
            return false;
        }

        #endregion
        #region IPropertyValid Members

        public bool IsValid(string propertyName)
        {
            return true;
        }

        #endregion
        #region IInitData Members

        /// <summary>
        /// Returns starting properties only when a Tag is created for TagHandle and an owning
        /// object exists. Connection is set to an empty handle, and a DataType handle chosen from
        /// DisplayType is added when one is found. Any other request gets null.
        /// </summary>
        public IDictionary InitData(Type typeToCreate, string propertyName, string filter)
        {
            Hashtable result = new Hashtable();

            if (typeToCreate == TypeResolver.Tag && propertyName.CompareTo(SerializationNames.TagHandle) == 0)
            {
                if (hmiObject != null)
                {
                    result[SerializationNames.Connection] = HmiObjectHandle.Empty;
                    // Data-type manager that the selector below searches.
                    HmiObjectManager managerDt = hmiObject.ManagerHost[TypeResolver.DataType] as HmiObjectManager;
                    // The hmiObject means the TextObject, so to access the 
                    // dynamics use the parent object to use the current Dynamic.
                    IHmiObjects dynamics = null;
                    if (hmiObject.HmiType == TypeResolver.TextObject)
                    {
                        dynamics = hmiObject.ManagerHost[hmiObject.Parent.HmiType];
                    }
                    else
                    {
                        dynamics = hmiObject.Manager;    
                    }
                    
                    // Without that manager the lookup is skipped and the result holds only
                    // Connection.
                    if (dynamics != null)
                    {                       
                        // DateTime, String and Numeric map to 5, Binary, Hexadecimal and Octal map
                        // to 25, and FloatingPoint maps to 10. Any other display type keeps the
                        // starting 5.
                        int internalDataType = 5;
                        switch (this.DisplayType)
                        {
                            case DisplayTypes.DateTime:
                                internalDataType = 5;
                                break;
                            case DisplayTypes.String:
                                internalDataType = 5;
                                break;
                            case DisplayTypes.Numeric:
                                internalDataType = 5;
                                break;
                            case DisplayTypes.Binary:
                            case DisplayTypes.Hexadecimal:
                            case DisplayTypes.Octal:
                                internalDataType = 25;
                                break;
                            case DisplayTypes.FloatingPoint:
                                internalDataType = 10;
                                break;
                        }

                        // Builds a filter on that InternalDataType and the quoted
                        // DataTypeConstants.InternalAsId. For example, FloatingPoint yields
                        // "InternalDataType=10 AND AsId='…'" with that constant filled in.
                        MemberSelector selector = (MemberSelector)Selector.Create(string.Format("InternalDataType={0} AND AsId='{1}'",internalDataType.ToString(),DataTypeConstants.InternalAsId));
                        if (selector != null)
                        {                            
                            // Loads handles matching the selector, passing 1, and takes the first
                            // returned handle as DataType. An empty or null list leaves only
                            // Connection in the result.
                            IList dtList = DAHelper.LoadHandles(managerDt, selector, 1);
                            if (dtList != null && dtList.Count > 0)
                            {
                                result[SerializationNames.DataType] = dtList[0];
                                return result;
                            }
                        }

                    }
                    return result;                    
                }                
                
            }
            return null;
        }

        #endregion
        public override string ToString()
        {
            return text;
        }
        /// <summary>
        /// The combo offers only String, Numeric, DateTime and FloatingPoint, although InitData
        /// also maps Binary, Hexadecimal and Octal.
        /// </summary>
        [Siemens.Welrator.Hmi.Utah.Device.Range(DisplayTypes.String, DisplayTypes.Numeric, DisplayTypes.DateTime, DisplayTypes.FloatingPoint)]
        [TypeConverter(typeof(UIEnumTypeConverter))]
        [Editor(typeof(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumComboEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual DisplayTypes DisplayType
        {
            get { return displayType; }
            set
            {
                // Assigning the current value again does nothing, so no change notification is
                // raised.
                if (displayType != value)
                {
                    try 
                    {
                    displayType = value;
                    }
                    catch (Exception ex)
                    {
                        /// ignore the exceptions, we don't want to crash
                        ErrorService.AddMessageToLogFile(this, ex);
                        if (ex is OutOfMemoryException || ex is StackOverflowException)
                        {
                            throw;
                        }
                    }

                    this.OnPropertyChanged(SerializationNames.DisplayType);
                }
            }
        }
       
        #region IServiceProvider Members

        /// <summary>
        /// Same answers as in TextListEditData: itself for IHmiLimitsService, the owning object for
        /// IHmiObject, and null for any other type.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IHmiLimitsService))
                return this;
            object service = null;
            if (serviceType == typeof(IHmiObject))
                service = hmiObject;
            return service;
        }

        #endregion

        #region IValidProperty Members

        public bool IsValid(string propertyName, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;
            return true;
        }

        /// <summary>
        /// Same TagHandle check as in TextListEditData: a handle resolving to a tag with ArrayCount
        /// above 1 is rejected, and every other case returns true.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate)
        {
            // check the tag only if the tag array count is greater than 1
            if ((hmiObject != null) && (propertyName != null) && (propertyName.CompareTo(SerializationNames.TagHandle) == 0) && (valueToValidate is HmiObjectHandle))
            {
                HmiObjectHandle handle = (HmiObjectHandle)valueToValidate;
                IHmiObject resolvedObject = handle.GetHmiObject(hmiObject.Context);
                if (resolvedObject != null)
                {
                    IHmiTag tag = resolvedObject.BaseHmiObject as IHmiTag;
                    if (tag != null && ((IHmiArray)tag).ArrayCount > 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }         
        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;
            // check the tag only if the tag array count is greater than 1
            if ((hmiObject != null) && (propertyName != null) && (propertyName.CompareTo(SerializationNames.TagHandle) == 0) && (valueToValidate is HmiObjectHandle))
            {
                HmiObjectHandle handle = (HmiObjectHandle)valueToValidate;
                IHmiObject resolvedObject = handle.GetHmiObject(hmiObject.Context);
                if (resolvedObject != null)
                {
                    IHmiTag tag = resolvedObject.BaseHmiObject as IHmiTag;
                    if (tag != null && ((IHmiArray)tag).ArrayCount > 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }         

        /// <summary>
        /// UserInput scenarios take the reason-reporting overload and others the plain one. Both
        /// run the same array check.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            if ((reason & ValidationScenario.UserInput) != 0)
            {
                return IsValid(propertyName, valueToValidate, out invalidReason);
            }
            else
            {
                invalidReason = null;
                return IsValid(propertyName, valueToValidate);
            }
        }        

        public IUserInputConstraints GetUserInputConstraints(string propertyName)
        {
            return null;
        }


        #endregion

        #region IHmiHelperObject Members

        /// <summary>
        /// Exposes the object given to the constructor, which may be null because the constructor
        /// accepts null.
        /// </summary>
        public IHmiObject ReferredObject
        {
            get
            {
                return hmiObject;
            }
        }

        #endregion

        #region IHmiLimitsService Members

        public int Increment
        {
            get { return increment; }
            set { increment = value; }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        /// <summary>
        /// Returns the current Minimum and Maximum for every descriptor, 1 to 65536 unless they are
        /// changed.
        /// </summary>
        public Limits this[PropertyDescriptor pd]
        {
            get
            {
                return new Limits(minimum, maximum);
            }
        }

        #endregion

        public IHmiObjectMemberSelector TagFilter
        {
            get
            {
                return tagFilter;
            }
            set
            {
                tagFilter = value;
                // Announced on every assignment, whether or not the filter changed.
                this.OnPropertyChanged(SerializationNames.TagFilter);

            }
        }
    }
    /// <summary>
    /// Tag edit data that adds a notifying Length and starts with String display and length 5.
    /// </summary>
    public class TagEditDataNormal : TagEditData, ITagEditDataNormal
    {

        /// <summary>
        /// Called from the constructor after the base constructor, so the virtual DisplayType
        /// setter and OnPropertyChanged already run during construction. An override in a
        /// further-derived class therefore executes before that class's own constructor body.
        /// Length moves from 0 to 5, so it announces a change, and DisplayType announces one unless
        /// String equals the field's default value.
        /// </summary>
        private  void InitDefaults()
        {
            DisplayType = DisplayTypes.String;
            Length = 5;           
        }
        public TagEditDataNormal(IHmiObject obj)
            : base(obj)
        {
            InitDefaults();
        }
        #region IPropertyAccess Members

        [Editor(typeof(UISpinEditorPrxLimits), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Length
        {
            get { return length; }
            set
            {
               int len = System.Convert.ToInt32(value);                
                if (length != len)
                {
                    try
                    {
                        length = System.Convert.ToInt32(value);
                    }
                    catch (Exception ex)
                    {
                        /// ignore the exceptions, we don't want to crash
                        ErrorService.AddMessageToLogFile(this, ex);
                        if (ex is OutOfMemoryException || ex is StackOverflowException)
                        {
                            throw;
                        }
                    }
                    this.OnPropertyChanged(SerializationNames.Length);
                }
            }
        }


        #endregion
    }
}
