using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a TransformationEvent, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class TransformationEventWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06.ITransformationEventWriter
    {
        public TransformationEventWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
