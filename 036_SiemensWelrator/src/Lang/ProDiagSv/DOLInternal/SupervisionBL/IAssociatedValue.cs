namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A value shown with the message of a supervision: its operand.
    /// </summary>
    public interface IAssociatedValue
    {
    }
}
