namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A condition of a supervision: the operand and the status that trigger it.
    /// </summary>
    public interface ITriggerCondition
    {
    }
}
