using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Library attributes for non-classic controllers that lower library default versions when the
    /// device description is too old to list them correctly.
    /// </summary>
    internal sealed class MddServicePlusLibrary : 
        MddServiceLibrary,
        IMDDPlusServiceLibrary
    {
        /// <summary>
        /// The owning service, used to look at edit, compile and communication attributes while the
        /// patches are applied.
        /// </summary>
        private readonly MddService m_MDDService;

        /// <summary>
        /// The presence of SFB 100 without SFB 150 marks a device description that still uses the
        /// old communication SFBs.
        /// </summary>
        private const int c_OldSfbNumber = 100;
        private const int c_newSfbNumber = 150;

        internal MddServicePlusLibrary(IMddProperties mddProperties, MddService mddService)
            : base(mddProperties)
        {
            m_MDDService = mddService;
        }

        protected override void ReadLibraryVersionDefault()
        {
            // The patches run after the base read so that they override the defaults it has just
            // loaded.
            base.ReadLibraryVersionDefault();

            PatchOldMddBecauseOfSfbReplacement(m_MDDService);
            

            // The 1500 and 1200 patches exclude each other; any other controller family gets only
            // the SFB replacement patch.
            var plcInfo = IecplUtilities.GetTargetInfo(m_MDDService.ControllerTarget);
            if (plcInfo.PlcScope == PlcScope.S7_1500)
            {
                PatchOldMddBecauseOfIncompatibleFtpCmd_1500(m_MDDService);

                PatchOldMddBecauseOfIncompatibleLibraries_1500();
                
                PatchOldMddBecauseOfIncompatibleTMAIL_C_1500(m_MDDService);
            }
            else if (plcInfo.IsPlusPLC && (plcInfo.PlcScope == PlcScope.S7_1200))
            {
                PatchOldMddBecauseOfIncompatibleLibraries_1200(m_MDDService);
            }
        }

        /// <summary>
        /// Runs only when SFB 108 is missing and the language level is exactly 6; a level above 6
        /// leaves the version untouched.
        /// </summary>
        private void PatchOldMddBecauseOfIncompatibleTMAIL_C_1500(MddService mddService)
        {
            // Old mdd has no information about SFB 108 (=FB_PG_MEMORY_MONITORING) and version of TMAIL_C was already set to 5
            if (!mddService.EditAttributes.SfbVersionDictionary.ContainsKey(108)
                && ((MddServicePlusCompile)mddService.CompileAttributes).LanguageLevel == 6)
            {
                TrySetLibraryDefaultVersion("7F9AC48B-FE0F-4F09-A48F-B98017BE6FB3", 5);
            }
        }

        /// <summary>
        /// Lowers three library default versions when the device description still lists only the
        /// old communication SFBs.
        /// </summary>
        private void PatchOldMddBecauseOfSfbReplacement(MddService mddService)
        {
            if (IsMddWithOldOucSfbs(mddService))
            {
                // Set newer Version of ECP-Library and WebServerExtensions to 3, because 
                // oldest PLC firmware for new OUC SFBs is V1.1 for 1500 and V3.5 for 1200
                // which is always accompanied by a newer version of WebServerExtensions and
                // ECP-Library than 2
                TrySetLibraryDefaultVersion("487F973C-61F7-4FCC-93BE-C9F7EE25E037", 1);
                TrySetLibraryDefaultVersion("7F9AC48B-FE0F-4F09-A48F-B98017BE6FB3", 3);
                TrySetLibraryDefaultVersion("134BE666-DA27-437c-A56A-673B0F5FB38F", 3);
            }
        }


        /// <summary>
        /// True only when SFB 100 is listed and SFB 150 is not; a description that lists both
        /// counts as new.
        /// </summary>
        private static bool IsMddWithOldOucSfbs(MddService mddService)
        {
            var dict = mddService.EditAttributes.SfbVersionDictionary;

            // The new SFBs always exists and there is always a version <= 2
            // They must be at least newer than 2.x, because the oldest firmware
            // with OUC SFBs is 1.1 / 3.5, which is always accompanied by a newer
            // ECP-Library and WebserverExtension Version than 2.

            return !dict.ContainsKey(c_newSfbNumber) && dict.ContainsKey(c_OldSfbNumber);
        }

        /// <summary>
        /// This cast holds only because non-classic services always create the plus variant of the
        /// communication attributes.
        /// </summary>
        private void PatchOldMddBecauseOfIncompatibleFtpCmd_1500(MddService mddService)
        {
            if (!((IMDDPlusServiceTechNetCp)mddService.TechNetCpAttributes).TO_FtpOMSCommunication)
            {
                // Without TO_FtpOMSCommunication, the default version of TO_Ftp is set to 3
                TrySetLibraryDefaultVersion("B1150739-C23C-4F51-B545-32CB61C7A7C9", 3);
            }
        }

        /// <summary>
        /// Each library version is lowered only when its support flag is missing from the device
        /// description; a description that has the flag keeps its own value.
        /// </summary>
        private void PatchOldMddBecauseOfIncompatibleLibraries_1500()
        {
            TrySetLibraryDefaultVersionIfMissing("IecplSupportsModbusTCPLibV5", "134BE666-DA27-437C-A56A-673B0F5FB38F", 4);
            TrySetLibraryDefaultVersionIfMissing("IecplSupportsModbusRTULibV4", "3B44E6BC-E68D-47CC-8F3E-C98D03521602", 3);
            TrySetLibraryDefaultVersionIfMissing("IecplSupportsUSSLibV4", "743A87CC-435F-4C8B-8D8B-1B55F1649FD1", 3);
            TrySetLibraryDefaultVersionIfMissing("IecplSupportsPtPLibV3", "DCF289A7-7C06-41C6-B2B7-DBCFCB56CA1C", 2);
        }

        /// <summary>
        /// A language level of 6 or higher gives version 6, and any lower level gives version 4;
        /// nothing changes when SFB 108 is listed.
        /// </summary>
        private void PatchOldMddBecauseOfIncompatibleLibraries_1200(MddService mddService)
        {
            if (!mddService.EditAttributes.SfbVersionDictionary.ContainsKey(108))
            {
                // This must be an assumed version, because if no downloadable version is expected, every
                // Lib is in the mdd
                if(((MddServicePlusCompile)mddService.CompileAttributes).LanguageLevel >= 6)
                {
                    TrySetLibraryDefaultVersion("7F9AC48B-FE0F-4F09-A48F-B98017BE6FB3", 6);
                } 
                else
                { 
                    TrySetLibraryDefaultVersion("7F9AC48B-FE0F-4F09-A48F-B98017BE6FB3", 4);
                }
            }
        }

    }
}
