namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A condition of a supervision: the operand and the status that trigger it.
    /// </summary>
    public interface ITriggerCondition
    {
        /// <summary>The operand of the condition; null until one is set.</summary>
        IOperandContainer ConditionOperand { get; }

        /// <summary>Sets the operand from its name as the user writes it (with its declaration).</summary>
        void SetConditionOperand(string operand);

        /// <summary>The status of the operand that triggers the supervision.</summary>
        bool TriggeringStatus { get; set; }
    }
}
