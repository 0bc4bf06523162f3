using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a PlcProgramChange, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class PlcProgramChangeWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05.VelvoTroProgramChangeWriter
    {
        public PlcProgramChangeWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }

        public DACPrivate.IDataAccessResult SetCultureList(ushort[] cultureList) => Write("CultureList", cultureList);

        public DACPrivate.IDataAccessResult SetDownloadGUID(byte[] downloadGuid) => Write("DownloadGUID", downloadGuid);

        public DACPrivate.IDataAccessResult SetStationGUID(byte[] stationGuid) => Write("StationGUID", stationGuid);
    }
}
