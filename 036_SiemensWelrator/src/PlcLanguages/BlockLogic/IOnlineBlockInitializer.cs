using Siemens.Automation.Features;
using Siemens.Welrator.Lang.Common.Attributes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Use this interface to initialize an online version of a block with a load memory binary
    /// </summary>
    public interface IOnlineBlockInitializer
    {
        /// <summary>
        /// Establish the block data from a programmping device target load memory binary
        /// </summary>
        /// <param name="loadableBinary">The binary data of a load memory binary block</param>
        /// <returns>true for success</returns>
        bool InitializeFromLoadableBinary(byte[] loadableBinary);
    }
}
