namespace Siemens.Welrator.PlcLanguages.BlockLogic.Support_interfaces
{
    /// <summary>
    /// This interface has been defined in order to be able to preferably delay updating projects from V13 SP1 onwards, if the project shall be processed by engineering clients that do not know live
    /// and opennes interfaces introduced with V13 SP1
    /// </summary>
    public interface IDelayedProjectUpgrade
    {
        /// <summary>
        /// This function is called by the block logic, whenever changes to the passed block have to be committed. 
        /// </summary>
        /// <param name="block">The block, for which the existence of live and opennes interfaces have to be prepared</param>
        void UpgradeBlockIfRequired(IBlock block);
    }
}
