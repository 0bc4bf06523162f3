namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The operand update info access of the PLC languages (named by AdaptIdentChangesDlc, OperandUpdateInfoAccess).
    /// </summary>
    public interface IOperandUpdateInfoAccess
    {
    }
}
