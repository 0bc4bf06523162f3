using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// What the readers of IFR texts share: the IFR manager writes them as XML fragments (several elements at the top).
    /// </summary>
    public static class IFRUtilities
    {
        /// <summary>Settings of a reader of an IFR text (a fresh instance each time).</summary>
        public static XmlReaderSettings CommonReaderSettings
        {
            get { return new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }; }
        }
    }
}
