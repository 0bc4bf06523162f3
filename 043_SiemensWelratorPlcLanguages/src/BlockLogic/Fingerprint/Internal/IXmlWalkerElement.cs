namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal
{
    /// <summary>
    /// An element reported by an <see cref="IXmlWalker"/>.
    /// </summary>
    public interface IXmlWalkerElement
    {
        /// <summary>
        /// The local name of the element.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The text of the element.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// The element the walker wraps.
        /// </summary>
        object Element { get; }
    }
}
