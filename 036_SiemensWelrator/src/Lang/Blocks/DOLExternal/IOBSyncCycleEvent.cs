/*
 * Extends IOBEventBase with settable isochronous options: an automatic-minimum flag plus four uint
 * values, the data cycle factor, IO system number and the two TCA values.
 */
namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    public interface IOBSyncCycleEvent : IOBEventBase
    {
        bool IsochronAutomaticMinimum { get; set; }

        uint DataCycleFactor { get; set; }

        uint IOsystemNumber { get; set; }

        uint TCA_Start { get; set; }

        uint TCA_Valid { get; set; }
    }
}
