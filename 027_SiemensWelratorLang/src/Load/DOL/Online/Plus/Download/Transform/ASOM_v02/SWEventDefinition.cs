/*
 * Reuses the ASOM_v01 event-definition transformer for ASOM_v02 and sets Parent to a new
 * EventDefinition. ProgramCycle, TimeOfDayEvent and SynchronousCycleEvent here use this class as
 * their Parent.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class SWEventDefinition : ASOM_v01.SWEventDefinition
    {
        public SWEventDefinition()
        {
            Parent = new EventDefinition();
        }
    }
}
