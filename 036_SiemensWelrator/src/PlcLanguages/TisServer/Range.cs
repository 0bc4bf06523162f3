namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The memory area of a data address of the test-and-information server (ITisDataAddress.Range), as the
    /// debugging jobs name them: inputs, outputs, peripheral areas, data blocks and instances.
    /// </summary>
    public enum Range
    {
        EI,
        EB,
        PA,
        AB,
        io,
        DB_load,
        DB_load_static,
        DB_internal,
        DB_internal_static,
        FB_INSTANCE
    }
}
