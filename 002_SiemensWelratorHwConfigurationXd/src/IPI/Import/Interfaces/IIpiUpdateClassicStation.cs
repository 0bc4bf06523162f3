using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces
{
    /// <summary>
    /// The service of a classic station type (found in the IPI working context by that type's name) that an IPI proxy
    /// is updated from: it gives the node data of the station.
    /// </summary>
    internal interface IIpiUpdateClassicStation
    {
        /// <summary>
        /// The attributes of the station's nodes, or null with the reason in <paramref name="errorMessage"/>.
        /// </summary>
        IEnumerable<IIpiHwcnNodeAttributes> ProvideClassicData(IBrowsable classicStation, out string errorMessage);
    }
}
