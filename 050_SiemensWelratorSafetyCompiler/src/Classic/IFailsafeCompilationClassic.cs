using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.PrintData;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Failsafe Compile step
    /// </summary>
    internal interface IFailsafeCompilationClassic
    {
        /// <summary>
        /// Create
        /// </summary>
        void Create();

        /// <summary>
        /// Read
        /// </summary>
        void Read();

        /// <summary>
        /// Update
        /// </summary>
        void Update();

        /// <summary>
        /// Adds BlockInfo
        /// </summary>
        IFailsafeBlockInfo AddBlockInfo(IOfflineBlockBase block);

        /// <summary>
        /// Get FBlockInfo
        /// </summary>
        /// <param name="block">Offline BlockBase of the information</param>
        /// <returns>BlockInfo</returns>
        IFailsafeBlockInfo GetFBlockInfo(IOfflineBlockBase block);

        /// <summary>
        /// Adds a StartvalSignature for print
        /// </summary>
        /// <param name="blockInfo">Information of the block</param>
        /// <param name="value">Signature</param>
        /// <returns>StartvalSignature added</returns>
        bool AddStartvalSignature4Print(IFailsafeBlockInfo blockInfo, string value);

        /// <summary>
        /// Adds print data concerning MSB-Handling 
        /// </summary>
        /// <param name="blockInfo">Information of the block</param>
        /// <param name="printDataParameter">information to print</param>
        /// <returns>data added</returns>
        bool AddPrintData(IFailsafeBlockInfo blockInfo, IFailsafePrintDataParameter printDataParameter);

        /// <summary>
        /// Determines whether a block has printable a signature value
        /// </summary>
        /// <param name="blkInfo">Information of the block</param>
        /// <returns>true if the information has a signature</returns>
        /// <remarks>
        /// JUST for print-out!! data from S7RTI classes
        /// </remarks>
        bool HasStartvalSignature(IFailsafeBlockInfo blkInfo);

        /// <summary>
        /// Adds the name of the runtimegroup for print
        /// </summary>
        /// <param name="blockInfo">Information of the block</param>
        /// <param name="rtg">runtimegroup of the block</param>
        /// <returns>the name added</returns>
        bool AddRuntimegroupName(IFailsafeBlockInfo blockInfo, IFailsafeRuntimegroup rtg);

        /// <summary>
        /// Access to the actual failsafecompilation, used by multiple components 
        /// (ProgramTracker) in create method
        /// </summary>
        IFailsafeCompilation ActiveFailsafeCompilation { get; }
    }
}
