namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis endian buffer of the PLC languages (named by AddInfoManager, DebugValueDependencyResolver, EndianBufferValueReader).
    /// </summary>
    public interface ITisEndianBuffer
    {
    }
}
