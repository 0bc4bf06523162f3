namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Operations of decoded classic statements, as the debug watch job compares them: its callers cast both this
    /// and the statement's <see cref="AwlOperator"/> to int, so a member has the number of the operator of the same
    /// name. The jumps from <see cref="tJL"/> up to, not including, <see cref="tJMB"/> count their target in words.
    /// </summary>
    public enum IIOperation
    {
        tJL = (int)AwlOperator.JL,
        // Guess: AwlOperator names no JMB; the callers need it above tJL, and 130, the number after JL that
        // AwlOperator leaves without a name, is taken.
        tJMB = 130,
    }
}
