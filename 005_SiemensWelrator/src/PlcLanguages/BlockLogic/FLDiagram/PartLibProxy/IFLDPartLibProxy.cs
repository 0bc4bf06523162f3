namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// Abstraction of the FLD instruction library (part library).
    /// 
    /// May be accessed from client specific abstractions such as FLDInstruction, AWLInstruction etc.
    /// 
    /// In general, the architecture of the proxy will not be coupled to any specific FLD instruction library 
    /// implementation. 
    /// 
    /// </summary>
    public interface IFLDPartLibProxy
    {
        /// <summary>
        /// Gets the alternate GetInstructionEmulation method
        /// </summary>        
        IFLDInstruction GetInstructionEmulation(string gateName);

        /// <summary>
        /// Gets the family of gates identified by the given identifier.
        /// </summary>
        /// <param name="familyName">Name of the family.</param>
        /// <returns></returns>
        IFLDInternalFamily GetFLDInternalFamily(string familyName);

        /// <summary>
        /// Gets the gate identified by the given class name.
        /// </summary>
        /// <param name="gateName">Class name of the gate.</param>
        /// <remarks>The method memorize the IFLDInternalGate that created before, new object only created in one case: the new gate name is not the same with the last one . </remarks>        
        /// <returns></returns>
        IFLDInternalGate GetFLDInternalGate(string gateName);

        /// <summary>
        /// Gets whether the given element type can have a corresponding element comment 
        /// </summary>
        /// <param name="netElementType">type of the element to be stored in the net's <see cref="INet"/> object</param>
        /// <param name="gateType">gate type to differentiate boxes for which the <paramref name="netElementType"/> is ambiguous</param>        
        bool ElementSupportsElementComment(NetElementType netElementType, string gateType);
    }

}
