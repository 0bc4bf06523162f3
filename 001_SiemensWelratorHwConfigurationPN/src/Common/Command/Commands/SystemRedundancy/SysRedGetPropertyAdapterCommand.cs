/*
 * Command that creates command items for fetching system-redundancy property adapters. Four public
 * methods each fix one property name, and two of them also a DP-slave station number. All four
 * route through CreateCommandItem, which checks the interface, builds the item with the command's
 * single provider and adds it to Items. The adapters are fetched only when the items execute;
 * macros go through a CommandMacroSupport bound to the parameter's stream writer.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.Provider;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SystemRedundancy
{
    internal sealed class SysRedGetPropertyAdapterCommand : BaseCommand, ISysRedGetPropertyAdapterCommand
    {
        private ISysRedPropertyAdapterProvider m_SysRedPropertyAdapterProvider;

        /// <summary>
        /// The provider is created on first use and then reused, so every item from this command
        /// shares one instance.
        /// </summary>
        private ISysRedPropertyAdapterProvider SysRedPropertyAdapterProvider
        {
            get
            {
                if (m_SysRedPropertyAdapterProvider == null)
                {
                    m_SysRedPropertyAdapterProvider = new SysRedPropertyAdapterProvider();
                }
                return m_SysRedPropertyAdapterProvider;
            }
        }

        public SysRedGetPropertyAdapterCommand(ICommonCommandParameter commonCommandPar) : base(commonCommandPar)
        {
            MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
        }

        internal override bool ModelChangesAllowed { get { return true; } }
        public override string CommandId { get { return "Hwcn.CommonInterface.GetSysRedPropertyAdapter"; } }
        protected override ICommandMacroSupport MacroSupport { get; set; }

        public override string CreateMacro(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // Macro creation is delegated to the command macro support, which receives this
            // command alongside the framework command.
            return MacroSupport.CreateMacro(command, this);
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // All three description outputs get the command ID as their text.
            simpleDescription = detailedDescription = tooltipText = (MultiLanguageString)command.CommandID;
        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoBehavior;
        }

        /// <summary>
        /// These two methods pass no station number, so the item targets the decentral interface
        /// itself.
        /// </summary>
        public IGetSysRedPropertyAdapterCommandItem GetMaxTakeoverTimePropertyAdapterCommandItem(ICoreObject decentralInterface)
        {
            return CreateCommandItem("PnIoMaximumTakeoverTime", decentralInterface);
        }

        public IGetSysRedPropertyAdapterCommandItem GetRedundancyDataHoldTimePropertyAdapterCommandItem(ICoreObject decentralInterface)
        {
            return CreateCommandItem("PnIoRedundancyDataHoldTime", decentralInterface);
        }

        /// <summary>
        /// The IE/PB link variants pass a station number, which makes the item target the DP slave
        /// with that number instead of the interface.
        /// </summary>
        public IGetSysRedPropertyAdapterCommandItem GetRedundancyDataHoldTimeIePbLinkDPSlavePropertyAdapterCommandItem(ICoreObject decentralInterface, int stationNumber)
        {
            return CreateCommandItem("PnRedundancyDataHoldTimeIePbLink", decentralInterface, stationNumber);
        }

        public IGetSysRedPropertyAdapterCommandItem GetMaxTakeoverTimeIePbLinkDPSlavePropertyAdapterCommandItem(ICoreObject decentralInterface, int stationNumber)
        {
            return CreateCommandItem("PnMaximumTakeOverTimeIePbLink", decentralInterface, stationNumber);
        }

        /// <summary>
        /// Property names come only from the four public methods as non-empty literals, so the
        /// item's name check never fires on calls from here.
        /// </summary>
        private IGetSysRedPropertyAdapterCommandItem CreateCommandItem(
            string propertyName, ICoreObject decentralInterface, int? stationNumber = null)
        {
            // A null interface throws here, before the item is constructed or added to Items.
            if (decentralInterface == null)
            {
                throw new ArgumentNullException("decentralInterface", "Decentral interface must be provided");
            }

            IGetSysRedPropertyAdapterCommandItem getSysRedPropertyAdapterCommandItem = 
                new GetSysRedPropertyAdapterCommandItem(this, propertyName, decentralInterface, SysRedPropertyAdapterProvider, stationNumber);
            // Each call appends a new item, even for the same interface and property, so repeated
            // calls produce duplicate items.
            Items.Add(getSysRedPropertyAdapterCommandItem);
            return getSysRedPropertyAdapterCommandItem;
        }
    }
}
