namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The supervision container of a function block (the supervisions its type defines).
    /// </summary>
    public interface IBlockTypeSupervisionContainer
    {
        /// <summary>Adapts the container's idents to the block's changed interface.</summary>
        void CheckAndAdaptIdents();
    }
}
