using System.Collections.Specialized;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages
{
    /// <summary>
    /// The command that reads or sets whether a CPU's system web pages are enabled.
    /// </summary>
    public interface ISystemWebPagesCommand : IBaseCommand
    {
        /// <summary>Adds the reading of the setting; the item holds it once the command ran.</summary>
        IEnableSystemWebPagesCommandItem AddGetEnableSystemWebPagesItem(ICoreObject cpu);

        /// <summary>Adds the setting of the value.</summary>
        IEnableSystemWebPagesCommandItem AddSetEnableSystemWebPagesItem(ICoreObject cpu, bool enableSystemWebPages);

        /// <summary>What the command reports besides its result (e.g. "WebserverDisabled" when it could not set the value for that reason).</summary>
        NameValueCollection Arguments { get; }
    }
}
