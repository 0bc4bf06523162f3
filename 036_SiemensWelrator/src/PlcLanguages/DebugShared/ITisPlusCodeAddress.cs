namespace Siemens.Welrator.PlcLanguages.DebugShared
{
    /// <summary>
    /// The tis plus code address of the PLC languages (named by DebugTrigger).
    /// </summary>
    public interface ITisPlusCodeAddress : TisServer.ITisCodeAddress
    {
        /// <summary>The structure signature of the block the address points into.</summary>
        ulong Signature { get; set; }
    }
}
