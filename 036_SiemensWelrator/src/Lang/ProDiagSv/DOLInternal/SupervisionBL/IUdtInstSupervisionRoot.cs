namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The root of a supervised PLC data type instance: the supervision FB assigned to it.
    /// </summary>
    public interface IUdtInstSupervisionRoot
    {
        /// <summary>The supervision FB assigned to the instance, or null.</summary>
        IOperandContainer AssignedSupervisionFb { get; }
    }
}
