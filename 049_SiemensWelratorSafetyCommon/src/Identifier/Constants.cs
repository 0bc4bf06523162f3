namespace Siemens.Welrator.Safety.Common.Identifier
{
    /// <summary>
    /// Constants of the safety identifiers; 050's library block validation names the class (by a using alias) and
    /// uses none of its members yet.
    /// </summary>
    internal static class Constants
    {
    }
}
