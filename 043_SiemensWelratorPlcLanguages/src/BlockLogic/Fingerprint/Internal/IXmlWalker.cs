namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal
{
    /// <summary>
    /// Walks an XML source and hands its elements and attributes to a callback.
    /// </summary>
    public interface IXmlWalker
    {
        /// <summary>
        /// Walks the source, reporting each element and then its attributes to <paramref name="callback"/>.
        /// </summary>
        void Walk(IXmlWalkerCallback callback);
    }
}
