namespace Siemens.Welrator.Lang.Load.DOL
{
    using System;
    using System.Collections.Generic;
    using Automation.DomainServices;

    /// <summary>
    /// This class provides the rule objects for the check before upload.
    /// </summary>
    internal class PlusCheckBeforeUploadRuleFactory : IPlusCheckBeforeUploadRuleFactory
    {
        private readonly IPlusCheckBeforeUploadRules m_Rules;

        /// <summary>
        /// Initializes a new instance of the PlusCheckBeforeUploadRuleFactory class.
        /// </summary>
        /// <param name="rules">Holds the acual rules for the check before upload.</param>
        internal PlusCheckBeforeUploadRuleFactory(IPlusCheckBeforeUploadRules rules)
        {
            m_Rules = rules ?? throw new ArgumentNullException("rules");
        }

        /// <summary>
        /// Returns the list of pre check rules for the check before upload.
        /// </summary>
        public IList<CheckBeforeUploadRuleDelegate> GetPreCheckRules()
        {
            List<CheckBeforeUploadRuleDelegate> preCheckRules = new List<CheckBeforeUploadRuleDelegate>()
            {
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckOnlineAndProjectVersionCompatibility),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckMddServiceIsAvailable),
            };
            return preCheckRules;
        }

        /// <summary>
        /// Returns the list of rules for the check before upload.
        /// </summary>
        public IList<CheckBeforeUploadRuleDelegate> GetCheckRules()
        {
            // Rules are returned in a fixed order: selection and block support first, then upload
            // scope checks, then object existence, name conflicts and upload mode last.
            List<CheckBeforeUploadRuleDelegate> upLoadRules = new List<CheckBeforeUploadRuleDelegate>()
            {
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckSoftwareUnitsFolderIsNotSelected),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckAreBlocksToUploadSupported),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckIsNoStationUpload),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckIsNoCompleteUpload),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckIsUnitUploadAllowed),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckIsNoUnitUpload),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckAreTagTablesSupported),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckLoadObjectsExist),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckBlockAndUdtNameConflict),
                new CheckBeforeUploadRuleDelegate(m_Rules.CheckBlockUploadMode)
            };

            return upLoadRules;
        }
    }
}
