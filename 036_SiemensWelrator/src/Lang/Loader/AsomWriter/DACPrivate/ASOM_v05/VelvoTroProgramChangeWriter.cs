namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05
{
    /// <summary>
    /// The program change writer of the AS object model (version 5), as its users name it.
    /// </summary>
    public interface VelvoTroProgramChangeWriter : ASOM_v01.IASObjectSimpleWriter
    {
        /// <summary>The ids (LCIDs) of the cultures of the offline program.</summary>
        IDataAccessResult SetCultureList(ushort[] cultureList);

        /// <summary>The folded GUID of the download.</summary>
        IDataAccessResult SetDownloadGUID(byte[] downloadGuid);

        /// <summary>The folded GUID of the station downloaded to.</summary>
        IDataAccessResult SetStationGUID(byte[] stationGuid);
    }
}
