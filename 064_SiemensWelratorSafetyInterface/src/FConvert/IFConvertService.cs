using System;
using System.Linq;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FConvert
{
    /// <summary>
    /// Converts a project and reports failure by returning false rather than by throwing.
    /// </summary>
    public interface IFConvertService
    {
        /// <summary>
        /// Converts from <see cref="IFProject"/> to <see cref="IFProject"/> <br/>
        /// </summary>
        /// <param name="convertInfo"></param>
        /// <returns>False in case of an error</returns>
        bool Convert(IConvertInfo convertInfo);
    }
}
