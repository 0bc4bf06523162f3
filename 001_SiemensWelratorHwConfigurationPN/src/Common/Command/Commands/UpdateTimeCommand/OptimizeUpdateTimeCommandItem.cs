/*
 * Runs the update-time optimization for one subnet. CanExecuteInternal accepts the item only when
 * its object is a subnet. ExecuteInternal collects the stations assigned to the subnet and passes
 * each one to an UpdateTimeOptimizer that reports changes to this item's Logger. It then moves the
 * logged entries into DevicesWithChangedUpdateTime, which therefore holds only the stations whose
 * update time was set in the latest execution.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal sealed class OptimizeUpdateTimeCommandItem : BaseCommandItem, IOptimizeUpdateTimeCommandItem
    {
        /// <summary>
        /// Owned by this item and flushed at the end of each execution, so entries never carry over
        /// between runs.
        /// </summary>
        private readonly ILogger m_Logger;
        private ICoreObject m_Subnet;

        public OptimizeUpdateTimeCommandItem(
            IBaseCommand baseCommand,
            ICoreObject subnet,
            IOptimizeUpdateTimeCommandItemMacroSupport commandMacroItemSupport
        ) : base(baseCommand)
        {
            m_Subnet = subnet ?? throw new ArgumentNullException(nameof(subnet));

            MacroSupport = commandMacroItemSupport ?? throw new ArgumentNullException(nameof(commandMacroItemSupport));
            // Starts empty, so reading the result before ExecuteInternal yields no entries rather
            // than null.
            DevicesWithChangedUpdateTime = new List<IOptimizedUpdateTimeDto>();
            m_Logger = new Logger();
        }

        public IEnumerable<IOptimizedUpdateTimeDto> DevicesWithChangedUpdateTime { get; set; }

        protected override ICommandMacroItemSupport MacroSupport { get; }

        /// <summary>
        /// The cast holds because the constructor stores an
        /// IOptimizeUpdateTimeCommandItemMacroSupport in MacroSupport.
        /// </summary>
        public IOptimizeUpdateTimeCommandItemMacroSupport OptimizeUpdateTimeCommandItemMacroSupport => (IOptimizeUpdateTimeCommandItemMacroSupport)MacroSupport;

        public override CommonCommandResult CanExecuteInternal()
        {
            // Any object that is not of the subnet type is rejected with GENERAL_ERROR.
            if (m_Subnet == null || m_Subnet.IsTypeOf(SubnetData.FullName) == false)
                return CommonCommandResult.GENERAL_ERROR;
            return CommonCommandResult.OK;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            var collector = new StationCollector(new StationFactory());
            var stations = collector.CollectAssignedStations(m_Subnet);

            var optimizer = new UpdateTimeOptimizer().SetLogger(m_Logger);
            // The boolean from Optimize is not used; changed stations are known only from the
            // logger.
            foreach (var station in stations)
                optimizer.Optimize(station);

            // Returns OK once the loop finishes, even when no station changed.
            DevicesWithChangedUpdateTime = m_Logger.Flush();
            return CommonCommandResult.OK;
        }
    }
}
