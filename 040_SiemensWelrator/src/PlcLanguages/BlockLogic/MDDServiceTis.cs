/*
 * Holds the TIS job limits and sizes of a target, read from the MDD property set passed to the
 * constructor. ReadProperties lets the base read first, then requires JobList and takes every
 * other value with a fixed fallback. The properties keep their type defaults until ReadProperties
 * runs. Their setters are protected, so only this method or a subclass changes them.
 */
#region Using directives

using System.Diagnostics.CodeAnalysis;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements IMDDServiceTis through the properties below, which carry read values only after
    /// ReadProperties.
    /// </summary>
    internal class MddServiceTis : MDDServiceBase, IMDDServiceTis
    {
        /// <summary>
        /// Passes null as the second base argument, so no controller target is attached.
        /// </summary>
        internal MddServiceTis(MddPersistentCache.IMddProperties mddProperties)
            : base(mddProperties, null)
        {
        }


        /// <summary>
        /// For <see cref="IMDDServiceTis.JobList"/>
        /// </summary>
        public long JobList { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxRequestSize"/>
        /// </summary>
        public int MaxRequestSize { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxResultSize"/>
        /// </summary>
        public int MaxResultSize { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxTriggerSize"/>
        /// </summary>
        public int MaxTriggerSize { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxTriggerCodeSize"/>
        /// </summary>
        public int MaxTriggerCodeSize { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.TriggerConditionsForBreakPoints"/>
        /// </summary>
        public int TriggerConditionsForBreakPoints { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxTotalJobs"/>
        /// </summary>
        public int MaxTotalJobs { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxForceJobs"/>
        /// </summary>
        public int MaxForceJobs { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxWatchJobs"/>
        /// </summary>
        public int MaxWatchJobs { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxBreakJobs"/>
        /// </summary>
        public int MaxBreakJobs { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxWatchJobsPerBlock"/>
        /// </summary>
        public int MaxWatchJobsPerBlock { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxBreakJobsPerBlock"/>
        /// </summary>
        public int MaxBreakJobsPerBlock { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.MaxBlocksWithBreakJobs"/>
        /// </summary>
        public int MaxBlocksWithBreakJobs { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDServiceTis.LittleEndian"/>
        /// </summary>
        public bool LittleEndian { get; protected set; }


        /// <summary>
        /// <see cref="MDDServiceBase.ReadProperties"/>
        /// </summary>
        [SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType")]
        public override void ReadProperties()
        {
            // Base values are read before this class's own.
            base.ReadProperties();

            // JobList uses the OrThrow lookup with no fallback; if it throws, none of the limits
            // below are assigned.
            JobList = GetMddPropertyOrThrow<long>("IecplTisJobList");
            // Request and result sizes both fall back to 4096, trigger size to 32 and trigger code
            // size to 0.
            MaxRequestSize = GetMddPropertyOrDefault("IecplTisMaxRequestSize", 4096); // Defaultsize
            MaxResultSize = GetMddPropertyOrDefault("IecplTisMaxResultSize", 4096);
            MaxTriggerSize = GetMddPropertyOrDefault("IecplTisMaxTriggerSize", 32);
            MaxTriggerCodeSize = GetMddPropertyOrDefault("IecplTisMaxTriggerCodeSize", 0);
            TriggerConditionsForBreakPoints = GetMddPropertyOrDefault("IecplTisTriggerConditionsForBreakPoints", 0);
            // Job quota fallbacks: 20 in total, 1 force job and 2 watch jobs, with 1 watch job per
            // block.
            MaxTotalJobs = GetMddPropertyOrDefault("IecplTisMaxTotalJobs", 20);
            MaxForceJobs = GetMddPropertyOrDefault("IecplTisMaxForceJobs", 1);
            MaxWatchJobs = GetMddPropertyOrDefault("IecplTisMaxWatchJobs", 2);
            // Break-job limits and the count of blocks with break jobs all fall back to 0 when the
            // properties are absent.
            MaxBreakJobs = GetMddPropertyOrDefault("IecplTisMaxBreakJobs", 0);
            MaxWatchJobsPerBlock = GetMddPropertyOrDefault("IecplTisMaxWatchJobsPerBlock", 1);
            MaxBreakJobsPerBlock = GetMddPropertyOrDefault("IecplTisMaxBreakJobsPerBlock", 0);
            MaxBlocksWithBreakJobs = GetMddPropertyOrDefault("IecplTisMaxBlocksWithBreakJobs", 0);
            // Unlike the keys above, this key has no Tis prefix; absence gives false.
            LittleEndian = GetMddPropertyOrDefault("IecplLittleEndian", false);
        }
    }
}
