using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a IOaccessErrorOB, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class IOaccessErrorOBWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01.IIOaccessErrorOBWriter
    {
        public IOaccessErrorOBWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
