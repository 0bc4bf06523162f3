using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Central interface for all operations, instructions etc. of all failsafe libraries
    /// This should be the only hook in the API to get all information you need from the failsafe block libraries.
    /// </summary>
    internal interface IFailsafeLibraryService
    {
        /// <summary>
        /// Gets the  compiler blocks service  
        /// </summary>
        ICompilerBlocksService CompilerBlocks { get; }

        /// <summary>
        /// Gets the  driver blocks service  
        /// </summary>
        IDriverBlocksService DriverBlocks { get; }
        
        /// <summary>
        /// Gets the  system blocks service  
        /// </summary>
        ISystemBlocksService SystemBlocks { get; }

        /// <summary>
        /// Gets the common services for failsafe library.
        /// </summary>
        IFailsafeLibraryCommonServices CommonServices { get; }

        /// <summary>
        /// Gets the  service containing all typed methods but no polymorphism using MLFB instead of blocknames. 
        /// </summary>
        IFailsafeLibraryClassicService ClassicService { get; }
    }
}
