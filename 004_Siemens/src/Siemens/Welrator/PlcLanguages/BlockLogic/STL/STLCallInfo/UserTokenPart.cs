namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// The part of a parameter assignment the call's user tokens are read at, in the order they follow each
    /// other: the formal name, the ":=", the actual tokens; None before a formal name.
    /// </summary>
    internal enum UserTokenPart
    {
        None,
        FormalName,
        Assignment,
        ActualTokens
    }
}
