using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLExternal
{
    //See also: Specification "Accessing Classic Production and Preproduction Runtime Software from External Source"

    /// <summary>
    /// Interface for Classic Code Refine Service
    /// </summary>
    public interface IClassicCodeRefineService : IDlc
    {
        /// <summary>
        /// Execute Classic Code Refine.
        /// </summary>
        /// <param name="storedSeed">Steered seed of uploaded block (will be stored in block container)</param>
        /// <param name="normallyCompiledClassicBlock">Normally compiled code component (MC7)</param>
        /// <param name="literalPassword">Human readable password</param>
        /// <param name="storedSeedResult">the stored seed for result block</param>
        /// <param name="storageForResultBlock">The Code Component (MC7 + Seed) with KNOW_HOW_PROTECT or COE_SECURITY_PROTECT</param>
        //+P KH ST: Umac
        long UMClassicCodeRefinement(byte[] storedSeed, byte[] normallyCompiledClassicBlock, byte[] literalPassword, out byte[] storedSeedResult, out byte[] storageForResultBlock);
        //-P KH ST: Umac
    }
}
