using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a LookAheadEvent, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class LookAheadEventWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v07.ILookAheadEventWriter
    {
        public LookAheadEventWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
