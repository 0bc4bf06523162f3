// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ErrorCode, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ErrorCode
    {
        /// <summary>The number of the error.</summary>
        public long Number { get; set; }

        /// <summary>The number of the error (0 for none).</summary>
        public static implicit operator long(ErrorCode code) => code?.Number ?? 0;

        /// <summary>The code of the OMS+ error number.</summary>
        public static explicit operator ErrorCode(ERROR_CODE code) => new ErrorCode { Number = (long)code };

        /// <summary>Codes are equal when their numbers are (no code counts as 0).</summary>
        public static bool operator ==(ErrorCode left, ErrorCode right) => (long)left == (long)right;

        public static bool operator !=(ErrorCode left, ErrorCode right) => !(left == right);

        public override bool Equals(object obj) => obj is ErrorCode other && this == other;

        public override int GetHashCode() => Number.GetHashCode();

        /// <summary>The code of the number (the parts cast numbers, e.g. 10, the attribute-not-set warning).</summary>
        public static explicit operator ErrorCode(long number) => new ErrorCode { Number = number };

        // The codes the PLC languages name: 0 is success, 10 the warning that an attribute is not set, errors are negative.
        public static readonly ErrorCode DLC_OK = new ErrorCode { Number = 0 };
        public static readonly ErrorCode NONE = new ErrorCode { Number = 0 };
        public static readonly ErrorCode NoError = new ErrorCode { Number = 0 };
        public static readonly ErrorCode None = new ErrorCode { Number = 0 };
        public static readonly ErrorCode OK = new ErrorCode { Number = 0 };
        public static readonly ErrorCode OMS_OK = new ErrorCode { Number = 0 };
        public static readonly ErrorCode Success = new ErrorCode { Number = 0 };
        public static readonly ErrorCode ATTRIBUTE_NOT_EXIST_WARNING = new ErrorCode { Number = 10 };
        public static readonly ErrorCode S7_ATTRIBUTE_NOT_SET = new ErrorCode { Number = 10 };
        public static readonly ErrorCode ALREADY_EXISTS = new ErrorCode { Number = -100 };
        public static readonly ErrorCode AS_SIMULATION_APPLICATION_UNSUITABLE_NOT_OM_COMPAT = new ErrorCode { Number = -101 };
        public static readonly ErrorCode ATTRIBUTE_NOT_FOUND = new ErrorCode { Number = -102 };
        public static readonly ErrorCode AsomElementUnknown = new ErrorCode { Number = -103 };
        public static readonly ErrorCode CommandNotFound = new ErrorCode { Number = -104 };
        public static readonly ErrorCode ED_PluginBadObjectData = new ErrorCode { Number = -105 };
        public static readonly ErrorCode ED_PluginUnsupportedObjectState = new ErrorCode { Number = -106 };
        public static readonly ErrorCode ERR_ACCESS_TO_EXTERNAL = new ErrorCode { Number = -107 };
        public static readonly ErrorCode ERR_CXCOM_INVALID_OBJECT = new ErrorCode { Number = -108 };
        public static readonly ErrorCode ERR_CXCOM_LINK_EXISTS = new ErrorCode { Number = -109 };
        public static readonly ErrorCode ESAccessFailed = new ErrorCode { Number = -110 };
        public static readonly ErrorCode ESInvalidMetaModelAccess = new ErrorCode { Number = -111 };
        public static readonly ErrorCode E_JITDLL00300 = new ErrorCode { Number = -112 };
        public static readonly ErrorCode E_POINTER = new ErrorCode { Number = -113 };
        public static readonly ErrorCode ErrAdvancedSimulationNotSupportedByTarget = new ErrorCode { Number = -114 };
        public static readonly ErrorCode ErrChecksumCCNotFound = new ErrorCode { Number = -115 };
        public static readonly ErrorCode ErrEnumerationElementNoDefinition = new ErrorCode { Number = -116 };
        public static readonly ErrorCode GenericError = new ErrorCode { Number = -118 };
        public static readonly ErrorCode INVALID_ARGUMENTS = new ErrorCode { Number = -119 };
        public static readonly ErrorCode INVALID_HANDLE = new ErrorCode { Number = -120 };
        public static readonly ErrorCode INVALID_VALUE = new ErrorCode { Number = -121 };
        public static readonly ErrorCode Internal_InvalidArg = new ErrorCode { Number = -122 };
        public static readonly ErrorCode InvalidArgument = new ErrorCode { Number = -123 };
        public static readonly ErrorCode InvalidInput = new ErrorCode { Number = -124 };
        public static readonly ErrorCode InvalidOperation = new ErrorCode { Number = -125 };
        public static readonly ErrorCode LOADOPERATIONNOTSUPPORTED = new ErrorCode { Number = -126 };
        public static readonly ErrorCode LinkAlreadyExists = new ErrorCode { Number = -127 };
        public static readonly ErrorCode NoSuchChildObject = new ErrorCode { Number = -128 };
        public static readonly ErrorCode NoTransformatorObject = new ErrorCode { Number = -129 };
        public static readonly ErrorCode NotExistToSmbl = new ErrorCode { Number = -130 };
        public static readonly ErrorCode NotFound = new ErrorCode { Number = -131 };
        public static readonly ErrorCode NotInitialized = new ErrorCode { Number = -132 };
        public static readonly ErrorCode NotSet = new ErrorCode { Number = -133 };
        public static readonly ErrorCode OLM_E_EPN_NETWORK_INTERRUPTED = new ErrorCode { Number = -134 };
        public static readonly ErrorCode OMSERROR_DANGLING_POINTER = new ErrorCode { Number = -135 };
        public static readonly ErrorCode OMSERROR_NAME_ALREADY_EXISTS = new ErrorCode { Number = -136 };
        public static readonly ErrorCode OMS_NOT_IMPLEMENTED = new ErrorCode { Number = -137 };
        public static readonly ErrorCode PRIVATE_ARGUMENT_ERROR = new ErrorCode { Number = -138 };
        public static readonly ErrorCode ParameterInvalid = new ErrorCode { Number = -139 };
        public static readonly ErrorCode RECV_LOST = new ErrorCode { Number = -140 };
        public static readonly ErrorCode TransformerForClassNotFound = new ErrorCode { Number = -141 };
        public static readonly ErrorCode UNABLE_TO_LOCATE_TRANSFORMATOR = new ErrorCode { Number = -142 };
        public static readonly ErrorCode UNSUPPORTED_FEATURE = new ErrorCode { Number = -143 };
        public static readonly ErrorCode UnknownType = new ErrorCode { Number = -144 };
        public static readonly ErrorCode Unsuccessful = new ErrorCode { Number = -145 };
        public static readonly ErrorCode UserNotPresentInConfiguration = new ErrorCode { Number = -146 };
        public static readonly ErrorCode ValueNotSet = new ErrorCode { Number = -147 };
        public static readonly ErrorCode Exception = new ErrorCode { Number = -99 };
        // The codes the safety program's online service and load (073) test for: no global node or data object in the
        // online tree, an invalid number of elements and an unsupported command or chunk (errors, negative).
        public static readonly ErrorCode FErrOmsGlobalNodeNotFound = new ErrorCode { Number = -160 };
        public static readonly ErrorCode FErrOmsDataObjectNotFound = new ErrorCode { Number = -161 };
        public static readonly ErrorCode InvalidNumberOfELements = new ErrorCode { Number = -162 };
        public static readonly ErrorCode UnsupportedCommandOrChunk = new ErrorCode { Number = -163 };
    }
}
