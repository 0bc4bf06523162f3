/*
 * Reuses the inherited behaviour, with Parent set to this namespace's OB, not the inherited one.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class StartupOB : ASOM_v11.StartupOB {
        public StartupOB() {
            Parent = new OB();
        }
    }
}
