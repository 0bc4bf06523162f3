/*
 * Loads the network of a compile unit and tells whether it holds any content. TryInitializeNet
 * must be called and return true before IsEmptyNet or Net are used, because IsEmptyNet reads m_Net
 * directly and m_Net is null until a successful load and after a failed one. The net comes from a
 * network cache when the compile unit has one; otherwise a LAD net is built and read from the
 * unit's XML.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.Content
{
    internal class CompileUnitNetContent
    {
        private readonly ICompileUnit m_CompileUnit;
        private IFLDNet m_Net;

        public CompileUnitNetContent(ICompileUnit compileUnit)
        {
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
        }

        public bool TryInitializeNet()
        {
            // The compile cache is asked first; the consistency-check cache is asked only when
            // that returns null.
            var cache = CompileCacheCompileContextExtender.GetNetworkCache(m_CompileUnit) ??
                        FLDConsistencyCheckCacheContextExtender.GetConsistencyCheckNetworkCache(m_CompileUnit);

            if (cache != null)
            {
                // A failed cache call leaves m_Net explicitly null, so Net never exposes a
                // half-read net.
                if (!cache.TryGetOrCreateNetAndReadXML(out m_Net, null, null))
                {
                    m_Net = null;
                    return false;
                }
            }
            else
            {
                // Without any cache a new net is built for this compile unit and filled by reading
                // its XML.
                m_Net = new Net(m_CompileUnit, ProgrammingLanguage.ProgrammingLanguage_LAD);
                var readingResult = m_Net.Serialization.TryReadXmlFromCompileUnit();
                if(readingResult.Error)
                {
                    m_Net = null;
                    return false;
                }
            }

            return true;
        }

        public bool IsEmptyCompileUnit => m_CompileUnit.IsEmpty;
        public bool IsEmptyNet()
        {
            if (m_Net.Labels.Count > 0 ||
                m_Net.Parts.Count > 0 ||
                m_Net.References.Count > 0)
            {
                return false;
            }
            
            // With no labels, parts or references, the net counts as empty when every wire touches
            // an open-branch pin. For example, a net whose only wire connects to PB_IN is empty,
            // one with any other wire is not, and a net with no wires is empty too.
            return !m_Net.Wires.Values.Where(w => !WireContainsOpenbranch(w)).Any();
        }

        /// <summary>
        /// True when any of the wire's connections is a part connection on the PB_IN pin; reference
        /// connections and connections without a UId count as false through the null-conditional
        /// chain.
        /// </summary>
        private static bool WireContainsOpenbranch(IFLDWire w)
        {
            return w.Connections.Any(c => c.AsPartConnection?.UId?.Name == PinNames.PB_IN);
        }

        /// <summary>
        /// Null until TryInitializeNet succeeds and null again after it fails.
        /// </summary>
        public IFLDNet Net => m_Net;
    }
}
