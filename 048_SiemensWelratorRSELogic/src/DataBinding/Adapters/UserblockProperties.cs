using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.VariableTable;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;
using __res = Siemens.Welrator.Rse.Logic.__res;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    //*****************************************************************
    // Comment adapter (InstancePropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for the Comment-property (<code>string</code>) of <see cref="SingleParameterData"/> object
    /// </summary>
    public class InterfaceArgumentCommentAdapter : InstancePropertyAdapterBase
    {

        /// <summary>
        /// Identifies which interface argument this adapter edits. It holds the parameter data
        /// together with its index, UserBlockInterfaceDataIdentifier, which is passed to the proxy
        /// on every write.
        /// </summary>
        private IUserBlockInterfaceDataPropertyContainer m_UserBlockInterfaceData;

        /// <summary>
        /// Longest comment accepted by ValidateValue, in characters. A comment of 79 characters
        /// passes and one of 80 is flagged as too long.
        /// </summary>
        private const int c_MaxArgumentCommentLength = 79;

        //***************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        /// <exception cref="ArgumentNullException">if any parameter is null</exception>
        /// <param name="instDataPropertyDataContainer">IRseInstDataPropertyDataContainer to bind to by this adapter</param>
        [ExcludeFromCodeCoverage]
        internal InterfaceArgumentCommentAdapter(IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData,
            IRseInstanceData instanceData, IPropertyContainer container)
            : base(instanceData, container)
            
        {
            m_UserBlockInterfaceData = userBlockInterfaceData;
        }

        //###############################################################
        // Adapter Specific Methods/Properties

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("UserBlockInterfaceComment"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(string)); }
        }

        /// <summary>
        /// Property is Enabled
        /// </summary>
        public override bool Enable
        {
            // Always false, so the UI shows the comment but never lets the user edit it.
            [ExcludeFromCodeCoverage]
            get
            {
                // argument comment is not changeable
                return false;
            }
        }

        /// <summary>
        /// Property is read-only
        /// </summary>
        public override bool ReadOnly
        {
            [ExcludeFromCodeCoverage]
            get
            {
                // Derived from Enable, so making the comment editable only requires changing
                // Enable.
                return (!Enable);
            }
        }

        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return (new StringConverter()); }
        }


        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the data object!
        /// 
        /// For usage of this function, see also ValidateValue and UserblockAdapter member comments.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid value parameter</exception>
        /// <exception cref="ArgumentException">invalid value type</exception>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
                // The comment is first written into the local parameter data and then pushed to
                // the proxy. Both steps are needed, because the proxy call receives the whole
                // parameter record rather than just the comment.
                m_UserBlockInterfaceData.SingleParameterData.Comment = (String)value;
                // The identifier tells the proxy which argument slot to overwrite with this
                // record.
                SettingsProxy.SetUserBlockInterfaceArgumentData(m_UserBlockInterfaceData.SingleParameterData, m_UserBlockInterfaceData.UserBlockInterfaceDataIdentifier);
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // The value is read from the adapter's own parameter record, not from the proxy, so it
            // shows what this adapter last wrote or was constructed with.
            return m_UserBlockInterfaceData.SingleParameterData.Comment;
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString
                (
                "UndoDesciption_ArgumentComment",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                __res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid inputValue or errorInfo parameters</exception>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {

            // A null input is rejected with an exception here instead of being reported through
            // errorInfo.
            if (inputValue == null)
            {
                throw new ArgumentNullException("inputValue");
            }

            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }


           // Only a value that the StringConverter accepts reaches the length check; otherwise the
           // conversion helper has already filled in errorInfo.
           if (ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo))
            {
                String Name = (String)TypeConverter.ConvertFrom(inputValue);

                // The limit is applied to the converted string. For example, a 100-character input
                // exceeds 79 and is flagged as an error.
                if (Name.Length > c_MaxArgumentCommentLength)
                {
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = new MultiLanguageString
                        (
                            "BusinessLogicUserBlock_CommentToLong",
                            Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                            __res.General.ResourceManager.BaseName
                        ).ToString(CultureInfo.InvariantCulture);
                    return true;
                }

                return false;
            }

            return (false);
        }

        //###############################################################
        // Property Change Event Handling

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // The display refreshes when any interface argument changes, because the proxy raises
            // one event for the whole argument set.
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            // Also refreshes when the called user block changes, because that replaces the
            // argument list this adapter points into.
            RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            // Both subscriptions from RegisterEvents must be removed here, so that no proxy event
            // keeps a reference to this adapter.
            UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }
    }

    //*****************************************************************
    // Typ adapter (InstancePropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for the Typ-property (<code>string</code>) of <see cref="SingleParameterData"/> object
    /// </summary>
    public class InterfaceArgumentTypAdapter : SettingsPropertyAdapterBase
    {
        /// <summary>
        /// Identifies the argument whose type is shown. This adapter only reads it and never writes
        /// to it.
        /// </summary>
        private IUserBlockInterfaceDataPropertyContainer m_UserBlockInterfaceData;

        //***************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        /// <exception cref="ArgumentNullException">if any parameter is null</exception>
        /// <param name="instDataPropertyDataContainer">IRseInstDataPropertyDataContainer to bind to by this adapter</param>
        [ExcludeFromCodeCoverage]
        internal InterfaceArgumentTypAdapter(IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData,
            IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            m_UserBlockInterfaceData = userBlockInterfaceData;
        }

        //###############################################################
        // Adapter Specific Methods/Properties

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("UserBlockInterfaceTyp"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(string)); }
        }

        /// <summary>
        /// The argument type is fixed by the user block's interface, so it is displayed but never
        /// edited.
        /// </summary>
        public override bool ReadOnly
        {
            [ExcludeFromCodeCoverage]
            get { return true; }
        }

        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return(new StringConverter()); }
        }

        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the data object!
        /// 
        /// For usage of this function, see also ValidateValue and UserblockAdapter member comments.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid value parameter</exception>
        /// <exception cref="ArgumentException">invalid value type</exception>
        /// <param name="value">The value to set</param>
        /// 
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // Returns the variable type recorded for this argument as it stands.
            return m_UserBlockInterfaceData.SingleParameterData.VariableType;
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        [ExcludeFromCodeCoverage]
        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString
                (
                "UndoDesciption_ArgumentType",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                __res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid inputValue or errorInfo parameters</exception>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Checks only that the value converts to a string; no other rule applies to the type.
            return (ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo));
        }

        //###############################################################
        // Property Change Event Handling

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }
    }

    //*****************************************************************
    // Name adapter (InstancePropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for the Name-property (<code>string</code>) of <see cref="InterfaceArgumentData"/> object
    /// </summary>
    public class InterfaceArgumentNameAdapter : InstancePropertyAdapterBase
    {

        private IUserBlockInterfaceDataPropertyContainer m_UserBlockInterfaceData;

        /// <summary>
        /// Maximum argument name length, in characters. CheckMappedArgumentName inserts this number
        /// into the "too long" message through String.Format.
        /// </summary>
        private const int m_MaxArgumentNameLength = 24;

        //***************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        /// <exception cref="ArgumentNullException">if any parameter is null</exception>
        /// <param name="instDataPropertyDataContainer">IRseInstDataPropertyDataContainer to bind to by this adapter</param>
        [ExcludeFromCodeCoverage]
        internal InterfaceArgumentNameAdapter(IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData,
            IRseInstanceData instanceData, IPropertyContainer container)
            : base(instanceData, container)
        {
            m_UserBlockInterfaceData = userBlockInterfaceData;
        }

        //###############################################################
        // Adapter Specific Methods/Properties

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("UserBlockInterfaceMappedArgumentName"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(string)); }
        }

        /// <summary>
        /// Property is Enabled
        /// </summary>
        public override bool Enable
        {
            [ExcludeFromCodeCoverage]
            get
            {
                // Always false, so the name cannot be edited in the UI.
                return false;
            }
        }

        /// <summary>
        /// Property is read-only
        /// </summary>
        public override bool ReadOnly
        {
            [ExcludeFromCodeCoverage]
            get
            {
                // Fixed to true and not derived from Enable, so ReadOnly stays true even if Enable
                // is changed later.
                return true;
            }
        }


        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return (new StringConverter()); }
        }

        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the data object!
        /// 
        /// For usage of this function, see also ValidateValue and UserblockAdapter member comments.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid value parameter</exception>
        /// <exception cref="ArgumentException">invalid value type</exception>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
                // The name is written into the local record first, and then the whole record is
                // sent to the proxy under this argument's index.
                m_UserBlockInterfaceData.SingleParameterData.VariableName = (String)value;
                SettingsProxy.SetUserBlockInterfaceArgumentData(m_UserBlockInterfaceData.SingleParameterData, m_UserBlockInterfaceData.UserBlockInterfaceDataIdentifier);
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            return m_UserBlockInterfaceData.SingleParameterData.VariableName;
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString
                (
                "UndoDesciption_ArgumentName",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                __res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid inputValue or errorInfo parameters</exception>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {

            // A null errorInfo throws. A null inputValue, by contrast, is left to the conversion
            // helper.
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }


            // The name rules run only for an editable, convertible value. Their result is copied
            // into errorInfo, while the return value stays true either way.
            if ((!ReadOnly) && (ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo)))
            {
                // The checks run in a fixed order and each one runs only while no earlier check
                // has failed, so errorInfo carries only the first rule that failed.
                ErrorInfo ei = CheckMappedArgumentName((String)TypeConverter.ConvertFrom(inputValue), m_UserBlockInterfaceData);
                ei.CopyTo(errorInfo);
            }

            return true;
        }

        //###############################################################
        // Property Change Event Handling

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }

        //##########################################################################
        /// <summary>
        /// Get Problemstring for a specific Userblockname
        /// </summary>
        /// <param name="name">userblockname which should be checked</param>
        /// <returns>ErrorInfo</returns>
        //##########################################################################
        private ErrorInfo CheckMappedArgumentName(string name, IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData)
        {
            // Both arguments are required; a null for either one throws rather than producing an
            // error entry.
            if (userBlockInterfaceData == null)
            {
                throw new ArgumentNullException("userBlockInterfaceData");     
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            string valName;
            System.Text.RegularExpressions.Regex reg;

            // The result starts in the Normal state with an empty description, and each check
            // below runs only while the state is still Normal.
            ErrorInfo ei = new ErrorInfo();

            ei.ErrorDescription = string.Empty;
            ei.ErrorState = ErrorState.Normal;
            
            // Is the name empty?
            if (ei.ErrorState == ErrorState.Normal)
            {
                // This check must stay first. The first-character and last-character checks below
                // call Substring, which would throw on an empty name.
                if (name.Length == 0)
                {
                    ei.ErrorState = ErrorState.Error;
                    ei.ErrorDescription = new MultiLanguageString
                        (
                            "BusinessLogicUserBlock_NameCouldNotBeEmpty",
                            Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                            __res.General.ResourceManager.BaseName
                        ).ToString(CultureInfo.InvariantCulture);
                }
            }

            // Is the name already used for another interface parameter?
            if (ei.ErrorState == ErrorState.Normal)
            {
                // Scans every argument of the user block except this one. The loop index is
                // compared with UserBlockInterfaceDataIdentifier, so the identifier is treated as
                // a position in ExistingSingleUserBlockParameterDatas.
                for (int i = 0; i < (InstanceData.UserBlockDataCollection.ExistingSingleUserBlockParameterDatas.Count); i++)
                {
                    // Skips the argument's own slot, so keeping the current name unchanged is not
                    // reported as a duplicate.
                    if (i != userBlockInterfaceData.UserBlockInterfaceDataIdentifier)
                    {
                        // The comparison uses plain string equality, so it is case-sensitive:
                        // "Speed" and "speed" count as different names.
                        if (InstanceData.UserBlockDataCollection.ExistingSingleUserBlockParameterDatas[i].VariableName == name)
                        {
                            ei.ErrorState = ErrorState.Error;
                            ei.ErrorDescription = new MultiLanguageString
                                (
                                    "BusinessLogicUserBlock_NameAlreadyExists",
                                    Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                    __res.General.ResourceManager.BaseName
                                ).ToString(CultureInfo.InvariantCulture);
                            // The first duplicate found is enough to report the error, so the scan
                            // stops there.
                            break;
                        }
                    }
                }
            }

            // Is the name too long?
            if (ei.ErrorState == ErrorState.Normal)
            {
                if (name.Length > m_MaxArgumentNameLength)
                {
                    ei.ErrorState = ErrorState.Error;
                    string tooLongText = new MultiLanguageString
                        (
                            "BusinessLogicUserBlock_NameToLong",
                            Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                            __res.General.ResourceManager.BaseName
                        ).ToString(CultureInfo.InvariantCulture);
                    // The resource text is used as a format string, with the maximum length as
                    // argument {0}. For example, a 30-character name produces the message with 24
                    // inserted.
                    ei.ErrorDescription = String.Format(CultureInfo.InvariantCulture, tooLongText, m_MaxArgumentNameLength);
                }
            }

            // Is the name valid because of the first token used?
            if (ei.ErrorState == ErrorState.Normal)
            {
                // Safe from an empty name, because the empty-name check has already set the Error
                // state and this block is skipped in that case.
                valName = name.Substring(0, 1);
                // The first character must be an ASCII letter or an underscore. For example,
                // "1speed" fails here, while "_speed" passes this check.
                reg = new System.Text.RegularExpressions.Regex("^[a-zA-Z_]$");

                if (!reg.IsMatch(valName))
                {
                    ei.ErrorState = ErrorState.Error;
                    ei.ErrorDescription = new MultiLanguageString
                        (
                            "BusinessLogicUserBlock_NoValidFirstTokenUsed",
                            Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                            __res.General.ResourceManager.BaseName
                        ).ToString(CultureInfo.InvariantCulture);
                }
            }

            // Is the name valid because of the token used?
            if (ei.ErrorState == ErrorState.Normal)
            {
                // Every character must be an ASCII letter, digit or underscore. For example,
                // "spe-ed" and "späed" both fail here.
                reg = new System.Text.RegularExpressions.Regex("^[a-zA-Z_][a-zA-Z0-9_]*$");

                if (!reg.IsMatch(name))
                {
                    ei.ErrorState = ErrorState.Error;
                    ei.ErrorDescription = new MultiLanguageString
                        (
                            "BusinessLogicUserBlock_NoValidTokenUsed",
                            Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                            __res.General.ResourceManager.BaseName
                        ).ToString(CultureInfo.InvariantCulture);
                }
            }

            // Is the name valid because of the last token used?
            if (ei.ErrorState == ErrorState.Normal)
            {
                // The name's length is at least 1 at this point, so taking one character from
                // position Length - 1 always works.
                valName = name.Substring(name.Length - 1, 1);
                // The last character must be a letter or a digit. For example, "speed_" fails,
                // even though a trailing underscore passes the whole-name check above.
                reg = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9]$");

                if (!reg.IsMatch(valName))
                {
                    ei.ErrorState = ErrorState.Error;
                    ei.ErrorDescription = new MultiLanguageString
                        (
                            "BusinessLogicUserBlock_NoValidLastTokenUsed",
                            Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                            __res.General.ResourceManager.BaseName
                        ).ToString(CultureInfo.InvariantCulture);
                }
            }

            // Is the name valid because of the a token sequence used?
            if (ei.ErrorState == ErrorState.Normal)
            {
                // Two underscores in a row are rejected anywhere in the name. For example, "a__b"
                // fails, while "a_b_c" passes.
                if (name.Contains("__"))
                {
                    ei.ErrorState = ErrorState.Error;
                    ei.ErrorDescription = new MultiLanguageString
                        (
                            "BusinessLogicUserBlock_NoValidUnderscoresInSequence",
                            Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                            __res.General.ResourceManager.BaseName
                        ).ToString(CultureInfo.InvariantCulture);
                }
            }

            return (ei);
        }   
    }

    //*****************************************************************
    // Description adapter (InstancePropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for the Description-property (<code>string</code>) of <see cref="SingleParameterData"/> object
    /// </summary>
    public class InterfaceArgumentDescriptionAdapter : InstancePropertyAdapterBase
    {

        /// <summary>
        /// Identifies the argument whose description mapping is shown; it is also passed to the
        /// converter to work out which mappings are possible.
        /// </summary>
        private IUserBlockInterfaceDataPropertyContainer m_UserBlockInterfaceData;

       
        //***************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        /// <exception cref="ArgumentNullException">if any parameter is null</exception>
        /// <param name="instDataPropertyDataContainer">IRseInstDataPropertyDataContainer to bind to by this adapter</param>
        [ExcludeFromCodeCoverage]
        internal InterfaceArgumentDescriptionAdapter(IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData,
            IRseInstanceData instanceData, IPropertyContainer container)
            : base(instanceData, container)
        {
            m_UserBlockInterfaceData = userBlockInterfaceData;
        }

        //###############################################################
        // Adapter Specific Methods/Properties

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            [ExcludeFromCodeCoverage]
            get { return ("UserBlockInterfaceDescription"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(string)); }
        }

        public override bool Enable
        {
            [ExcludeFromCodeCoverage]
            get
            {
                // Always false, so the description mapping is shown but cannot be chosen in the
                // UI.
                return false;
            }
        }

        /// <summary>
        /// Property is read-only
        /// </summary>
        public override bool ReadOnly
        {
            [ExcludeFromCodeCoverage]
            get
            {
                return (!Enable);
            }
        }


        public override TypeConverter TypeConverter
        {
            // A converter is rebuilt on each access from the current set of possible mappings, so
            // the list offered always reflects the latest state of the user block.
            [ExcludeFromCodeCoverage]
            get { return (new InterfaceArgumentCollectionConverter(InstanceData.UserBlockDataCollection.GetPossibleMappingsDescriptions(m_UserBlockInterfaceData), ServiceProvider)); }
        }

        //***************************************************************
        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the data object!
        /// 
        /// For usage of this function, see also ValidateValue and UserblockAdapter member comments.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid value parameter</exception>
        /// <exception cref="ArgumentException">invalid value type</exception>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
            // Writes happen only while Enable is true; otherwise the call does nothing.
            if (Enable)
            {
                // The record is changed through the local variable temp and then sent to the proxy
                // as a whole under this argument's index.
                SingleUserBlockParameterData temp = m_UserBlockInterfaceData.SingleParameterData;
                // The value must be a VariableLogicalKey; any other type makes the cast throw.
                temp.VarLogicalKey = (VariableLogicalKey)value;
                    // A key of -1 means that no variable is mapped. IsUsed is derived from the key
                    // here so the two fields always agree.
                    if ((int)temp.VarLogicalKey == -1)
                    {
                        temp.IsUsed = false;
                    }
                    else
                    {
                        temp.IsUsed = true;
                    }
                    
                SettingsProxy.SetUserBlockInterfaceArgumentData(temp, m_UserBlockInterfaceData.UserBlockInterfaceDataIdentifier);
            }
        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // Returns the logical key itself rather than a text; the TypeConverter turns it into a
            // description for display.
            return m_UserBlockInterfaceData.SingleParameterData.VarLogicalKey;
            
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString
                (
                "UndoDesciption_ArgumentDescription",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                __res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Every value is accepted here; no check is made on the chosen key.
            return true;
        }

        //###############################################################
        // Property Change Event Handling

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }
    }

    //*****************************************************************
    // Mappingrequiered adapter (InstancePropertyAdapterBase)
    //*****************************************************************
    /// <summary>
    /// Adapter for the MappingRequired-property (<code>bool</code>) of <see cref="SingleParameterData"/> object
    /// </summary>
    public class InterfaceArgumentMappingRequiredAdapter : InstancePropertyAdapterBase
    {
        
        /// <summary>
        /// Identifies the argument whose IsUsed flag this adapter reads and writes.
        /// </summary>
        private IUserBlockInterfaceDataPropertyContainer m_UserBlockInterfaceData;

        //***************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        /// <exception cref="ArgumentNullException">if any parameter is null</exception>
        /// <param name="instDataPropertyDataContainer">IRseInstDataPropertyDataContainer to bind to by this adapter</param>
        [ExcludeFromCodeCoverage]
        internal InterfaceArgumentMappingRequiredAdapter(IRseInstanceData instanceData,
            IPropertyContainer container, IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData)
            : base(instanceData, container)
        {
            m_UserBlockInterfaceData = userBlockInterfaceData;
        }

        //###############################################################
        // Adapter Specific Methods/Properties

        /// <summary>
        /// Name of the property that is handled by this adapter
        /// </summary>
        public override string PropertyName
        {
            // This string is the property name used for binding and has to match what the
            // container looks up, spelling included.
            [ExcludeFromCodeCoverage]
            get { return ("UserBlockInterfaceMappingRequiered"); }
        }

        /// <summary>
        /// Type of the property that is handled by this adapter
        /// </summary>
        public override Type PropertyType
        {
            [ExcludeFromCodeCoverage]
            get { return (typeof(bool)); }
        }

        /// <summary>
        /// Property is Enabled
        /// </summary>
        public override bool Enable
        {
            [ExcludeFromCodeCoverage]
            get
            {
                // Always false, so the flag is displayed but cannot be toggled in the UI.
                return false;
            }
        }

        /// <summary>
        /// Property is read-only
        /// </summary>
        public override bool ReadOnly
        {
            [ExcludeFromCodeCoverage]
            get
            {
                return (!Enable);
            }
        }

        public override TypeConverter TypeConverter
        {
            [ExcludeFromCodeCoverage]
            get { return (new RSEBooleanConverter()); }
        }

        /// <summary>
        /// Sets the value of the represented property. Use this method to set value without placing a command on the undo-stack.
        /// Use this method only to set a value directly (and internally) to the data object!
        /// 
        /// For usage of this function, see also ValidateValue and UserblockAdapter member comments.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid value parameter</exception>
        /// <exception cref="ArgumentException">invalid value type</exception>
        /// <param name="value">The value to set</param>
        [ExcludeFromCodeCoverage]
        public override void SetValueWithoutCommand(object value)
        {
            bool boolValue = false;
            bool updateSingleParameterData = true;

            // Only a boxed bool is applied. Any other value, null included, is ignored without an
            // error, so nothing is written.
            if ((value is Boolean))
            {
                boolValue = Convert.ToBoolean(value);
                updateSingleParameterData = false;
            }

            // The flag is inverted: it is false exactly when a bool was received, and only then is
            // the write done.
            if (!updateSingleParameterData)
            {
                // Writes IsUsed into the local record and then sends the whole record to the proxy
                // under this argument's index.
                m_UserBlockInterfaceData.SingleParameterData.IsUsed = boolValue;
                SettingsProxy.SetUserBlockInterfaceArgumentData(m_UserBlockInterfaceData.SingleParameterData, m_UserBlockInterfaceData.UserBlockInterfaceDataIdentifier);

            }

        }

        /// <summary>
        /// Returns the value of the represented property
        /// </summary>
        /// <returns>Value of the represented property</returns>
        protected override object InternPropertyValue()
        {
            // Read from the instance data's parameter collection rather than from the local
            // record, so the result reflects the stored state.
            return (GetUserBlockInterfaceMappingRequiered(m_UserBlockInterfaceData));
        }

        /// <summary>
        /// Gets undo description from resources based on the current value of the property adapter. This method
        /// is invoked from SetValueWithUndo() method.
        /// <para>
        /// Overwrite this method if you want to return your own undo description
        /// </para>
        /// </summary>
        /// <returns>Undo description</returns>
        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString
                (
                "UndoDesciption_ArgumentMappingRequired",
                Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                __res.General.ResourceManager.BaseName
                );
        }

        /// <summary>
        /// Checks if the given value (inputValue) can be converted to the source 
        /// type of this adapter. See class description for more details.
        /// </summary>
        /// <exception cref="ArgumentNullException">invalid inputValue or errorInfo parameters</exception>
        /// <param name="inputValue">Value that should be validated</param>
        /// <param name="errorInfo">Error info</param>
        /// <returns>true if value is valid</returns>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Accepts any value that converts to bool; no further rule applies.
            return (ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo));
        }

        //###############################################################
        // Property Change Event Handling

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);


            // CallUserBlockChanged is subscribed both for visualization and as a normal event, so
            // the flag is refreshed by both paths when the called block changes.
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.UserBlockInterfaceArgumentsChanged);
            UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);

            // Removes the second CallUserBlockChanged subscription from RegisterEvents; each
            // subscription made there needs a matching removal here.
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.CallUserBlockChanged);
        }

        //#######################################################################
        /// <summary>
        /// Gets if mapping is required or not
        /// </summary>
        /// <exception cref="ArgumentNullException"> if any paramater is null</exception>
        /// <param name="userBlockInterfaceData">container of the interface argument</param>
        /// <returns>true / false</returns>
        //#######################################################################
        private bool GetUserBlockInterfaceMappingRequiered(IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData)
        {
            if (userBlockInterfaceData == null)
            {
                throw new ArgumentNullException("userBlockInterfaceData");
            }
            // Indexes the collection by the argument's identifier, so it throws if that identifier
            // is outside the current argument list.
            return InstanceData.UserBlockDataCollection.ExistingSingleUserBlockParameterDatas[userBlockInterfaceData.UserBlockInterfaceDataIdentifier].IsUsed;
        }
    }
}
