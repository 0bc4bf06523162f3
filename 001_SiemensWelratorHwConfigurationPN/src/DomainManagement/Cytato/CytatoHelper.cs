using System.Collections.Generic;
using System.Linq;
using IrtPlanner;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>
    /// The IRT planning helper of a sync domain as the Cytato writers and readers use it: the planner helper's
    /// settings, frame lookups and DFP frame filling, with the results of a planning step.
    /// </summary>
    internal class CytatoHelper : PnPlannerHelper
    {
        /// <summary>How the calculation of the IRT top islands ended.</summary>
        internal enum ResultTypes
        {
            CalculationCompleted,
            MoreThanOneIsland,
            NoIsland
        }

        private readonly AcfSyncDomain m_SyncDomain;

        // Filled by the input writer of the prep step and read again by the readers of both runs.
        private readonly Dictionary<long, IPnFrameData> m_PnFrameDataMessageIds = new Dictionary<long, IPnFrameData>();
        private readonly Dictionary<string, IConfigBase> m_InterfacesOfSwitchNames = new Dictionary<string, IConfigBase>();

        public CytatoHelper(AcfSyncDomain acfSyncDomain) : base(acfSyncDomain)
        {
            m_SyncDomain = acfSyncDomain;
        }

        /// <summary>
        /// The IRT-top island of the domain (its controllers with their frames), from the planner helper's island
        /// search; the result tells whether the search succeeded.
        /// </summary>
        internal CytatoResult CreateIrtTopIsland(out IDictionary<IConfigBase, ICollection<IPnFrameData>> largestIrtIslands,
            IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames)
        {
            PnPlannerResult plannerResult = CreatetopIsland(out Dictionary<IConfigBase, List<IPnFrameData>> topIsland, allPnFrames);
            largestIrtIslands = topIsland?.ToDictionary(entry => entry.Key, entry => (ICollection<IPnFrameData>)entry.Value);
            // Both result types share their numbers.
            return new CytatoResult((CytatoConstants.CytatoResultType)(int)plannerResult.ResultType, plannerResult.MessageId, plannerResult.MessageParameters)
            {
                Description = plannerResult.Description
            };
        }

        /// <summary>
        /// The prep step: the planner's pre-planning of the island, whose output is read back into the domain.
        /// An empty island needs no planning.
        /// </summary>
        internal ICollection<CytatoResult> ExecuteCytatoPrepStep(bool consistencyCheckStepInProgress,
            IDictionary<IConfigBase, ICollection<IPnFrameData>> largestIrtIslands,
            IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames, string exportPath, byte filesToGenerate)
        {
            List<CytatoResult> results = new List<CytatoResult>();
            if (largestIrtIslands == null || largestIrtIslands.Count == 0)
            {
                return results;
            }
            m_InterfacesOfSwitchNames.Clear();
            CytatoResult writeResult = new CytatoInputWriter(m_SyncDomain, this).Write(largestIrtIslands, AcfSyncDomain.CytatoAndSlcRunMode.PrepRun,
                m_PnFrameDataMessageIds, m_InterfacesOfSwitchNames, out byte[] inputXml);
            if (writeResult.ResultType != CytatoConstants.CytatoResultType.Successful)
            {
                results.Add(writeResult);
                return results;
            }
            if (IrtPlannerLibrary.Preplanning(inputXml, exportPath, filesToGenerate, out byte[] outputXml, out byte[] errorXml) != 0)
            {
                AddPlannerErrors(errorXml, results);
                return results;
            }
            results.AddRange(new CytatoPrepOutputReader(m_SyncDomain, this, m_PnFrameDataMessageIds).Read(outputXml, outputXml.Length, m_InterfacesOfSwitchNames));
            return results;
        }

        /// <summary>
        /// A planning run of the island (e.g. the second run with the values of the SLC); its output is read into
        /// the domain, for the consistency check or for the view.
        /// </summary>
        internal ICollection<CytatoResult> RunCytatoAlgorithm(AcfSyncDomain.CytatoAndSlcRunMode mode, bool consistencyCheckStepInProgress,
            IDictionary<IConfigBase, ICollection<IPnFrameData>> largestIrtIslands, string exportPath, byte filesToGenerate)
        {
            List<CytatoResult> results = new List<CytatoResult>();
            m_InterfacesOfSwitchNames.Clear();
            CytatoResult writeResult = new CytatoInputWriter(m_SyncDomain, this).Write(largestIrtIslands, mode,
                m_PnFrameDataMessageIds, m_InterfacesOfSwitchNames, out byte[] inputXml);
            if (writeResult.ResultType != CytatoConstants.CytatoResultType.Successful)
            {
                results.Add(writeResult);
                return results;
            }
            if (IrtPlannerLibrary.Scheduling(inputXml, exportPath, filesToGenerate, out byte[] outputXml, out byte[] errorXml) != 0)
            {
                AddPlannerErrors(errorXml, results);
                return results;
            }
            new CytatoOutputReader(m_SyncDomain, m_PnFrameDataMessageIds).ReadOutputXml(outputXml, outputXml.Length, largestIrtIslands, consistencyCheckStepInProgress);
            return results;
        }

        /// <summary>
        /// Frame ids for the frames the planning left without one: two consecutive ids a frame (frame and
        /// redundant frame) where the domain has redundancy, else one; counted on from the highest id given.
        /// </summary>
        internal static void GenerateFrameIDs(IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames, bool redundancyExists)
        {
            const long MinimumRTFrameId = 0x8000;
            List<IPnFrameData> frames = allPnFrames.Values.SelectMany(pnFrames => pnFrames).ToList();
            long nextFrameId = System.Math.Max(MinimumRTFrameId, frames.Select(frame => frame.FrameID + 1).DefaultIfEmpty(0).Max());
            foreach (IPnFrameData frame in frames.Where(frame => frame.FrameID == 0))
            {
                frame.FrameID = nextFrameId++;
                if (redundancyExists)
                {
                    frame.RedundantFrameID = nextFrameId++;
                }
            }
        }

        /// <summary>The planner's notices as results; a planner that gives none is a system error.</summary>
        private void AddPlannerErrors(byte[] errorXml, ICollection<CytatoResult> results)
        {
            if (errorXml != null && errorXml.Length > 0)
            {
                new CytatoOutputReader(m_SyncDomain, m_PnFrameDataMessageIds).ReadErrorXml(errorXml, errorXml.Length, results);
            }
            if (results.Count == 0)
            {
                results.Add(new CytatoResult(CytatoConstants.CytatoResultType.SystemError, "The IRT planner is not available."));
            }
        }

        /// <summary>
        /// The result of one planning step: its type with a description, or a message id with its parameters.
        /// </summary>
        internal class CytatoResult
        {
            public CytatoConstants.CytatoResultType ResultType { get; set; }

            public string MessageId { get; set; }

            public string[] MessageParameters { get; set; }

            public string Description { get; set; }

            /// <summary>Further values of the result by name (e.g. the DFP frame modifications).</summary>
            public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

            public CytatoResult(CytatoConstants.CytatoResultType resultType, string description)
            {
                ResultType = resultType;
                Description = description;
                MessageId = string.Empty;
            }

            public CytatoResult(CytatoConstants.CytatoResultType resultType, string messageId, string[] messageParameters)
            {
                ResultType = resultType;
                Description = string.Empty;
                MessageId = messageId;
                MessageParameters = messageParameters;
            }
        }
    }
}
