using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// A PLC entity provider that carries the tag tables of its target, one container per software unit (by unit name).
    /// </summary>
    public interface VelvoTroTargetTagTables
    {
        /// <summary>The target's tag table containers by unit name.</summary>
        IReadOnlyDictionary<string, VelvoTroTagTablesContainer> TagTablesContainers { get; set; }

        /// <summary>The target's retain memory sizes by address range.</summary>
        IReadOnlyDictionary<Siemens.Automation.DomainServices.SimaticAddressRange, int> RetainMemorySettings { get; set; }
    }
}
