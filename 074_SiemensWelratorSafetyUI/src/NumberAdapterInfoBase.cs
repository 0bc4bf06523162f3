using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    ///  Base implementation, contains the common parts for number range adapter and number list adapter.
    /// </summary>
    internal abstract class NumberAdapterInfoBase : INumberAdapterInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumberAdapterInfoBase"/> class.
        /// </summary>
        /// <param name="safetyView">The safety single view.</param>
        /// <param name="numberBehaviorAdapter">
        /// The number behavior adapter, the actual adapter,
        /// in case of list this is the key, in case of number range this is the number adapter.
        /// </param>
        protected NumberAdapterInfoBase(ISafetyView safetyView,  IPropertyAdapter numberBehaviorAdapter)
        {
            // Both references are stored unchecked; members below dereference SafetyView, so a
            // null view fails on first use.
            this.SafetyView = safetyView;
            this.NumberBehaviorAdapter = numberBehaviorAdapter;
        }

        /// <summary>
        /// Gets the safety view.
        /// </summary>
        public ISafetyView SafetyView { get; }

        /// <summary>
        /// The f cpu.
        /// </summary>
        protected IFCpu FCpu
        {
            // ValueOrDefault gives a default when the view has no F-CPU, and the properties below
            // then dereference it without a check.
            get { return this.SafetyView.FCpu.ValueOrDefault(); }
        }

        /// <summary>
        /// Gets a value indicating whether is in system range mode.
        /// </summary>
        public bool IsInSystemRangeMode
        {
            // True only for the SystemBlockRanges assignment mode; every other mode counts as not
            // in system range mode.
            get { return this.FCpu.FProgramSettings.BlockNumberAssignmentMode == BlockNumberAssignment.SystemBlockRanges; }
        }
        
        /// <summary>
        /// Gets the number behavior adapter.
        /// </summary>
        public IPropertyAdapter NumberBehaviorAdapter { get; }

        /// <summary>
        /// The HardwareBlockRange.
        /// </summary>
        public abstract BlockRange HardwareBlockRange { get; }

        /// <summary>
        /// The SafetyBlockRange.
        /// </summary>
        public abstract BlockRange SafetyBlockRange { get; }

        /// <summary>
        /// The MaximumTiaCommandId.
        /// </summary>
        public abstract string MaximumTiaCommandId { get; }

        /// <summary>
        /// The MinimumTiaCommandId.
        /// </summary>
        public abstract string MinimumTiaCommandId { get; }

        /// <summary>
        /// The is in hardware range.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool IsInHardwareRange(int value)
        {
            // Delegates the bounds rule entirely to BlockRange.Contains as supplied by the derived
            // class.
            return this.HardwareBlockRange.Contains(value);
        }
    }
}
