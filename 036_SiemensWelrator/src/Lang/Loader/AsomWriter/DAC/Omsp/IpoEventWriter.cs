using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a IpoEvent, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class IpoEventWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v09.IIpoEventWriter
    {
        public IpoEventWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
