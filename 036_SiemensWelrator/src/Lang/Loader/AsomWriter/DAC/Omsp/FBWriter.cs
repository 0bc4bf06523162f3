using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a FB, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class FBWriter : ASObjectSimpleWriter
    {
        public FBWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
