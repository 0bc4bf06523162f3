using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a S7Timers, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class S7TimersWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IS7TimersWriter
    {
        public S7TimersWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
