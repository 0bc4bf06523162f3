namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The memory area of an absolute Simatic address, by the area codes of the S7 protocol: process
    /// image of the inputs, of the outputs, and the memory (flags).
    /// </summary>
    public enum SimaticAddressRange
    {
        None = 0,
        INPUT = 0x81,
        OUTPUT = 0x82,
        MEMORY = 0x83,
    }
}
