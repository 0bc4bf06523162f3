namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal
{
    /// <summary>
    /// An attribute reported by an <see cref="IXmlWalker"/>.
    /// </summary>
    public interface IXmlWalkerAttribute
    {
        /// <summary>
        /// The local name of the attribute.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The value of the attribute.
        /// </summary>
        string Value { get; }
    }
}
