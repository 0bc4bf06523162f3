namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The global supervisions of a code block (those it defines on operands outside its instances).
    /// </summary>
    public interface IGlobalSupervisionContainer
    {
        /// <summary>The number of supervisions the container holds.</summary>
        int SupervisionCount { get; }
    }
}
