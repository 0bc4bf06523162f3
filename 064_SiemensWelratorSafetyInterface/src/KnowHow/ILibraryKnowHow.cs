using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Interface for service provider to access failsafe library KnowHow
    /// </summary>
    public interface ILibraryKnowHow : IFailsafeKnowHow, IServiceProvider
    {
        /// <summary>
        /// Knowledge object of the failsafe library
        /// </summary>
        IFailsafeLibKnowledge LibKnowledge { get; }

        /// <summary>
        /// Get failsafe library for safety
        /// </summary>
        /// <returns></returns>
        IFailsafeLibDescr GetDSafetyLibDescr();

        /// <summary>
        /// Get failsafe library for specified author
        /// </summary>
        /// <param name="authorname"></param>
        /// <returns></returns>
        IFailsafeLibDescr GetFLibDescrByAuthor(string authorname);

        /// <summary>
        /// Retrieve all failsafe libraries
        /// </summary>
        /// <returns></returns>
        IEnumerable<IFailsafeLibDescr> GetFLibDescrs();

        /// <summary>
        /// Retrieve the failsafe library block for the supplied Ident
        /// </summary>
        /// <param name="ident">Ident</param>
        /// <returns></returns>
        IFailsafeLibBlkDescr GetFLibBlkDecrByIdent(IIdent ident);

        /// <summary>
        /// Tells whether the supplied failsafe type is a failsafe *application* block type
        /// </summary>
        bool IsFApplicationBlk(FailsafeBlockType type);

        /// <summary>
        /// Retrieve the failsafe library block element for the supplied versionGuid
        /// </summary>
        /// <param name="versionGuid">versionGuid</param>
        /// <returns></returns>
        IFailsafeLibElementDescr GetFLibElementDecrByVersionGuid(string versionGuid);

        /// <summary>
        /// Tells whether the supplied (external) failsafe type is a failsafe *system* block type
        /// </summary>
        bool IsFSystemBlk(FailsafeBlockType type);

        /// <summary>
        /// Tells whether the supplied coreblock is a failsafe *system* block (F-SB)
        /// </summary>
        bool IsFSystemBlk(ICoreObject coreblock);

        /// <summary>
        /// Tells whether the block is a receive block 
        /// </summary>
        bool IsRcvBlk(IOfflineBlockBase block);

        /// <summary>
        /// Tells whether the block is relevant for Simulation (e.g.: used for writing literal sets to PLC)
        /// </summary>
        bool IsRelevantFLibBlkParam(string versionGuid, string author, string blkName, string paramName);

        /// <summary>
        /// Tells whether the block is a send block 
        /// </summary>
        bool IsSendBlk(IOfflineBlockBase block);

        /// <summary>
        /// Get communication block id
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        int GetFbid(IOfflineBlockBase block);

        /// <summary>
        /// Returns the version guid matching the external block type given as string<br/>
        /// (Type is e.g. F_FLAX, getting the corresponding guid for F_FLAX)<br/>
        /// </summary>
        /// <param name="fCpu">The FCpu object</param>
        /// <param name="blockName">The external block type as string</param>
        /// <returns></returns>
        string GetVersionGuid(IFCpu fCpu, string blockName);

        /// <summary>
        /// Obtain intrinsic infos for a certain gate for the given target.<br/>
        /// If the LKB contains more infos for one gate, then only the first one will be returned.<br/>
        /// This method is therefore deprecated. Better use GetAllIntrinsicInfos.
        /// </summary>
        /// <param name="target">The target's IProjectDataModelBaseObject</param>
        /// <param name="gateName">The gate's name</param>
        /// <returns></returns>
        IIntrinsicInfo GetIntrinsicInfo(IFCpu target, string gateName);

        /// <summary>
        /// Obtain all intrinsic infos for the given target.
        /// </summary>
        /// <param name="target">The target's IProjectDataModelBaseObject</param>
        /// <returns></returns>
        List<IIntrinsicInfo> GetAllIntrinsicInfos(IFCpu target);

        /// <summary>
        /// Tells whether a type guid names an element of the failsafe library. An overload that
        /// also takes the CPU exists on ILibraryKnowHowPlus.
        /// </summary>
        bool IsTypeGuidSpecifyingFailsafeLibraryElement(string typeGuid);
    }

    /// <summary>
    /// Extended library queries that are resolved per failsafe CPU and its safety system version,
    /// alongside ILibraryKnowHow.
    /// </summary>
    public interface ILibraryKnowHowPlus
    {
        /// <summary>
        /// Returns information about the library element identified by the supplied input.<br/>
        /// The input should be exactly the same input as used during compilation.
        /// </summary>
        /// <param name="input">Failsafe library element input</param>
        /// <returns></returns>
        ILibElementInfo GetLibElementInfo(ILibElementInput input);

        /// <summary>
        /// Returns the version guid matching the supplied system block type<br/>
        /// (SystemBlockType is e.g. F_SHUTDOWN_REQUEST, getting the corresponding guid for F_SHUTDOWN_REQUEST)
        /// </summary>
        /// <param name="target">The FCpu object</param>
        /// <param name="fSubBlockType">The system block type as string (e.g F_SHUTDOWN_REQUEST) </param>
        /// <returns></returns>
        string GetSystemBlockVersionGuid(IFCpu target, string fSubBlockType);

        /// <summary>
        /// Looks up a library element by id for the given CPU. isCoded selects the coded variant of
        /// the element; it defaults to the uncoded one.
        /// </summary>
        ILibElementInfo GetLibElementInfo(IFCpu target, string id, bool isCoded = false);

        /// <summary>
        /// Try-pattern counterpart that starts from a block. When it returns false, libElementInfo
        /// is not meaningful.
        /// </summary>
        bool TryGetLibElementInfo(IOfflineBlockBase block, out ILibElementInfo libElementInfo, bool isCoded = false);

        /// <summary>
        /// Returns (in one list)<br/>
        ///   - system block type infos for all system block types for the safety system version intersection<br/>
        ///   - all defined LKB entries with LibElementType <> SystemBlockType
        /// </summary>
        /// <param name="target">The FCpu object</param>
        /// <returns></returns>
        List<ILibElementInfo> GetAllLibElementInfos(IFCpu target);

        /// <summary>
        /// Returns every library element input registered under the given id. More than one input
        /// can share an id.
        /// </summary>
        IEnumerable<ILibElementInput> GetInputs(string inputId);

        /// <summary>
        /// Minimum local data size required for the given CPU.
        /// </summary>
        int GetLocalDataMinimum(IFCpu fCpu);

        /// <summary>
        /// Retrieves the version of the failsafe class library which comes stored in the Failsafe project directory.
        /// </summary>
        /// <param name="fCpu">Failsafe CPU object</param>
        /// <returns></returns>
        string GetCurrentSafetySystemVersionFromStandardLibService(IFCpu fCpu);

        /// <summary>
        /// Safety system versions that apply to the CPU. GetAllLibElementInfos works on the
        /// intersection of such versions.
        /// </summary>
        List<string> GetApplicableSafetySystemVersions(IFCpu fCpu);

        /// <summary>
        /// Returns the highest safety system version which is available in the failsafe library<br/>
        /// This information is used by the Compile Service in the report section of the project<br/>
        /// The highest safety system version corresponds to the version displayed in the 'About Safety Matrix'
        /// </summary>
        string GetHighestAvailableSafetySystemVersion(IFCpu cpu);

        /// <summary>
        /// Get the functional signature integer value for the library supported block versionGuid (block type).
        /// </summary>
        /// <param name="cpu"></param>
        /// <param name="versionGuid"></param>
        /// <param name="enoIsEnabled"></param>
        /// <param name="srcType">(optional) user defined source data type</param>
        /// <param name="destType">(optional) user defined destination data type</param>
        /// <returns></returns>
        uint GetFunctionalSignature(IFCpu cpu, string versionGuid, bool enoIsEnabled = false, string srcType = "", string destType = "");

        /// <summary>
        /// Get the functional signature integer value for the supported F-SYSTEM block by external name.
        /// </summary>
        /// <param name="extName"></param>
        /// <returns> 0xffffffff, if for the external name the functional signature value cannot be found</returns>
        uint GetFunctionalSignatureByExtName(string versionGuid, string extName);

        /// <summary>
        /// Maps a version guid to all identity assignments for it. One guid can map to several
        /// assignments that differ by intent.
        /// </summary>
        IDictionary<string, IEnumerable<IFBlockIdentityAssignment>> GetVersionGuidIdentitiesMap();

        /// <summary>
        /// CPU-specific form of the type guid check, so the answer can depend on the CPU's library
        /// versions.
        /// </summary>
        bool IsTypeGuidSpecifyingFailsafeLibraryElement(IFCpu fCpu, string typeGuid);

        /// <summary>
        /// Derives the compiler selector string from a block extension.
        /// </summary>
        string DetermineCompilerSelector(IFBlockExtension blockExtension);

        /// <summary>
        /// Returns all defined entries, independent of any CPU.
        /// </summary>
        IEnumerable<ILibElementInfo> GetAllDefinedLibElementInfos();

        /// <summary>
        /// Retrieve all failsafe library element inputs relevant for displaying versions
        /// </summary>
        IEnumerable<ILibElementInput> GetAllLibElementInputsForDisplayVersionRelevantElements();

        /// <summary>
        /// Member information of the library block interfaces.
        /// </summary>
        IBlockInterfaceMemberInformations BlockInterfaceMemberInformations { get; }
    }
}
