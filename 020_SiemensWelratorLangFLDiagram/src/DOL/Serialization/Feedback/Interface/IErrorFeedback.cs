using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface
{
    /// <summary>
    /// Specifies the type of element an error occured at
    /// </summary>
    enum ElementType
    { 
        /// <summary>
        /// Error occured at a Net
        /// </summary>
        Net,

        /// <summary>
        /// Error occured at a Part
        /// </summary>
        Part,

        /// <summary>
        /// Error occured at a Wire
        /// </summary>
        Wire,

        /// <summary>
        /// Error occured at a Reference
        /// </summary>
        Reference,

        /// <summary>
        /// Error occured at a Connection
        /// </summary>
        Connection,
    }

    /// <summary>
    /// Kinds of serialization error. None marks the absence of an error, and the other values name
    /// the check that failed.
    /// </summary>
    enum ErrorKind
    {
        /// <summary>
        /// No error. Use it as the default value, not as a logged error.
        /// </summary>
        None,
        UnhandledValue,
        UnhandledVariable,
        NotExpectedXMLAttribute,
        NotExpectedXMLNode,
        NodeNotFound,
        ObjectInstanciationFailed,
        InstanceOfGenericInterfaceCanNotBeUsedByFLD,
        RequestedConnectionDoesNotExistAtPart,
        PartDoesNotExist,
        ReferenceDoesNotExist,
        WireDoesNotExist,
        /// <summary>
        /// Two elements in a net carry the same UId. RepairUIds exists to resolve this.
        /// </summary>
        DuplicatedUId,
        ConnectionConnectedMultipleTimes,
        InconsistentIdentReference,
        AutomodeSetForTemplateTypeButNotSupported,
        TemplateVariableValueDefinedMoreThanOnce,
        TemplateVariableValueMissing,
        TemplateVariableValueForNotExistingVariable,
        TemplateVariableValueIsInvalid,
        /// <summary>
        /// A connection is not attached to any wire.
        /// </summary>
        UnconnectedConnection,
        UnhandledXmlVersion,
        SchemaValidation,
        NetReadFailed,
        /// <summary>
        /// A reference is declared but no wire uses it.
        /// </summary>
        DefinedButUnusedReference,
        ReferenceCanNotBeUsedInWire,
        InstructionIdentCanNotBeUsedAtLREF,
        IdentCreationError,
        NetDoesNotExist,
        UnexpectedValue,
    }

    /// <summary>
    /// Error feedback to log errors
    /// 
    /// Use \ref LogError to log errors
    /// 
    /// Use \ref GetLoggedErrors to retreive the logged errors
    /// 
    /// Each error feedback defines a scope for an error, e.g. ElementType defines the visitor element in FLD code
    /// If elements with different ElementTypes but the same IExtendedErrorInfo are logged they are considered different errors
    /// </summary>
    interface IErrorFeedback
    {
        /// <summary>
        /// Logs an error into registered errors
        /// </summary>
        /// <param name="elementType">scope in which the error occured</param>
        /// <param name="errorKind">description of the error</param>
        /// <param name="extendedErrorInfo">provides more detailed information about the error occured</param>
        void LogError(ElementType elementType, ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo = null);

        /// <summary>
        /// Gets all logged errors
        /// </summary>
        /// <returns></returns>
        IEnumerable<IErrorInfo> GetLoggedErrors();
    }
}
