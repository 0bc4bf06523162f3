using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A type supervision of a block, as the supervision manager gives it (a type supervision as the UDT's are).
    /// </summary>
    public interface IBlockTypeSupervision : ITypeSupervision
    {
        /// <summary>The id of the text list of the supervision's SD8 texts.</summary>
        int Sd8TextlistId { get; }
    }
}
