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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ArgumentIsNull = 30,
        AttributeMissing = 31,
        CannotValidateInstanceReference = 32,
        CompareTextDeprecated = 33,
        ConnectionFailed = 34,
        ConnectionToPartNameIsInvalid = 35,
        CriticalError = 36,
        DataInXmlInExchangeFormatNotValid = 37,
        DiagramLayoutRepairMultipleUIdInfo = 38,
        DictionaryReferenceNotFoundForCREF = 39,
        ErrCreatewire = 40,
        ErrFanoutpin = 41,
        ErrUnknownpart = 42,
        ErrUnknownpin = 43,
        ErrValue_at_ref = 44,
        Error = 45,
        ExpectedLadOrFbdLanguage = 46,
        FLDChangeTemplateVariableError = 47,
        GateNameNotFound = 48,
        IDENT_NOT_EXIST = 49,
        IOPartNotExisting = 50,
        IdentNoXRefLocation = 51,
        IdentNotAvailable = 52,
        IdentRefIdConsistency_IdentRefIdMissing = 53,
        IdentRefNotFound = 54,
        InstanceReferenceForPart = 55,
        InstructionIdentRefIdNotFound = 56,
        InternalColError = 57,
        InvalidAutomodeUsage = 58,
        NewPartCreationFailed = 59,
        NotAbleToCreateCorrectElement = 60,
        NotConvertableLocalReference = 61,
        NotConvertableOperand = 62,
        NotConvertableReference = 63,
        PartConnectionMissing = 64,
        REFERENCE_IDENT_UID_NOT_FOUND = 65,
        ReferenceIdentDoesNotExist = 66,
        ReferenceIdentXRefDoesNotExist = 67,
        ReferenceMayNotUsedInPowerlineConnection = 68,
        ReferenceMustBeUsedOnlyOnce = 69,
        ReferenceUIdConsistency_MissingCreatedReference = 70,
        ReferenceValueCouldNotBeSet = 71,
        StringlLiteralIsEmpty = 72,
        SymbolReferenceInvalid = 73,
        TemplateValueCouldNotBeSet = 74,
        UIdsShallBeContinuous = 75,
        UidInNetIsDuplicated = 76,
        UnconnectedInputParameter = 77,
        UnconnectedReference = 78,
        UnknownReference = 79,
        UnknownValue = 80,
        UnsupportedValue = 81,
        ValueCouldNotBeSet = 82,
        WARNING = 83,
        WrongIdentType = 84,
        WrongLanguage = 85,
        WrongTemplateTypeInXMLFile = 86,
        WrongWireSourceToConnection = 87,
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
