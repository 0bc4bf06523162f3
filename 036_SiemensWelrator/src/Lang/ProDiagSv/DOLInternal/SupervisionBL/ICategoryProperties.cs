namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The settings of one supervision category: its acknowledgement and enabling operands and its display class.
    /// </summary>
    public interface ICategoryProperties
    {
        /// <summary>The operand that acknowledges the category's alarms, or null.</summary>
        IOperandContainer AcknowledgementOperand { get; }

        /// <summary>The operand that enables the category, or null.</summary>
        IOperandContainer CategoryEnabler { get; }

        /// <summary>The display class of the category's alarms (0: none).</summary>
        int DisplayClass { get; }
    }
}
