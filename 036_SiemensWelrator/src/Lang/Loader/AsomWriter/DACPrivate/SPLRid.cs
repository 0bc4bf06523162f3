namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate
{
    /// <summary>
    /// An OMS+ object id as the ASOM writers take it (e.g. the RID of a controller area's initial description).
    /// </summary>
    public class SPLRid
    {
        public SPLRid(uint rid)
        {
            RID = rid;
        }

        public uint RID { get; }
    }
}
