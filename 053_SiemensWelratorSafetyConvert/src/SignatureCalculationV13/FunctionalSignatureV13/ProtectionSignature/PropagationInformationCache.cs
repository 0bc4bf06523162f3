/*
 * Counts, for each combination of gate type, source type and destination type, how many Simple
 * propagations the library element info for that gate defines on the given F-CPU. The first
 * request for a combination queries the library and stores the count, including zero. Later
 * requests for the same combination are answered from the dictionary. The Has methods report
 * whether that count is above zero. The node overloads read the gate and types from the node and
 * take the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature
{
    /// <summary>
    /// This class caches the number of simple propagations for a given type combination
    /// and an F-Gate from the FSignatures of fChart elements.
    /// </summary>
    internal class PropagationInformationCache : IPropagationInformationCache
    {
        /// <summary>
        /// The struct serves as the dictionary key. It overrides neither Equals nor GetHashCode, so
        /// two keys match when all three properties are equal under the default value-type
        /// equality.
        /// </summary>
        private struct MacroInformation
        {
            public static MacroInformation Create(GateType gateType, Lang.Types.DOLExternal.TypeSystem.TypeClass srcType, Lang.Types.DOLExternal.TypeSystem.TypeClass dstType)
            {
                return new MacroInformation
                {
                    GateType = gateType,
                    SrcType = srcType,
                    DestType = dstType
                };
            }
            /// <summary>
            /// GateType like ADD, AND etc. See: <see cref="GateType"/>
            /// </summary>
            public GateType GateType { get; private set; }
            /// <summary>
            /// Type the gate has for reading
            /// </summary>
            public Lang.Types.DOLExternal.TypeSystem.TypeClass SrcType { get; private set; }
            /// <summary>
            /// Type the gate has for writing
            /// </summary>
            public Lang.Types.DOLExternal.TypeSystem.TypeClass DestType { get; private set; }
        }

        #region Constants
        private const int NoPropagations = 0;
        #endregion
        #region Fields
        private readonly ILibraryKnowHowPlus m_KnowHowPlus;
        private readonly Interface.FOM.IFCpu m_FCpu;
        /// <summary>
        /// Zero counts are stored as well, so a gate without propagations is not looked up in the
        /// library again.
        /// </summary>
        private readonly Dictionary<MacroInformation, int> m_SimplePropagationsCount;
        #endregion
        #region Constructor
        public PropagationInformationCache(ILibraryKnowHowPlus knowHowPlus, Interface.FOM.IFCpu fCpu)
        {
            m_KnowHowPlus = knowHowPlus;
            m_FCpu = fCpu;
            m_SimplePropagationsCount = new Dictionary<MacroInformation, int>();
        }
        #endregion
        #region Methods
        public int GetSimplePropagationsCount(GateType gateType, Lang.Types.DOLExternal.TypeSystem.TypeClass srcType,
            Lang.Types.DOLExternal.TypeSystem.TypeClass destType)
        {
            MacroInformation key = MacroInformation.Create(gateType, srcType, destType);
            return GetCountForAndAdd(key);
        }

        public int GetSimplePropagationsCount(IFNode fNode)
        {
            return GetSimplePropagationsCount(fNode.GateType, fNode.SrcType, fNode.DestType);
        }

        public bool HasSimplePropagations(GateType gateType, Lang.Types.DOLExternal.TypeSystem.TypeClass srcType,
            Lang.Types.DOLExternal.TypeSystem.TypeClass destType)
        {
            MacroInformation key = MacroInformation.Create(gateType, srcType, destType);
            return GetCountForAndAdd(key) > NoPropagations;
        }

        public bool HasSimplePropagations(IFNode fNode)
        {
            return HasSimplePropagations(fNode.GateType,fNode.SrcType, fNode.DestType);
        }

        private int GetCountForAndAdd(MacroInformation macro)
        {
            // On a miss the count is computed and added once; on a hit the library is not queried.
            if (!m_SimplePropagationsCount.TryGetValue(macro, out int count))
            {
                count = GetCountFor(macro);
                m_SimplePropagationsCount.Add(macro, count);
            }
            return count;
        }

        private int GetCountFor(MacroInformation macro)
        {
            // If the library has no element info for the gate, or the info has no propagations,
            // the count is zero.
            if (!TryGetPropagationFor(macro.GateType, out IPropagations propagation))
            {
                return NoPropagations;
            }
            return propagation.Count(p => IsSimplePropagationFor(macro, p));
        }

        private bool IsSimplePropagationFor(MacroInformation macro, IPropagation propagation)
        {
            // A propagation counts only if it is of Simple type and also applies to this exact
            // source and destination type pair.
            return propagation.PropagationType == PropagationType.Simple &&
                   propagation.IsPropagationOfType(macro.SrcType, macro.DestType);
        }

        private bool TryGetPropagationFor(GateType gateType,out IPropagations propagation)
        {
            propagation = null;
            // The library is looked up by the gate type's enum name in upper case with invariant
            // culture, so a member named Add is looked up as "ADD".
            ILibElementInfo libElementInfo = m_KnowHowPlus.GetLibElementInfo(m_FCpu, gateType.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture), false);
            if (libElementInfo != null && libElementInfo.HasPropagations)
            {
                propagation = libElementInfo.Propagations;
            }
            // The result is false when the info is missing, when HasPropagations is false, or when
            // Propagations returns null.
            return propagation != null;
        }
        #endregion
    }
}
