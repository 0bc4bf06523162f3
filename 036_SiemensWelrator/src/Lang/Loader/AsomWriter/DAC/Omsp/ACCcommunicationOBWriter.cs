using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a ACCcommunicationOB, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class ACCcommunicationOBWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01.IACCcommunicationOBWriter
    {
        public ACCcommunicationOBWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
