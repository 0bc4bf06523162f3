using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.Interfaces
{
    /// <summary>
    /// The hook that will be called after update.
    /// </summary>
    internal interface IUpdateActionHook
    {
        /// <summary>
        /// Called with the upgrade phase, whether the upgrade is finished, and the library block
        /// relations involved.
        /// </summary>
        void UpgradeActionDone(UpgradePhase upgradePhase, bool isFinished, 
            IEnumerable<LibBlockGctxRelation> libBlockGctxRelations);
    }
}
