using System.Xml;

namespace Siemens.Welrator.Lang.IFR
{
    /// <summary>
    /// Handler for saving and restoring tag area ifr extension data
    /// </summary>
    public interface IIfrTagAreaExtensionDataHandler
    {
        /// <summary>
        /// Check if there is any data to store
        /// </summary>
        /// <returns>True if there is data to be stored, false otherwise</returns>
        bool HasDataToStore();

        /// <summary>
        /// Add ifr extension data of tag area to given xml writer
        /// (Writer will be at tag table instance element when called) 
        /// </summary>
        /// <param name="writer">Xml writer to save ifr extension data to</param>
        /// <returns>True if data was written, false otherwise</returns>
        bool Store(XmlWriter writer);

        /// <summary>
        /// Restore ifr extension data of tag area from given xml reader
        /// (Reader will be at block's instance element when called) 
        /// </summary>
        /// <param name="reader">Xml reader to restore ifr extension data from</param>
        void Restore(XmlReader reader);
    }
}
