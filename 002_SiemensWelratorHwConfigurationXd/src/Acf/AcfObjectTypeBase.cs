using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.CommonTrace.TraceIntegrationDotNet;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// Abstract base class for action class implementations for config object types.
    /// This class provides useful helper methods useful for derived classes dealing
    /// with initializing simple attributes (e.g. when initializing the config object).
    /// </summary>
    public abstract class AcfObjectTypeBase : AcfBase
    {
        /// <summary>
        /// The const file name is a compile-time constant, so this initializer can use it even
        /// though it is declared below.
        /// </summary>
        private static ITrace s_Trace = TraceManager.Instance.CreateTracer(TraceSettingsFileName);

        const string TraceSettingsFileName = @"Hwcn-XddBusinessLogic-TraceIntegrationDotNet-System-TraceSettings.xml";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">ACF info instance.</param>
        protected AcfObjectTypeBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// The config object.
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// Gets the config object (<see cref="m_ConfigObject"/> is set inside <see cref="AcfObjectTypeBase.InitAcf">InitAcf</see>).
        /// </summary>
        protected IConfigBase ConfigObject => m_ConfigObject;

        /// <summary>
        /// <para>Initialize the config object.</para>
        /// Inside this method derived classes may initialize/setup the config object
        /// (they may access the object by the <see cref="AcfObjectTypeBase.ConfigObject">Config Object property</see>).
        /// Especially basic attributes may be initialized without additional code
        /// using the <see cref="AcfObjectTypeBase.InitializeBooleanAttribute">Init Boolean Attribute helper</see>,
        /// <see cref="AcfObjectTypeBase.InitializeInt32Attribute">Init Int32 Attribute helper</see>,
        /// <see cref="AcfObjectTypeBase.InitializeInt64Attribute">Init Int64 Attribute helper</see>,
        /// <see cref="AcfObjectTypeBase.InitializeStringAttribute">Init String Attribute helper</see>
        /// functions.
        /// </summary>
        /// <param name="mgr">The manager of the acf object.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);

            // The null check runs only after base.InitAcf has already received mgr.
            if (mgr == null)
                throw new ArgumentNullException(nameof(mgr));

            // ConfigObject stays null until this runs. The protected Initialize helpers pass it
            // straight through, so calling them earlier dereferences null.
            m_ConfigObject = mgr.ConfigObject;
        }

        /// <summary>
        /// configObject must be non-null. The outcomes are: the attribute is set; the type
        /// attribute is missing; the value is not a Boolean; or the set call fails. In the three
        /// failure cases, throwOnError decides between a ConfigException and a trace entry, and the
        /// target attribute keeps its previous value.
        /// </summary>
        internal static void InitializeBooleanAttribute(IConfigBase configObject, string attributeName, string typeAttributeName, bool throwOnError)
        {
            bool value;
            var typeAttributeInfo = configObject.ConfigObjectType.GetTypeAttribute(typeAttributeName);
            // A missing type attribute ends the method here, so nothing is set.
            if (typeAttributeInfo == null)
            {
                HandleUnknownTypeAttribute(configObject, typeAttributeName, throwOnError);
                return;
            }

            // A type attribute that exists but cannot be read as Boolean counts as a wrong type,
            // not as an unknown one.
            if (typeAttributeInfo.GetValueAsBool(out value))
            {
                // The set result is a code, not an exception. It has to be checked explicitly.
                AttributeAccessCode error = configObject.AttributeAccess.SetAnyAttribute<bool>(attributeName, value);
                if (!error.IsOkay)
                    HandleSetAttributeError(configObject, attributeName, "Boolean", error, throwOnError);
            }
            else
            {
                HandleWrongTypeAttribute(configObject, typeAttributeName, "Boolean", throwOnError);
            }
        }

        /// <summary>
        /// Same flow as the Boolean helper, but for Int32.
        /// </summary>
        internal static void InitializeInt32Attribute(IConfigBase configObject, string attributeName, string typeAttributeName, bool throwOnError)
        {
            int value;
            var typeAttributeInfo = configObject.ConfigObjectType.GetTypeAttribute(typeAttributeName);
            if (typeAttributeInfo == null)
            {
                HandleUnknownTypeAttribute(configObject, typeAttributeName, throwOnError);
                return;
            }

            if (typeAttributeInfo.GetValueAsInt32(out value))
            {
                AttributeAccessCode error = configObject.AttributeAccess.SetAnyAttribute<int>(attributeName, value);
                if (!error.IsOkay)
                    HandleSetAttributeError(configObject, attributeName, "Int32", error, throwOnError);
            }
            else
            {
                HandleWrongTypeAttribute(configObject, typeAttributeName, "Int32", throwOnError);
            }
        }

        /// <summary>
        /// Same flow as the Boolean helper, but for Int64.
        /// </summary>
        internal static void InitializeInt64Attribute(IConfigBase configObject, string attributeName, string typeAttributeName, bool throwOnError)
        {
            long value;
            var typeAttributeInfo = configObject.ConfigObjectType.GetTypeAttribute(typeAttributeName);
            if (typeAttributeInfo == null)
            {
                HandleUnknownTypeAttribute(configObject, typeAttributeName, throwOnError);
                return;
            }

            if (typeAttributeInfo.GetValueAsInt64(out value))
            {
                AttributeAccessCode error = configObject.AttributeAccess.SetAnyAttribute<long>(attributeName, value);
                if (!error.IsOkay)
                    HandleSetAttributeError(configObject, attributeName, "Int64", error, throwOnError);
            }
            else
            {
                HandleWrongTypeAttribute(configObject, typeAttributeName, "Int64", throwOnError);
            }
        }

        /// <summary>
        /// Same flow as the Boolean helper, but for String. The read value is passed to
        /// SetAnyAttribute unchanged.
        /// </summary>
        internal static void InitializeStringAttribute(IConfigBase configObject, string attributeName, string typeAttributeName, bool throwOnError)
        {
            string value;
            var typeAttributeInfo = configObject.ConfigObjectType.GetTypeAttribute(typeAttributeName);
            if (typeAttributeInfo == null)
            {
                HandleUnknownTypeAttribute(configObject, typeAttributeName, throwOnError);
                return;
            }

            if (typeAttributeInfo.GetValueAsString(out value))
            {
                AttributeAccessCode error = configObject.AttributeAccess.SetAnyAttribute<string>(attributeName, value);
                if (!error.IsOkay)
                    HandleSetAttributeError(configObject, attributeName, "String", error, throwOnError);
            }
            else
            {
                HandleWrongTypeAttribute(configObject, typeAttributeName, "String", throwOnError);
            }
        }

        /// <summary>
        /// Initialize a simple boolean attribute from a specific type attribute value, see remarks.
        /// </summary>
        /// <param name="attributeName">The name of the simple boolean attribute in the config object's meta description.</param>
        /// <param name="typeAttributeName">The name of the type attribute containing the initial value of the boolean attribute.</param>
        /// <param name="throwOnError">Set to true, if an exception is thrown on error.</param>
        /// <remarks>An exception is thrown
        /// <list type="bullet">
        /// <item> if the Boolean attribute could not be initialized because the type attribute value was not found or not of type Boolean or the Boolean attribute was not found or not of type Boolean.</item>
        /// <item> if the Boolean attribute is unexpectedly read-only or some other (proxy) exception (can happen only in unusual scenarios like calling the function inside PostAttach).</item>
        /// </list>
        /// </remarks>
        protected void InitializeBooleanAttribute(string attributeName, string typeAttributeName, bool throwOnError)
        {
            // Uses the config object captured in InitAcf.
            InitializeBooleanAttribute(ConfigObject, attributeName, typeAttributeName, throwOnError);
        }

        /// <summary>
        /// Initialize a simple int32 attribute from a specific type attribute value, see remarks.
        /// </summary>
        /// <param name="attributeName">The name of the simple int32 attribute in the config object's meta description.</param>
        /// <param name="typeAttributeName">The name of the type attribute containing the initial value of the int32 attribute.</param>
        /// <param name="throwOnError">Set to true, if an exception is thrown on error.</param>
        /// <remarks>An exception is thrown
        /// <list type="bullet">
        /// <item> if the Int32 attribute could not be initialized because the type attribute value was not found or not of type Int32 or the Int32 attribute was not found or not of type Int32.</item>
        /// <item> if the Int32 attribute is unexpectedly read-only or some other (proxy) exception (can happen only in unusual scenarios like calling the function inside PostAttach).</item>
        /// </list>
        /// </remarks>
        protected void InitializeInt32Attribute(string attributeName, string typeAttributeName, bool throwOnError)
        {
            InitializeInt32Attribute(ConfigObject, attributeName, typeAttributeName, throwOnError);
        }

        /// <summary>
        /// Initialize a simple int64 attribute from a specific type attribute value, see remarks.
        /// </summary>
        /// <param name="attributeName">The name of the simple int64 attribute in the config object's meta description.</param>
        /// <param name="typeAttributeName">The name of the type attribute containing the initial value of the int64 attribute.</param>
        /// <param name="throwOnError">Set to true, if an exception is thrown on error.</param>
        /// <remarks>An exception is thrown
        /// <list type="bullet">
        /// <item> if the Int64 attribute could not be initialized because the type attribute value was not found or not of type Int64 or the Int64 attribute was not found or not of type Int64.</item>
        /// <item> if the Int64 attribute is unexpectedly read-only or some other (proxy) exception (can happen only in unusual scenarios like calling the function inside PostAttach).</item>
        /// </list>
        /// </remarks>
        protected void InitializeInt64Attribute(string attributeName, string typeAttributeName, bool throwOnError)
        {
            InitializeInt64Attribute(ConfigObject, attributeName, typeAttributeName, throwOnError);
        }

        /// <summary>
        /// Initialize a simple string attribute from a specific type attribute value, see remarks.
        /// </summary>
        /// <param name="attributeName">The name of the simple string attribute in the config object's meta description.</param>
        /// <param name="typeAttributeName">The name of the type attribute containing the initial value of the string attribute.</param>
        /// <param name="throwOnError">Set to true, if an exception is thrown on error.</param>
        /// <remarks>An exception is thrown
        /// <list type="bullet">
        /// <item> if the String attribute could not be initialized because the type attribute value was not found or not of type String or the String attribute was not found or not of type String.</item>
        /// <item> if the String attribute is unexpectedly read-only or some other (proxy) exception (can happen only in unusual scenarios like calling the function inside PostAttach).</item>
        /// </list>
        /// </remarks>
        protected void InitializeStringAttribute(string attributeName, string typeAttributeName, bool throwOnError)
        {
            InitializeStringAttribute(ConfigObject, attributeName, typeAttributeName, throwOnError);
        }

        /// <summary>
        /// Failure handlers all build a message that includes the config object type key. They
        /// either throw a ConfigException or trace and return.
        /// </summary>
        private static void HandleUnknownTypeAttribute(IConfigBase configObject, string typeAttributeName, bool throwOnError)
        {
            string errorMessage = "Type attribute '" + typeAttributeName + "' unknown "
                                 + " for config object type " + configObject.ConfigObjectType.Key;

            // A missing type attribute is traced at Info level. Wrong types and set failures are
            // traced at Error level.
            if (throwOnError)
                throw new ConfigException(errorMessage);
            else
                s_Trace.Info("HandleUnknownTypeAttribute", errorMessage);
        }

        private static void HandleWrongTypeAttribute(IConfigBase configObject, string typeAttributeName, string dataTypeName, bool throwOnError)
        {
            string errorMessage = "Type attribute '" + typeAttributeName + "' not of type " + dataTypeName
                                 + " for config object type " + configObject.ConfigObjectType.Key;

            if (throwOnError)
                throw new ConfigException(errorMessage);
            else
                s_Trace.Error("HandleWrongTypeAttribute", errorMessage);
        }

        /// <summary>
        /// The message includes the object's Name attribute. If it cannot be read, "&lt;unknown
        /// name&gt;" is used instead.
        /// </summary>
        private static void HandleSetAttributeError(IConfigBase configObject, string attributeName, string dataTypeName,
                                                            AttributeAccessCode setCode, bool throwOnError)
        {
            AttributeAccessCode ecn = new AttributeAccessCode();
            // setCode is concatenated through its string conversion, so the message shows whatever
            // AttributeAccessCode.ToString returns.
            string errorMessage = "Return code " + setCode
                                 + " when setting attribute '" + attributeName + "' of type " + dataTypeName
                                 + " for object '" + configObject.AttributeAccess.GetAnyAttribute<string>("Name", ecn, "<unknown name>")
                                 + "' of config object type " + configObject.ConfigObjectType.Key;

            if (throwOnError)
                throw new ConfigException(errorMessage);
            else
                s_Trace.Error("HandleSetAttributeError", errorMessage);
        }
    }
}
