using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat
{
    /// <summary>The watch and force tables of a controller, as domain objects (the PLC languages serve it).</summary>
    public interface IVatNavigator
    {
        IEnumerable<IVarTableInfo> GetTables(IHwTarget hwControllerTarget);
    }
}
