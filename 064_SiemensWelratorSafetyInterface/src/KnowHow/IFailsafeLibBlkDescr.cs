using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    // description of a library block
    public interface IFailsafeLibBlkDescr
    {
        /// <summary>
        /// Signatures with and without the F-ness of the block wiring.
        /// </summary>
        IFailsafeKnowHowBlockSignatures Signatures { get;  }

		/// <summary>
		/// Gets the fb id.
		/// </summary>
		int FbId { get; }

        /// <summary>
        /// Type of this library block.
        /// </summary>
        FailsafeBlockType GetLibBlkType();
        List<IFailsafeLibBlkParamDescr> GetAllParamDescrs();
        /// <summary>
        /// Looks up one parameter description by name.
        /// </summary>
        IFailsafeLibBlkParamDescr GetParamDescr(string paramName);
        List<IFailsafeBlkPrintDescr> GetFBlkPrintDescrs();

        // retrieve address of sim_on parameter from BAU or CAU driver block
        Structs.Library.FCompDriverAddrType GetSimOnName(FDriverCodSigType sigType);
        // retrieve address of sim_val parameter from BAU or CAU driver block
        Structs.Library.FCompDriverAddrType GetSimValName(FDriverCodSigType sigType);

        // retrieve address of sim_perm parameter from BAU or CAU driver block
        Structs.Library.FCompDriverAddrType GetSimPermName(FDriverCodSigType sigType);


		/// <summary>
		/// Checks if the consistency check is disabled.
		/// </summary>
		/// <param name="consistencyCheck">Name of the check.</param>
		/// <returns>True, if the check is disabled.</returns>
		bool IsConsistencyCheckDisabled(string consistencyCheck);

	    /// <summary>
	    /// True if the named check is specific to this block.
	    /// </summary>
	    bool IsSpecificCheck(string checkName);
    }
}
