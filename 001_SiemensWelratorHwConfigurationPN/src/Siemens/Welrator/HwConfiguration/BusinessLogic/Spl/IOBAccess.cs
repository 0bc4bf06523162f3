namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Spl
{
    using System.Collections.Generic;

    /// <summary>Finds the organization blocks of a CPU, by name or by kind.</summary>
    public interface IOBAccess
    {
        IOBInfo FindOBByName(string obName, string controllerName);

        IEnumerable<IOBInfo> GetAllOBs(string controllerName);

        IEnumerable<IOBInfo> GetAllOBsFiltered(string controllerName, IEnumerable<OBType> filter);
    }
}
