namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Interface to access information about compiler block version
    /// </summary>
    public interface ICompilerBlockVersion
    {
        /// <summary>
        /// The product version (including service pack information) of the safety feature set when the code was compiled.
        /// </summary>
        string SafetyProductVersion { get; set; }

        /// <summary>
        /// The product version (including service pack information) of S7P when the code was compiled.
        /// </summary>
        string Step7ProductVersion { get; set; }

        /// <summary>
        /// The safety system version identified as 'major.minor.service.build' version number when the code was compiled.
        /// Takes the TIA product version as build number.
        /// </summary>
        string SafetySystemVersion { get; set; }

        /// <summary>
        /// The target platform of the safety plc when the code was compiled.
        /// </summary>
        string TargetPlcFamily { get; set; }

        /// <summary>
        /// The assembly version that is used by emitter to compile the code.
        /// </summary>
        string CompilerAssemblyVersion { get; set; }

        /// <summary>
        /// The assembly name of the compiler dll that is used by emitter to compile the code.
        /// </summary>
        string CompilerAssemblyName { get; set; }

        /// <summary>
        /// The assembly description of the compiler dll that is used by emitter to compile the code.
        /// </summary>
        string CompilerAssemblyDescription { get; set; }
    }
}
