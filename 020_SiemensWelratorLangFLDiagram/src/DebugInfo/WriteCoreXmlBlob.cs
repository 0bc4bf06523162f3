namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using Automation.ObjectFrame;

    /// <summary>
    /// The delegate declares the method signature for executing the writing to core xml blob.
    /// </summary>
    /// <param name="coreXmlBlob">The blob to write into.</param>
    internal delegate void WriteCoreXmlBlob(CoreXmlBlob coreXmlBlob);
}
