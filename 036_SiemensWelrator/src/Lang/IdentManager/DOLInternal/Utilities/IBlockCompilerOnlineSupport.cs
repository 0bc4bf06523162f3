using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    /// <summary>
    /// Some functionality is extraced from Backup Compiler code to reduce blocklayer dependencies. 
    /// This interface delivers functionality from Backup Compiler code needed for a more extensive IdentManager logic.
    /// </summary>
    public interface IBlockCompilerOnlineSupport : IParseConstants
    {
        /// <summary>
        /// Sets the Fbit on block level.
        /// </summary>
        /// <param name="block"></param>
        /// <param name="fBit"></param>
        void SetFbit(IBlock block, bool fBit);

        /// <summary>
        /// Return the block dependendCRC10.
        /// </summary>
        /// <param name="block">block</param>
        /// <returns>Return the block dependendCRC10</returns>
        int GetChecksum(IBlock block);

        /// <summary>
        /// Codegeneration phase of compilation process: modifies cements, code, intensity items, 
        /// generates mc7 code and sets IL stack size
        /// </summary>
        /// <param name="plc">PLCInfo used to acess iecplobject internals</param>
        /// <param name="identManager">identManager</param>
        /// <param name="plusCodegenerator">codegenerator used for plus specific code including Mark/Clean pairs</param>
        /// <param name="statementList">list of statments to be generated code for</param>
        /// <param name="codeBinary">byte array being result of codgeneration</param>
        /// <param name="usedResources">important plc blocks for insite download</param>
        /// <returns>true for success</returns>
        bool GenerateCode(VELVOTROInfo plc, IIdentManager identManager, Siemens.Welrator.PlcLanguages.PlusCodeGenerator.IPlusCodegenerator plusCodegenerator, IList<IBaseStatement> statementList, out byte[] codeBinary, out LocalNativeRessources usedResources);
    }
}
