namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// The result of importing a node set into a server interface, which the product extensions complete: the error
    /// of the import (null while none) and the error an extension reports on the node set.
    /// </summary>
    public interface IImportResult
    {
        UaNodeSet.ErrorInformation ErrorInformation { get; set; }

        void UpdateExtensionErrorInfo(UaNodeSet.ExtensionErrorInformation extensionErrorInformation);
    }
}
