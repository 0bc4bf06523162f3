/*
 * Reuses the ASOM_v04 CPUredundancyError transformer and sets its Parent to a new
 * SWEventDefinition when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class CPUredundancyError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.CPUredundancyError
    {
        public CPUredundancyError()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
