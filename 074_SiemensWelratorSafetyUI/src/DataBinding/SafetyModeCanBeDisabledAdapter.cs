namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Adapter for read/write on <c>SafetyModeCanBeDisabled</c> of the F-program settings.
    /// </summary>
    internal class SafetyModeCanBeDisabledAdapter : ToggleAdapterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyModeCanBeDisabledAdapter"/> class.
        /// </summary>
        /// <param name="fCpu">f-CPU.</param>
        /// <param name="commandProcessor">Command processor.</param>
        public SafetyModeCanBeDisabledAdapter(IFCpu fCpu, ICommandProcessor commandProcessor)
            : base(fCpu, commandProcessor)
        {
            // This reads FProgramSettings directly, so construction expects the settings to exist,
            // unlike the getter, which checks for them.
            SubscribeBaseAdapterEvent("Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.SafetyModeCanBeDisabled", FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get
            {
                return "Siemens.Welrator.Safety.Model.IFailsafeProgramSettings.SafetyModeCanBeDisabled";
            }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            get
            {
                // The property is false, if FProgramSettings does not exist
                return FCpu.HasFProgramSettings && FCpu.FProgramSettings.SafetyModeCanBeDisabled;
            }

            set
            {
                // CommandProcessor is checked when the base constructor is created, so this
                // condition holds for every constructed instance.
                if (CommandProcessor != null)
                {
                    SetPropertyValueByCommand("S7FP.ChangeSafetyModeCanBeDisabled", value);
                }
            }
        }
    }
}
