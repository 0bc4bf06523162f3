using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Internal interface for multi-language comment handling
    /// </summary>
    interface ISCLOpennessMLCSupport
    {
        /// <summary>
        /// Retrieve (generate) next MLC-ID
        /// </summary>
        /// <returns>MLC-ID</returns>
        string GetNextMLCId();

        /// <summary>
        /// Store dictionary of MLC for given ID
        /// </summary>
        /// <param name="mlcId">MLC-ID</param>
        /// <param name="mlcDict">MLC dictionary</param>
        void StoreMLCsForID(string mlcId, IDictionary<CultureInfo, string> mlcDict);
    }
}
