using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A plus specific output of the BlockPackage that can be loaded, e.g. a block; 
    /// it refines the base interface with plus specific features and values.   
    /// </summary>
    /// <remarks>
    /// The intention behind this interface is, to provide a common interface for the fundamental properties
    /// of a loadable thing both for a successful compile (block) and for software units/libraries.
    /// Currently, this interface supports evaluation of success or failure.
    /// </remarks>    
    [PublicUse]
    public interface IPlusLoadableBinary : IPlusLoadableBinaryBase
    {
        #region Addendum for plus
        /// <summary>
        /// The plus specific load memory; it differs to the classic in case
        /// of data blocks.
        /// </summary>
        Int64 LoadMemoryLength { get; }

        /// <summary>
        /// The amount of work memory is defined by the sum of the individual needs, as the direct request amount
        /// is required e.g. for a PLC debugger. The syntax checker sees this value as the right amount of
        /// calculated work memory since - due to technical debugging limitations - not all variables may
        /// be transferred when online with the CPU.
        /// </summary>
        Int64 WorkMemoryLength { get; }

        /// <summary>
        /// A contribution to the Block Signature Check. MAC Message Authentication Code.
        /// </summary>
        byte[] MAC { get; set; }        
        #endregion

        #region Addendum for HSU premium       
        /// <summary>
        /// A contribution to the transport check.
        /// </summary>
        UInt32 CrcCode { get; set; }

        /// <summary>
        /// A contribution to the transport check.
        /// </summary>
        UInt32 CrcOpti { get; set; }

        /// <summary>
        /// A contribution to the transport check.
        /// </summary>
        UInt32 CrcClosedImm { get; set; }

        /// <summary>
        /// CRC and MAC checksum bundled into one string.
        /// </summary>
        String Checksum { get; set; }
        #endregion      
    }
}
