namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck
{
    /// <summary>
    /// Controls the call of a callback function during the check.
    /// </summary>
    /// <remarks>
    /// Please copy the PLCE enum!
    /// Currently only a given Question is used.
    /// </remarks>
    [System.Flags]
    internal enum XRefCheckNotifyTypeEnum
    {
        /// <summary>
        /// This is a flags enum, so values combine bitwise. For example, Exception | Question = 5.
        /// Because None is 0, HasFlag(None) is always true, so test for "no notification" with ==
        /// None.
        /// </summary>
        None = 0,
        Exception = 1,
        InfoBox = 2,
        Question = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Nothing = None,
    }
}
