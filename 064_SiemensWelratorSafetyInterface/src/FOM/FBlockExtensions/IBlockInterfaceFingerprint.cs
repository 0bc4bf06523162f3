namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Stores the interface fingerprint taken at code generation, so a later check can tell whether
    /// the interface still matches the generated code.
    /// </summary>
    public interface IBlockInterfaceFingerprint
    {
        /// <summary>
        /// Compare this stored value with CalculateNewCodeGenerationUdtFingerPrint(); if they
        /// differ, the generated code no longer fits the interface.
        /// </summary>
        string CodeGenerationBlockInterfaceFingerprint { get; set; }

        /// <summary>
        /// Will check if the UDT that is referenced as interface is still the same as the one the code generation used.
        /// <para></para>
        /// The code generation needs the exact same order and sizes of <see cref="IVariableDefinition"/>s in the interface.
        /// Otherwise the generated code will not work.
        /// Parameter deactivations of the cover driver will be respected by the internal calculation of the fingerprint.
        /// </summary>
        string CalculateNewCodeGenerationUdtFingerPrint();
    }
}
