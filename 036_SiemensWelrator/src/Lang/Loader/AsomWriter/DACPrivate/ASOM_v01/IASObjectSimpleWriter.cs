namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The asobject simple writer, as its users call it.
    /// </summary>
    public interface IASObjectSimpleWriter
    {
        IDataAccessResult SetName(string name);

        IDataAccessResult SetLastModified(System.DateTime lastModified);

        IDataAccessResult SetLoadMemorySize(uint loadMemorySize);

        /// <summary>Sets or clears the flag (a bit of the object's flags).</summary>
        IDataAccessResult SetFlag(uint flag, bool value);

        /// <summary>The RID of the object written.</summary>
        uint GetRid();
    }
}
