using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.Consistency
{
    /// <summary>
    /// SPL context for 'CheckAndRepair'
    /// </summary>
    public sealed class CheckAndRepairContext
        : ActionContext<CheckAndRepairContext>
    {
        /// <summary>
        /// Initializes a new 'CheckAndRepairContext'.
        /// </summary>
        public CheckAndRepairContext()
            : base("SPL CheckAndRepair", null)
        {
        }
    }
}
