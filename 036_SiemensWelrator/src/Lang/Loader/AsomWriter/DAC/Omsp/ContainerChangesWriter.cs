using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a ContainerChanges, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class ContainerChangesWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05.IContainerChangesWriter
    {
        public ContainerChangesWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
