namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// The supervision container of a block instance (an instance DB): the supervision FB assigned to it.
    /// </summary>
    public interface IBlockInstSupervisionContainer : IInstSupervisionContainer
    {
        /// <summary>The supervision FB assigned to the instance, or null.</summary>
        IOperandContainer AssignedSupervisionFb { get; }

        /// <summary>The core object of the assigned supervision FB, or null.</summary>
        ICoreObject AssignedSupervisionFbCoreObject { get; }

        /// <summary>Adapts the container's idents to the instance's changed interface.</summary>
        void CheckAndAdaptIdents();
    }
}
