using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// This interface provides access to the current availability of several aspects of a CPU
    /// </summary>
    public interface ICpuInformation
    {
        /// <summary>
        /// The range of available function block numbers
        /// </summary>
        BlockRange FunctionBlockRange { get; }

        /// <summary>
        /// The range of available function numbers
        /// </summary>
        BlockRange FunctionsRange { get; }

        /// <summary>
        /// The range of available data block numbers
        /// </summary>
        BlockRange DataBlockRange { get; }

        /// <summary>
        /// A list of available organization block numbers
        /// </summary>
        IEnumerable<BlockRange> OrganisationBlockRanges { get; }

        /// <summary>
        /// Provides status information about failsafe features
        /// </summary>
        bool IsFailsafeInUnitsEnvironment { get; }

        /// <summary>
        /// Provides status information about failsafe features
        /// </summary>
        bool IsFailsafeFunctionalityActive { get; }

        /// <summary>
        /// Provides capability information about failsafe features
        /// </summary>
        bool IsFailsafeCapable { get; }

        /// <summary>
        /// Provides status information about failsafe editing features
        /// </summary>
        bool IsFailsafeFeatureSet { get; }

        /// <summary>
        /// Provides information about the maximum possible number of data bytes for a DB (it can be the MC7plus one, such as 64k or 256k)
        /// </summary>
        long MaximumDbSize { get; }

        /// <summary>
        /// Provides information about the maximum possible number of data bytes for a FB (it can be the MC7plus one, such as 64k or 256k)
        /// </summary>
        long MaximumFbSize { get; }

        /// <summary>
        /// Provides information about the maximum possible number of data bytes for a FC (it can be the MC7plus one, such as 64k or 256k)
        /// </summary>
        long MaximumFcSize { get; }

        /// <summary>
        /// Provides the user names allowed to connect the F-ADMIN webserver.
        /// </summary>
        /// <returns>Collection of user name strings - can be empty but not null</returns>
        IEnumerable<string> GetFAdminWebUsers();
    }
}
