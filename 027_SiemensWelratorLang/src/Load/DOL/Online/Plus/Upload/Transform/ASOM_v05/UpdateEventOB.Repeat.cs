/*
 * Derives the v05 UpdateEventOB from the v04 one and sets Parent to a new OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05 {
    class UpdateEventOB : ASOM_v04.UpdateEventOB {
        public UpdateEventOB() {
            Parent = new OB();
        }
    }
}
