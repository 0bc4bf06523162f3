namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Kinds of failed constraint checks.
    /// </summary>
    internal enum ConstraintFailure
    {
        /// <summary>
        /// Success is the first member, so it is the default value of the enum.
        /// </summary>
        Success,
        MinMax,
        RegularExpression,
        Length,
    }
}
