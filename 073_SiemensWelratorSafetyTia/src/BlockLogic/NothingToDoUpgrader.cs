/*
 * Upgrader for blocks that need no upgrade; Upgrade leaves the block unchanged.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal class NothingToDoUpgrader : FailsafeBlockUpgraderBase
    {
        internal NothingToDoUpgrader(IOfflineBlockBase block)
            : base(block)
        {
        }

        public override void Upgrade()
        {
        }
    }
}
