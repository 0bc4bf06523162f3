using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{   
    /// <summary>
    /// Allows user-defined attributes to be delivered from an external source, 
    /// such as an CFC library
    /// </summary>
    public interface IUdaExtension
    {
        /// <summary>
        /// Called when UDAs are being read. 
        /// </summary>
        /// <returns>A list of UDA that will be merged with what is already set on the object.</returns>
        IList<UDA> GetAttributes(IMember member);

        /// <summary>
        /// Returns block interface UDAs
        /// </summary>
        /// <returns>A list of UDA that will be merged with what is already set on the object.</returns>
        IList<UDA> GetAttributes();
    }
}
