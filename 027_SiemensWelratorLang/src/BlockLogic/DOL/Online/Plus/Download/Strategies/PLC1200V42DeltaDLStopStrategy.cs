/*
 * A stop-mode delta download strategy that adds nothing to the V4 stop strategy and only forwards
 * the load context.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    internal class PLC1200V42DeltaDLStopStrategy : PLC1200V4DeltaDLStopStrategy
    {
        public PLC1200V42DeltaDLStopStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext) {}
    }
}
