namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// The block types known by the TiS Server.
    /// </summary>
    public enum Block {
        /// <summary>
        /// Values are explicit and not contiguous; keep each number as it is.
        /// </summary>
        Undef = 0,
        Ob = 8,
        Db = 10,
        Sdb = 11,
        Fc = 12,
        Sfc = 13,
        Fb = 14,
        Sfb = 15,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DataBlock = 16,
        ExtDB = 17,
        Factory = 18,
        InstanceDB = 19,
    }
}
