using System.Collections.Generic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The instance supervisions of the PLC data type instances of a tag table or block.
    /// </summary>
    public interface IUdtInstSupervisionContainer : IInstSupervisionContainer
    {
        IEnumerable<IUdtInstSupervisionGroup> AggregatedUdtInstSupervisionGroups { get; }

        /// <summary>The roots of the PLC data type instances the container supervises, each with its supervision FB.</summary>
        IEnumerable<IUdtInstSupervisionRoot> AggregatedUdtInstSupervisionRoots { get; }

        /// <summary>Adapts the container's idents to the changed interface of the data types.</summary>
        void CheckAndAdaptIdents();
    }
}
