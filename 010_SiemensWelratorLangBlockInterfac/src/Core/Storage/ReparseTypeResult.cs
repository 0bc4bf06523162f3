namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Plain enum rather than a flag set. Compare with equality; TypeReparsed (3) only looks like
    /// ReassignArrayRId | RIdIsValid numerically.
    /// </summary>
    internal enum ReparseTypeResult : byte
    {
        TypeIsValid		        = 0x00,
        ReassignArrayRId        = 0x01,
        RIdIsValid              = 0x02,
        TypeReparsed            = 0x03,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NotSet = 4,
    }
}
