/*
 * Abstract base for block upgraders: it stores the block given at construction, read-only to
 * subclasses, which implement Upgrade to act on it.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal abstract class FailsafeBlockUpgraderBase : IFailsafeBlockUpgrader
    {
        internal FailsafeBlockUpgraderBase(IOfflineBlockBase block)
        {
            Block = block;
        }

        public abstract void Upgrade();

        protected IOfflineBlockBase Block
        {
            get;
            private set;
        }
    }
}
