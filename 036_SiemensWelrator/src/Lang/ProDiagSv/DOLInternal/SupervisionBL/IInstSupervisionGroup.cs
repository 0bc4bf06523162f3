namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The supervisions of one instance (of a block or a PLC data type), as its users read them.
    /// </summary>
    public interface IInstSupervisionGroup
    {
        /// <summary>The access to the instance the supervisions belong to.</summary>
        IOperandContainer InstanceAccess { get; }

        /// <summary>The instance supervisions of the group.</summary>
        System.Collections.Generic.IEnumerable<IInstSupervision> AssignedInstSupervisions { get; }
    }
}
