namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06
{
    /// <summary>
    /// Writes a data interface of the AS object model (version 6).
    /// </summary>
    public interface IDataInterfaceWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetCompilerSwitches(byte[] compilerSwitches);

        IDataAccessResult SetInterfaceDescription(byte[] interfaceDescription);

        IDataAccessResult SetInterfaceModified(System.DateTime interfaceModified);

        IDataAccessResult SetLineComments(System.Collections.Generic.IReadOnlyDictionary<uint, byte[]> lineComments);

        IDataAccessResult SetProgramUnitNumber(uint programUnitNumber);

        /// <summary>The title in each language (by LCID).</summary>
        IDataAccessResult SetTitle(System.Collections.Generic.Dictionary<uint, string> title);

        IDataAccessResult SetXrefInfo(System.Collections.Generic.Dictionary<uint, byte[]> xrefInfo);
    }
}
