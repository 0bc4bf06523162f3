namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// An operand a supervision refers to, such as the supervision FB assigned to an instance.
    /// </summary>
    public interface IOperandContainer
    {
    }
}
