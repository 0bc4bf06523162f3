namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public interface IFCpuSigning
    {
        /// <summary>
        /// Resets the hardware signatures stored for the F-CPU (the safety core's upload regeneration then expects every
        /// signature of the CPU at 0); false when they could not be reset.
        /// </summary>
        bool ResetSignatures(Siemens.Automation.ObjectFrame.ICoreObject cpu);

        /// <summary>
        /// Writes the recalculated hardware signatures to the F-CPU; false when they could not be written.
        /// </summary>
        bool UpdateSignatures(Siemens.Automation.ObjectFrame.ICoreObject cpu);

        /// <summary>
        /// The functional hardware signatures the hardware configuration holds for the F-modules of the F-CPU, keyed by
        /// module name (the safety compiler's fast commissioning check compares them with the ones it calculates from
        /// the modules' instance DBs).
        /// </summary>
        System.Collections.Generic.IDictionary<string, uint> GetFunctionalHardwareSignaturesOfModules(Siemens.Automation.ObjectFrame.ICoreObject cpu);
    }
}
