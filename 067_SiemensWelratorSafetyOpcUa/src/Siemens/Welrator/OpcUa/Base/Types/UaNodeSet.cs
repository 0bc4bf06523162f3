namespace Siemens.Welrator.OpcUa.Base.Types
{
    public class UaNodeSet
    {
        /// <summary>The error the node set's import or mapping set last; null while none.</summary>
        public ErrorInformation ErrorInfo { get; private set; }

        /// <summary>The error a product extension set on the node set last; null while none.</summary>
        public ExtensionErrorInformation ExtensionErrorInfo { get; private set; }

        public void SetErrorInfo(ErrorInformation.ErrorType type, string additionalInfo)
        {
            ErrorInfo = new ErrorInformation { Type = type, AdditionalInfo = additionalInfo };
        }

        public void SetExtensionErrorInfo(ExtensionErrorInformation.ExtensionErrorType type)
        {
            ExtensionErrorInfo = new ExtensionErrorInformation { Type = type };
        }

        /// <summary>
        /// An error of the node set: its kind and the message text that explains it.
        /// </summary>
        public class ErrorInformation
        {
            public ErrorType Type { get; set; }

            public string AdditionalInfo { get; set; }

            public enum ErrorType
            {
                ConsistencyFailed,
                NVBConfInvalidValue
            }
        }

        /// <summary>
        /// An error a product extension reports on the node set.
        /// </summary>
        public class ExtensionErrorInformation
        {
            public ExtensionErrorType Type { get; set; }

            public enum ExtensionErrorType
            {
                CpuNotSupported
            }
        }
    }
}
