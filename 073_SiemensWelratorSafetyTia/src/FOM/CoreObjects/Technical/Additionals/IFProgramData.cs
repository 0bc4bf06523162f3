/*
 * Declares the context of an FProgram: its CPU objects, factories, password reader and writer,
 * compilation info, queries and release management. It also keeps records of what the last compile
 * used. The Store methods write those records, and the matching FromLastCompile properties read
 * them back.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IFProgramData
    {
        /// <summary>
        /// Has no parameters and no result, so it can only check the implementation's own state.
        /// </summary>
        void CheckRequired();

        IFCpu Fcpu { get; }
        ICoreObject CpuCore { get; }
        IFCpuModel FCpuModel { get; }
        IFailsafeObjectFactory FailsafeObjectFactory { get; }
        IFomTechnicalCoreObjectsBlFactory TechnicalCoreObjectsBlFactory { get; }
        IPasswordReader PasswordReader { get; }
        IPasswordWriter PasswordWriter { get; }
        IFailsafeCompilationInfoModel CompilationInfoModel { get; }
        IBlockQueries BlockQueries { get; }
        IFailsafeReleaseManagementService ReleaseManagementService { get; }

        IEnumerable<ObjectId> UsedObjectsFromLastCompile { get; }
        IEnumerable<ObjectId> UsedObjectsBlockNumberRelatedFromLastCompile { get; }
        IEnumerable<TypeId> UsedTypesFromLastCompile { get; }
        IEnumerable<string> UsedNvtsFromLastCompile { get; }
        /// <summary>
        /// Each Guid key maps to a HashSet, so the Guids listed under one key are distinct; the
        /// property exposes a mutable Dictionary.
        /// </summary>
        Dictionary<Guid, HashSet<Guid>> UsedLibraryGuidsFromLastCompile { get; }
        /// <summary>
        /// Writes five records in one call; each argument corresponds by name to one of the
        /// FromLastCompile properties above.
        /// </summary>
        void StoreUsedObjectsInfo(IEnumerable<ObjectId> usedObjects, IEnumerable<ObjectId> usedObjectIdsBlockNumberRelated,
            IEnumerable<TypeId> usedTypeIds, Dictionary<Guid, HashSet<Guid>> usedLibraryGuids, IEnumerable<string> usedNvts);

        IUdtQueries UdtQueries { get; }
        IEnumerable<string> UsedFunctionVersionsFromLastCompile { get; }
        string VersionOfUsedObjectsFromLastCompile { get; }
        /// <summary>
        /// Function versions are stored apart from StoreUsedObjectsInfo and read back through
        /// UsedFunctionVersionsFromLastCompile.
        /// </summary>
        void StoreUsedFunctionVersions(IEnumerable<string> usedFunctionVersions);
        /// <summary>
        /// The only settable property of this interface.
        /// </summary>
        uint FunctionVersionIdentification { get; set; }
    }
}
