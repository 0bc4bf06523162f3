namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Capabilities of high speed counters; each flag enables one counter function on every unit.
    /// </summary>
    public interface IMDDPlusServiceTechHSC : IMDDServiceTechHSC
    {
        int Count { get; } //number of HSC units
        /// <summary>
        /// The four reference value flags are independent; a counter may support any subset of
        /// them.
        /// </summary>
        bool ReferenceValue_1 { get; }
        bool ReferenceValue_2 { get; }
        bool ReferenceValue_3 { get; }
        bool ReferenceValue_4 { get; }

        //BMV = (bit-M-Variable) all GP-MISC-Bits and V 210
        bool ExternalSynchronizeControl { get; }
        bool ExternalDirectionControl { get; }
        bool ExternalABClock { get; }             //DCAB=AB
        bool ExternalCaptureControl { get; }      //              ( "CoarseDrive" is contained in ExternalCaptureControl )        
        bool SynchronousEvent { get; }            //-"-           ( "U-Sync" is contained in SynchronousEvent )

        bool InterruptGenerationCVSV { get; }      //               ("ChangeOver/CountLimit" is contained in InterruptGenerationCVSV)
        bool InterruptGenerationExternalSync { get; }
        bool InterruptGenerationExternalDirection { get; }

        /// <summary>
        /// Hardware gate support, reported separately from the external control inputs.
        /// </summary>
        bool HardwareGate { get; }

    }
}
