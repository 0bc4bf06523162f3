namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// An instance supervision of an instance data block, with the supervision FB assigned to the instance.
    /// </summary>
    public interface IBlockInstSupervision : IInstSupervision
    {
        /// <summary>The supervision FB assigned to the instance, or null.</summary>
        IOperandContainer AssignedSupervisionFB { get; }
    }
}
