namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// The attributes of an AS object the upload transformers read, with the ids the rest of the loader reads them by:
    /// the structure (2548; its time stamp is element 6, as the cyclic event's and the data block check's structure
    /// modified) and the PLC content information (4275, as the content locator, the upload and the consistency check
    /// read it), and the last modified time stamp the download writes (the load-relevant time stamp of blocks and events,
    /// 2453, as the download's diff rule and the v02 upload read it), and the block's identity bytes (2449, as the upload's
    /// OMS facade reads them from the block object; the download stores them compressed). The interface description and
    /// the attribute contexts (the address cross-references of a controller area) are the stand-in controller's values
    /// (no file gives the device's): ids no other attribute or object of the stand-in and the loader holds.
    /// </summary>
    public static class ASObject
    {
        public enum eAttribute : uint
        {
            IdentES = 2449u,
            Modified = 2453u,
            Structure = 2548u,
            PlcContentInformation = 4275u,
            ProgramUnitDescription = 9113u,
            ASOM_AttributeContexts = 9114u,
        }
    }

    /// <summary>The elements of an AS object's structure attribute the upload reads.</summary>
    public enum ASO_StructureAttribute : uint
    {
        Timestamp = 6u,
    }

    /// <summary>
    /// The attributes of the bit memory area's AS object the upload reads: its remanence, the retain memory size the
    /// download writes there and the download's area check reads (2599).
    /// </summary>
    public enum ASO_M_Attribute : uint
    {
        Remanence = 2599u,
    }

    /// <summary>
    /// The attributes of the EA area's AS object (the upload's QPB range) the upload reads: its remanence. The value is the stand-in
    /// controller's (no file gives the device's): an id no other attribute or object of the stand-in and the loader holds.
    /// </summary>
    public enum ASO_QPB_Attribute : uint
    {
        Remanence = 9111u,
    }

    /// <summary>
    /// The attributes of the P area's AS object (the upload's PQPN range) the upload reads: its remanence. The value is the stand-in
    /// controller's (no file gives the device's): an id no other attribute or object of the stand-in and the loader holds.
    /// </summary>
    public enum ASO_QPN_Attribute : uint
    {
        Remanence = 9112u,
    }
}
