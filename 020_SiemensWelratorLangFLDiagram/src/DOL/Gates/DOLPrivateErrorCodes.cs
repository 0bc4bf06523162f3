namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Numbers of the errors the timer gates' node checks report in an ErrorMessage (after the highest of
    /// <see cref="ErrorCode"/>).
    /// </summary>
    internal enum DOLPrivateErrorCodes
    {
        exactlyTwoSons = 52,
        lowerSonsNotOnlyNops = 53
    }
}
