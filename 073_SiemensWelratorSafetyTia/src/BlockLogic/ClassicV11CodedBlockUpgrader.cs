/*
 * Upgrades a converted classic coded block by repairing its V11 links through an ident manager
 * registered on the block, which the using block then disposes.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal class ClassicV11CodedBlockUpgrader : FailsafeBlockUpgraderBase
    {
        internal ClassicV11CodedBlockUpgrader(IFBlock block)
            : base(block)
        {
        }

        public override void Upgrade()
        {
            using (var identManager = Block.RegisterIdentManager(false))
            {
                identManager.RepairV11Links();
            }
        }
    }
}
