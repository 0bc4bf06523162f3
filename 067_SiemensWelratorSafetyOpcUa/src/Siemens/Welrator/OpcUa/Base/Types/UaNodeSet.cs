using System.Linq;
using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    public class UaNodeSet
    {
        /// <summary>The namespaces the node set uses, by URI and global index.</summary>
        public UaNamespaces.UaGlobalNamespaces GlobalNamespaces { get; } = new UaNamespaces.UaGlobalNamespaces();

        /// <summary>Attaches product-specific information to a node of this node set.</summary>
        public void RegisterSimaticExtension(UaInstance node, ISimaticExtensionInformation information)
        {
            node.SimaticExtensionInformation.Add(information);
        }

        /// <summary>Removes the node's locally represented information (its mapping); other information stays.</summary>
        public void UnregisterLocalDataSimaticExtension(UaInstance node)
        {
            foreach (var information in node.SimaticExtensionInformation.Where(t => t.IsLocalDataRepresentation).ToList())
            {
                node.SimaticExtensionInformation.Remove(information);
            }
        }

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
