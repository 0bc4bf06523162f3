using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The attributes of a startup OB's event data: the upload sets its CACF (the reaction to synchronous event errors).
    /// </summary>
    public interface IStartupEventData : IAttributeSet
    {
        int SyncCycleObCacf { get; set; }
    }
}
