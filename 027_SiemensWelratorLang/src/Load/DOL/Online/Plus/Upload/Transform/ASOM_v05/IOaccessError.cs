/*
 * Reuses the ASOM_v04 IOaccessError transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class IOaccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.IOaccessError
    {
        public IOaccessError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
