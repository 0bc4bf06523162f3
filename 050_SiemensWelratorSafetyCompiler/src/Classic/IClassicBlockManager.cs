using Siemens.Welrator.PlcLanguages.BlockLogic.IECPLGenerateBlock;
using Siemens.Welrator.Safety.Compiler.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Common.BlockGeneration;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// IClassicBlockManager for classic Failsafe Compiler 
    /// </summary>
    internal interface IClassicBlockManager : IFailsafeBlockManager
    {
                
        /// <summary>
        ///  Create an internal IDB 
        /// </summary>
        /// <param name="creationInfo">Information for generating the IDB</param>
        /// <returns>IDB whether successfully created, otherwise null</returns>
        IFDataBlock CreateIDB(DbCreationInformation creationInfo);

        /// <summary>
        /// Create an internal Shared DB 
        /// </summary>
        /// <param name="creationInfo">Information for generating the shared DB</param>
        /// <returns>IDB whether successfully created, otherwise null</returns>
        IFDataBlock CreateSharedDB(DbCreationInformation creationInfo);
    }
}
