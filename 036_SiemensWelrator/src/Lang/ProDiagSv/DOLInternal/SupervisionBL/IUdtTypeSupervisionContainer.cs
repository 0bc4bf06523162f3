namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The supervision container of a PLC data type (the supervisions its type defines).
    /// </summary>
    public interface IUdtTypeSupervisionContainer
    {
        /// <summary>Adapts the container's idents to the data type's changed interface.</summary>
        void CheckAndAdaptIdents();
    }
}
