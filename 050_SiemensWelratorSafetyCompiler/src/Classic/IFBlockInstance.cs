using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// this interface holds a failsafeblock and its idb.
    /// </summary>
    /// <seealso cref="IFCpu"/> 
    internal interface IFBlockInstance
    {
        /// <summary>
        /// Gets the FB- or FC-Block 
        /// </summary>
        IFCodeBlock Block { get; }

        /// <summary>
        /// Gets the instance data block
        /// </summary>
        IFDataBlock Idb { get; }
    }
}
