/*
 * Reuses the ASOM_v04 ProfileEvent transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProfileEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProfileEvent
    {
        public ProfileEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
