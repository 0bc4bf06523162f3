/*
 * Temporarily takes out of a debug-information dictionary every entry whose value reports type
 * DebugInformationSTLClassicV12_0, and puts those entries back on disposal. The constructor
 * collects the matching pairs into a list and removes them from the caller's dictionary, and
 * Dispose adds the same pairs back. Wrapping an instance in a using block restores the dictionary
 * after the enclosed code runs.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
    internal class SaveAndRestoreAwlDIFromDIDictionaryV12_0 : IDisposable
    {
        private IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> m_DIElementsDictionary;
        /// <summary>
        /// Holds the removed pairs; it stays null when no dictionary was given, which makes Dispose
        /// do nothing.
        /// </summary>
        IList<KeyValuePair<DIInfoPair, IDebugInformationCollectionKeyProvider>> m_AwlDI;

        public SaveAndRestoreAwlDIFromDIDictionaryV12_0(IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElementsDictionary)
        {
            m_DIElementsDictionary = dIElementsDictionary;
            if (m_DIElementsDictionary != null)
            {
                m_AwlDI = new List<KeyValuePair<DIInfoPair, IDebugInformationCollectionKeyProvider>>();
                foreach (KeyValuePair<DIInfoPair, IDebugInformationCollectionKeyProvider> kvp in m_DIElementsDictionary)
                {
                    if (kvp.Value.Type == typeof(DebugInformationSTLClassicV12_0))
                        m_AwlDI.Add(kvp);
                }
                // Removal runs in a second loop so the dictionary is not changed while it is being
                // enumerated.
                foreach (KeyValuePair<DIInfoPair, IDebugInformationCollectionKeyProvider> kvp in m_AwlDI)
                {
                    m_DIElementsDictionary.Remove(kvp.Key);
                }
            }
        }

        public void Dispose()
        {
            if (m_DIElementsDictionary != null && m_AwlDI != null)
            {
                foreach (KeyValuePair<DIInfoPair, IDebugInformationCollectionKeyProvider> kvp in m_AwlDI)
                    m_DIElementsDictionary.Add(kvp);
            }
        }
    }
}
