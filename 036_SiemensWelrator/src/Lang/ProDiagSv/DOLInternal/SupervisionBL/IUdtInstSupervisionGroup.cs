using System.Collections.Generic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A group of the instance supervisions of one PLC data type instance.
    /// </summary>
    public interface IUdtInstSupervisionGroup : IInstSupervisionGroup
    {
        IEnumerable<IUdtInstSupervision> AssignedUdtInstSupervisions { get; }
    }
}
