/*
 * Reuses the ASOM_v04 IOredundancyError transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class IOredundancyError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.IOredundancyError
    {
        public IOredundancyError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
