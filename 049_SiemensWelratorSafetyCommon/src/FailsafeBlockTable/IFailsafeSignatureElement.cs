namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary>
    /// Defines a signature element in the block table, i.e. offline or online.
    /// Protected and generic blocks do not have such signature elements.
    /// For every signature element one signature is calculated for the block itself and one that includes 
    /// the block and all blocks called by here.
    /// </summary>
    public interface IFailsafeSignatureElement
    {
        /// <summary>
        /// The signature calculated for the block itself; this contains:
        /// 
        /// -  Value of the block called creationer timestamp.
        /// - Value of the block called write timestamp.
        /// - Value of the block member called measure time.
        /// - Order of the member variables of the block
        /// - Name of the member variables of the block
        /// - Specific block attributes
        ///     - ceated with safety
        ///     - ancesstor
        ///     - safe runtime group
        ///     - safe runtime group custom
        ///     - MTBF
        ///     - PFD
        ///     - SIL
        ///     - Category
        ///     - GZ
        /// </summary>
        string OfflineSignature { get; }

        /// <summary>
        /// The signature calculated for the block itself; this contains:
        /// 
        /// -  Value of the block called creationer timestamp.
        /// - Value of the block called write timestamp.
        /// - Value of the block member called measure time.
        /// - Order of the member variables of the block
        /// - Name of the member variables of the block
        /// - Specific block attributes
        ///     - ceated with safety
        ///     - ancesstor
        ///     - safe runtime group
        ///     - safe runtime group custom
        ///     - MTBF
        ///     - PFD
        ///     - SIL
        ///     - Category
        ///     - GZ
        /// </summary>
        string OnlineSignature { get; }
    }
}
