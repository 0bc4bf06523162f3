/*
 * Collects telemetry about kinematics technology objects during a compile and emits it once per
 * compile. OnBlockCompiled is called for each block and buffers one record for every block whose
 * subtype marks it as kinematics. WriteEvent then sends the whole buffer as a single Compile event
 * for the target and clears it, so the next compile starts empty.
 */
namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using System.Collections.Generic;
    using System.Diagnostics.Tracing;

    internal class KinematicsHandler : ITOTelemetryCompileHandler
    {
        /// <summary>
        /// Serialized as an event payload, so its public properties become the event's fields.
        /// </summary>
        [EventData]
        internal sealed class KinematicsInfo
        {
            public string TOObjectId { get; set; }
            public string SubType { get; set; }
            public string TypeOfKinematics { get; set; }
        }

        /// <summary>
        /// Created on the first matching block and reset to null by WriteEvent, so no list is kept
        /// between compiles.
        /// </summary>
        private IList<KinematicsInfo> m_KinematicsInfos;
        private const string KinematicsSubtypePrefix = "DB.TO.SMC.TO_Kinematics";

        public bool OnBlockCompiled(IBlock block)
        {
            if (IsKinematics(block))
            {
                if (m_KinematicsInfos == null)
                {
                    m_KinematicsInfos = new List<KinematicsInfo>();
                }
                string kinematicsType = GetKinematicsType(block);
                // A missing TypeOfKinematics value is recorded as the text "NULL" rather than left
                // empty.
                m_KinematicsInfos.Add(new KinematicsInfo
                {
                    SubType = block.Subtype,
                    TOObjectId = block.CoreObject.Id.ToString(),
                    TypeOfKinematics = kinematicsType ?? "NULL"
                });
                // True tells the caller that this block was claimed, so later handlers are not
                // asked about it.
                return true;
            }
            return false;
        }

        public void WriteEvent(ICoreObject target, MakeScope scope, MakeMode mode)
        {
            if (m_KinematicsInfos != null && m_KinematicsInfos.Count > 0)
            {
                TOCommonTelemetryEventSource.Instance.Compile(target, scope, mode, m_KinematicsInfos);
            }
            // Cleared even when nothing was written, so records never carry over into another
            // compile.
            m_KinematicsInfos = null;
        }

        private static bool IsKinematics(IBlock to)
        {
            // Prefix match, so any subtype that begins with this prefix counts as kinematics.
            return to.Subtype.StartsWith(KinematicsSubtypePrefix);
        }

        private static string GetKinematicsType(IBlock to)
        {
            // Looks up the member Kinematics.TypeOfKinematics in the full interface view and reads
            // its substitution value; the result is null when the member is absent.
            var path = new AccessPath { { "Kinematics" }, { "TypeOfKinematics" } };
            AccessResult result = to.BlockInterface.CreateDataView(ViewElements.Full).Lookup(path);
            IMember member = result.Member;
            if (member != null)
            {
                return member.GetValue(ValueSource.Substitution);
            }
            return null;
        }
    }
}
