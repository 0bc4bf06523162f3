using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a TimeOfDayEvent, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class TimeOfDayEventWriter : ASObjectSimpleWriter
    {
        public TimeOfDayEventWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }
    }
}
