using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Cyclic interrupt event.
    /// </summary>
    [PublicUse]
    public interface IOBCyclicInterruptEvent : IOBEventBase
    {
        /// <summary>
        /// Gets or sets the cyclic time.
        /// </summary>
        /// <value>The cyclic time.</value>
        int CyclicTime { get; set; }

        /// <summary>
        /// Gets or sets the phase shift.
        /// </summary>
        /// <value>The phase shift.</value>
        int PhaseShift { get; set; }
    }
}
