using Siemens.Welrator.Lang.Model.Blocks;
using DomainEntityId = Siemens.Automation.DomainObject.DomainEntityId;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// The var table info of the PLC languages (implemented or extended by ITableInfo, VarTableInfo, VarTableInfoAdapter).
    /// </summary>
    public interface IVarTableInfo
    {
        IVarLineInfo[] Lines { get; }

        DomainEntityId EntityId { get; }
    }
}
