/*
 * Binds the F-change-log program setting to a toggle: reads come straight from the CPU's program
 * settings, and writes go out as the S7FP.ActivateFChangelog command.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    internal class ActivateFChangelogAdapter : ToggleAdapterBase
    {
        public ActivateFChangelogAdapter(IFCpu fCpu, ICommandProcessor commandProcessor) :base(fCpu, commandProcessor)
        {
            // The path is the same string PropertyName returns; FProgramSettings is read without a
            // check, so the CPU must have program settings at this point.
            SubscribeBaseAdapterEvent("Siemens.Simatic.Safety.Model.IFailsafeProgramSettings.ActivateFChangelog", FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());
        }

        protected override string PropertyName
        {
            get { return "Siemens.Simatic.Safety.Model.IFailsafeProgramSettings.ActivateFChangelog"; }
        }

        protected override object PropertyValue
        {
            get { return FCpu.FProgramSettings.IsFChangeLogActive; }
            set { SetPropertyValueByCommand("S7FP.ActivateFChangelog", value); }
        }
    }
}
