namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A value shown with the message of a supervision: its operand.
    /// </summary>
    public interface IAssociatedValue
    {
        /// <summary>The operand whose value is shown; null until one is set.</summary>
        IOperandContainer Operand { get; }

        /// <summary>Sets the operand from its name as the user writes it (with its declaration).</summary>
        void SetOperand(string operand);
    }
}
