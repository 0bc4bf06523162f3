using System.Collections.Generic;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat
{
    /// <summary>A watch or force table of a controller as a domain object.</summary>
    public interface IVarTableInfo : IDomainObject
    {
        DomainEntityId EntityId { get; }

        string Name { get; }

        VarTableType TableType { get; }

        string Comment { get; }

        IEnumerable<IVarLineInfo> Lines { get; }

        bool IsConsistent { get; }
    }
}
