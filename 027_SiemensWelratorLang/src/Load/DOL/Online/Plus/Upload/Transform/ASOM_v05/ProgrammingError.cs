/*
 * Reuses the ASOM_v04 ProgrammingError transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProgrammingError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProgrammingError
    {
        public ProgrammingError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
