using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A supervision defined on a member of a PLC data type (UDT).
    /// </summary>
    public interface IUdtTypeSupervision : ITypeSupervision
    {
    }
}
