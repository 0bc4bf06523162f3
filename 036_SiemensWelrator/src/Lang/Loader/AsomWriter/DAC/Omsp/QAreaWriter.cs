using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a QArea, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class QAreaWriter : ASObjectSimpleWriter
    {
        public QAreaWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
