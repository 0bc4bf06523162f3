namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// A PLC entity provider that carries the documents of its target.
    /// </summary>
    public interface VelvoTroTargetDocuments
    {
        /// <summary>The target's documents.</summary>
        VelvoTroDocumentContainer DocumentContainer { get; }
    }
}
