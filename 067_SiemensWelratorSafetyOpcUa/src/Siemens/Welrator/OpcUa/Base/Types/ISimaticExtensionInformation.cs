namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// Product-specific information a product extension attached to a node of a node set (e.g. a safety mapping):
    /// whether the node's data is represented locally, and the information's data as text.
    /// </summary>
    public interface ISimaticExtensionInformation
    {
        bool IsLocalDataRepresentation { get; }

        string ExtensionData { get; }
    }
}
