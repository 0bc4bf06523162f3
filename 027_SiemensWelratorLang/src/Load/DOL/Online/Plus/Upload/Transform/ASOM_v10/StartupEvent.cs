/*
 * ASOM_v10 StartupEvent and StartupOB, derived from ASOM_v09. They are parented by a new
 * SWEventDefinition and a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class StartupEvent : ASOM_v09.StartupEvent
    {
        public StartupEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class StartupOB : ASOM_v09.StartupOB
    {
        public StartupOB() {
            Parent = new OB(); }
    }
}
