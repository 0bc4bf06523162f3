namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// configuration of parameters of a gate that 
    /// 
    /// - are not supported by FLDIntruction but are supplied by the
    /// FLG model at translation time
    /// 
    /// Simple text replacement rather than information derrived from S7 attributes is not feasible because addition of 
    /// S7 Attributes for pins would break some exisiting applications in ERP
    /// 
    /// - are not part of a FLDInstruction
    /// </summary>
    public interface IFLDInternalMappedParameter
    {
        /// <summary>
        /// Gets the name of the gate from which the parameter is mapped.
        /// </summary>
        /// <returns>The name of the gate from which the paratmeter is mapped..
        /// </returns>
        string FLDInternalGateName
        {
            // Maps the parameters of this gate onto the instruction named by FLDInstructionName.
            get;
        }

        /// <summary>
        /// Gets the name of the instruction whose parameters are to be mapped
        /// </summary>
        /// <returns>The name of the instruction whose parameters are to be mapped
        /// </returns>
        string FLDInstructionName
        {
            // The counterpart of FLDInternalGateName in the same mapping.
            get;
        }
    }
}
