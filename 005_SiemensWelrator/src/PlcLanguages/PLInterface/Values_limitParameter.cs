namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The positions of the LIMIT instruction's parameters among its actual values: the three inputs, then the output.
    /// </summary>
    public enum Values_limitParameter
    {
        // Guess: the inputs in the IEC order of LIMIT (MN, IN, MX).
        Min = 0,
        Value = 1,
        Max = 2,
        Out = 3
    }
}
