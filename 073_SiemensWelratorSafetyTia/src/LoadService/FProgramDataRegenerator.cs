/*
 * Copies the settings and version data of an online failsafe program into the offline F-CPU model
 * during upload regeneration. The constructor caches the CPU's program settings, the offline
 * failsafe program, the online program info and the password from the regeneration data.
 * Regenerate then writes the online values into those offline objects in one pass and returns true
 * whenever it completes.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FProgramDataRegenerator : IDataRegenerator
    {
        #region Dependency injection

        private readonly IOnlineRegenerationData m_OnlineRegenerationData;
        private readonly ILibraryVersionService m_LibraryVersionService;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;

        #endregion

        #region Private fields

        /// <summary>
        /// Offline settings object that receives the copied flags, system version and block number
        /// ranges.
        /// </summary>
        private readonly IFProgramSettings m_FProgramSettings;
        /// <summary>
        /// Online program data, the source of nearly every value that Regenerate copies.
        /// </summary>
        private readonly IFailsafeProgramInfo m_FOnlineProgramInfo;
        private readonly IPassword m_Password;
        /// <summary>
        /// Offline program that receives the password, version identifier, compile time and version
        /// list.
        /// </summary>
        private readonly IFProgram m_FOfflineProgramInfo;

        #endregion

        #region Constructor

        public FProgramDataRegenerator(
            IOnlineRegenerationData onlineRegenerationData,
            ILibraryVersionService libraryVersionService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory)
        {
            this.m_OnlineRegenerationData = onlineRegenerationData;
            this.m_LibraryVersionService = libraryVersionService;
            this.m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            // These objects are read once here, so Regenerate works on the instances that exist
            // when the regenerator is built.
            this.m_FProgramSettings = onlineRegenerationData.FCpu.FProgramSettings;
            this.m_FOfflineProgramInfo = onlineRegenerationData.FCpu.FailsafeProgram;
            this.m_FOnlineProgramInfo = onlineRegenerationData.OnlineFProgramInfo;
            this.m_Password = onlineRegenerationData.Password;
        }

        #endregion

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            this.m_FProgramSettings.ConsistentUploadEnabled =
                this.m_FOnlineProgramInfo.ConsistentUploadEnabled;
            this.m_FProgramSettings.SafetySystemVersion =
                this.m_FOnlineProgramInfo.SafetySystemVersion;
            // The library display version is stored on the CPU's encapsulated core object for the
            // F-library whose descriptor is found by author. It uses the same online safety system
            // version that was copied just above.
            ICoreObject encapsulatedCoreObject = this.m_OnlineRegenerationData.FCpu
                .ExtractEncapsulatedCoreObject();
            Guid guidOfSelectedFlib = new Guid(
                this.m_FailsafeKnowHowFactory.LibraryKnowHow.GetFLibDescrByAuthor(
                    "SafeSys").LibGUID);
            this.m_LibraryVersionService.StoreLibDisplayVersionForLibGuid(
                encapsulatedCoreObject, guidOfSelectedFlib,
                this.m_FOnlineProgramInfo.SafetySystemVersion, true);

            this.m_FProgramSettings.SafetyModeCanBeDisabled =
                this.m_FOnlineProgramInfo.SafetyModeCanBeDisabled;
            this.m_FProgramSettings.SafetyModeDeactivationTimeOut =
                this.m_FOnlineProgramInfo.SafetyModeDeactivationTimeOut;
            this.m_FProgramSettings.IsFChangeLogActive =
                this.m_FOnlineProgramInfo.IsFChangeLogActive;
            this.m_FProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled =
                this.m_FOnlineProgramInfo.CreationOfDriverIdbWithoutPrefixEnabled;
            this.m_FProgramSettings.VariableCommunicationEnabled =
                this.m_FOnlineProgramInfo.VariableCommunicationEnabled;
            this.m_FProgramSettings.BlockNumberAssignmentMode =
                this.m_FOnlineProgramInfo.BlockNumberAssignmentMode;

            // Each number range is replaced with a new BlockRange built from the online minimum
            // and maximum. For example, online DB limits of 100 and 200 give a data block range of
            // 100 to 200.
            this.m_FProgramSettings.BlockRanges.DataBlocks =
                new BlockRange(this.m_FOnlineProgramInfo.NumberRangeMinDB,
                               this.m_FOnlineProgramInfo.NumberRangeMaxDB);
            this.m_FProgramSettings.BlockRanges.Functions =
                new BlockRange(this.m_FOnlineProgramInfo.NumberRangeMinFC,
                               this.m_FOnlineProgramInfo.NumberRangeMaxFC);
            this.m_FProgramSettings.BlockRanges.FunctionBlocks =
                new BlockRange(this.m_FOnlineProgramInfo.NumberRangeMinFB,
                               this.m_FOnlineProgramInfo.NumberRangeMaxFB);

            // The password taken from the regeneration data is assigned to the offline program as
            // it is.
            this.m_FOfflineProgramInfo.Password = this.m_Password;

            this.m_FOfflineProgramInfo.FunctionVersionIdentification =
                this.m_FOnlineProgramInfo.FunctionVersionsIdentifier;
            this.m_FOfflineProgramInfo.CompileTime =
                this.m_FOnlineProgramInfo.LastOfflineCompileTime;
            // Each online failsafe version becomes a (Name, ID, Type, Description) tuple, kept in
            // the order the online collection yields them. The whole list is passed to
            // SetFailsafeVersions in one call.
            IList<Tuple<string, int, short, string>> versionList =
                new List<Tuple<string, int, short, string>>();
            foreach (IOnlineFailsafeVersion version in this.m_FOnlineProgramInfo
                         .OnlineFailsafeVersions)
            {
                versionList.Add(new Tuple<string, int, short, string>(version.Name,
                    version.ID, version.Type, version.Description));
            }

            this.m_FOfflineProgramInfo.SetFailsafeVersions(versionList);

            // No step here reports failure, so every path that completes returns true.
            return true;
        }

        #endregion
    }
}
