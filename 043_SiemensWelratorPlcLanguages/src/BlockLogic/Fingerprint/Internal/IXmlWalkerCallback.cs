namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal
{
    /// <summary>
    /// Receives the elements and attributes an <see cref="IXmlWalker"/> walks over.
    /// </summary>
    public interface IXmlWalkerCallback
    {
        /// <summary>
        /// Called for each element, before its attributes.
        /// </summary>
        void OnElement(IXmlWalkerElement element);

        /// <summary>
        /// Called for each attribute of the element last reported.
        /// </summary>
        void OnAttribute(IXmlWalkerAttribute attribute);
    }
}
