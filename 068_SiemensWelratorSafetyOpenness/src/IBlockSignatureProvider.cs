using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Provides access to the signatures of blocks.
    /// </summary>
    public interface IBlockSignatureProvider
    {
        /// <summary>
        /// Gets the functional signature of the specified FBlock.
        /// </summary>
        /// <param name="block">The FBlock to get the signature of.</param>
        /// <returns>The functional signature of the specified FBlock. 
        /// If the function fails 0 is returned.</returns>
        ulong GetFunctionalSignature(IFBlock block);
    }
}
