/*
 * Reuses the ASOM_v04 ProcessEvent transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProcessEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProcessEvent
    {
        public ProcessEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
