using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Conversion;

namespace Siemens.Welrator.HwConfiguration.Basics.Conversion
{
    /// <summary>
    /// A converter of the hardware configuration that is handed all requests of one type at once.
    /// </summary>
    public interface IConfigObjectBasedConverter
    {
        /// <summary>Converts the objects of the requests; true when it changed any.</summary>
        bool Convert(string requestType, IEnumerable<IConversionRequest> requests, IConvertInfo info);
    }
}
