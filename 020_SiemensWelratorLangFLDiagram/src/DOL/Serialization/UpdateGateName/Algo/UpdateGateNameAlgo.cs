/*
 * Brings the gate name stored on each part into line with the name of the gate that the gate
 * library returns for it. Update walks the parts and asks GetExpectedGateName for the library's
 * name. It writes that name back only when it differs under ordinal comparison. A part whose gate
 * the library does not resolve is left unchanged and reported as an unhandled value. Lookups are
 * cached in a static, case-insensitive dictionary that all instances share, guarded by one static
 * lock, so each distinct name (ignoring case) reaches the library only once.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using GateInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.Algo
{
    internal class UpdateGateNameAlgo
    {
        private readonly FLDInterface.IFLDGateLib m_GateLib;
        private readonly IErrorFeedback m_ErrorFeedback;

        /// <summary>
        /// Static lock that serializes every read and write of m_GateNames, because the cache is
        /// shared across instances and threads and the gate library may change its state on Get.
        /// </summary>
        private static readonly object m_Lock = new object();

        /// <summary>
        /// Keys compare with InvariantCultureIgnoreCase, so x and X share one entry. A value can be
        /// null when the library had no gate for the name, which means misses are cached too.
        /// </summary>
        private static readonly IDictionary<string, string> m_GateNames = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        
        public UpdateGateNameAlgo(FLDInterface.IFLDGateLib gateLib, IErrorFeedback errorFeedback)
        {
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }           
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            m_GateLib      = gateLib;
            m_ErrorFeedback = errorFeedback;

        }


        public void Update(IList<IUpdateGateNamePart> parts )
        {
            if (parts != null)
            {
                foreach (IUpdateGateNamePart part in parts)
                {
                    string isGateName = part.GateName;

                    string expectedGateName = GetExpectedGateName(isGateName);

                    if (!string.IsNullOrEmpty(expectedGateName))
                    {
                        // Ordinal comparison makes a case-only difference count: a part holding x
                        // whose gate the library names X is rewritten to X.
                        if (!string.Equals(isGateName, expectedGateName, StringComparison.Ordinal))
                        {
                            part.GateName = expectedGateName;
                        }
                    }
                    else
                    {
                        // Reached for both a null and an empty expected name, i.e. for names the
                        // library did not resolve; the loop then moves on to the next part.
                        m_ErrorFeedback.LogPartError(ErrorKind.UnhandledValue);
                    }
                }
            }
        }

        private string GetExpectedGateName(string isGateName)
        {
            // concurrency is an issue. Note: the gatelib instance may modify its internal state on 'Get'.
            string expectedGateName;
            lock (m_Lock)
            {
                if (!m_GateNames.TryGetValue(isGateName, out expectedGateName))
                {
                    GateInterface.IFLDGate gate = m_GateLib.Get(isGateName);
                    if (gate != null)
                    {
                        expectedGateName = gate.FLDInternalGate.Name;
                    }
                    // The entry is added even when gate was null, so later lookups of an unknown
                    // name return null from the cache without calling m_GateLib.Get again.
                    m_GateNames.Add(isGateName, expectedGateName);
                }
            }

            return expectedGateName;
        }
    }
}
