using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IFR
{
    /// <summary>
    /// Handler for saving and restoring blocks ifr extension data
    /// </summary>
    public interface IIfrBlockExtensionDataHandler
    {
        /// <summary>
        /// Check if there is any data to store
        /// </summary>
        /// <returns>True if there is data to be stored, false otherwise</returns>
        bool HasDataToStore();

        /// <summary>
        /// Add ifr extension data of block to given xml writer
        /// (Writer will be at block's instance element when called) 
        /// </summary>
        /// <param name="writer">Xml writer to save ifr extension data to</param>
        /// <returns>True if data was written, false otherwise</returns>
        bool Store(XmlWriter writer);

        /// <summary>
        /// Restore ifr extension data of block from given xml reader
        /// (Reader will be at block's instance element when called) 
        /// </summary>
        /// <param name="reader">Xml reader to restore ifr extension data from</param>
        /// <param name="mergedBlockIdents">List of named ident infos for all merged blocks (interface pragmas deleted)</param>
        void Restore(XmlReader reader, IList<OperandUpdateInfo> mergedBlockIdents);
    }
}
