namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// A supervision container that belongs to a block type (the supervisions a block defines), as the supervision
    /// adapters ask it for the block a supervision belongs to.
    /// </summary>
    public interface ITypeSupervisionContainer
    {
        /// <summary>The block whose supervisions the container holds.</summary>
        ICodeBlock ParentBlock { get; }
    }
}
