using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a TransformationOB, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class TransformationOBWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06.ITransformationOBWriter
    {
        public TransformationOBWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
